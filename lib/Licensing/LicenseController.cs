using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Activatar;
using HostServices;

[assembly: InternalsVisibleTo("evveLin.Tests")]

namespace Activatar
{
    public enum lncModules
    {
        exnModuleNone, exnModuleMsrmnts2d, exnModuleMsrmnts3d, exnModuleRebars,
        Msrmnts2d, MsrmntsRebars, MsrmntsIFC, ExnMsrmnts, ExnMsrmntsRbrs, IfcImportExport,
        lncModMUM, lncModAMPHYM
    }
}

namespace Licensing
{
    public enum LicenseMode { Invalid, Full, Trial, Intermediate, NFR }

    /// <summary>The product variants a licence can name.</summary>
    public enum Product { None, Base, MuM, AMPHYM, AMPKHYM, AMPSASS, Ace, Cxn }

    /// <summary>What the licence tells of the installation.</summary>
    public class ProductInfo
    {
        internal int ConcurrentUsers;
        internal bool ForRent;
        internal string DBServerName = "";
        public int GetConcurrentUsersNo() { return ConcurrentUsers; }
        public bool IsForRent { get { return ForRent; } }
        public string GetDBServerName() { return DBServerName; }
    }

    /// <summary>
    /// The licence in force. It comes only from the activation server (GetLicense), which refuses here,
    /// so the program runs unlicensed: no product variant, no licensed module or feature, not a trial.
    /// </summary>
    public class LicenseController
    {
        public const string WPs = "WPs";
        public const string CustomMeasurements = "CustomMeasurements";
        public const string Mdl34 = "Mdl34";
        public const string appCodeExn = "exn";
        const string ProductCode = "evveLin";

        public static LicenseController LicCtrl { get; internal set; } = new LicenseController();

        public static string ProductTitle { get { return ILStandardLIB.ilStandardLIB.RsrcMngr.GetStrRsrc("APP"); } }

        /// <summary>Starts again unlicensed.</summary>
        public static void Init() { LicCtrl = new LicenseController(); }

        public static bool FeatureSupported(string feature) { return LicCtrl.m_Features.Contains(feature); }

        readonly Product m_Product;
        readonly LicenseMode m_Mode;
        readonly HashSet<lncModules> m_Modules;
        readonly HashSet<string> m_Features;

        LicenseController() : this(Product.None, LicenseMode.Invalid, new lncModules[0], new string[0]) { }

        /// <summary>A licence as the activation server would grant it.</summary>
        internal LicenseController(Product product, LicenseMode mode, IEnumerable<lncModules> modules, IEnumerable<string> features, ProductInfo info = null)
        {
            m_Product = product;
            m_Mode = mode;
            m_Modules = new HashSet<lncModules>(modules);
            m_Features = new HashSet<string>(features);
            PrdctInfo = info ?? new ProductInfo();
        }

        public ProductInfo PrdctInfo { get; private set; }

        public bool IsMuMProduct { get { return m_Product == Product.MuM; } }
        public bool IsAMPHYMProduct { get { return m_Product == Product.AMPHYM; } }
        public bool IsAMPKHYMProduct { get { return m_Product == Product.AMPKHYM; } }
        public bool IsAMPSASSProduct { get { return m_Product == Product.AMPSASS; } }
        public bool IsAMPProduct { get { return IsAMPHYMProduct || IsAMPKHYMProduct || IsAMPSASSProduct; } }
        public bool IsAceProduct { get { return m_Product == Product.Ace; } }
        public bool IsCxnProduct { get { return m_Product == Product.Cxn; } }
        public bool IsTrial { get { return m_Mode == LicenseMode.Trial; } }
        public bool IsLicensed { get { return m_Product != Product.None; } }

        public bool IsLicenseMode(LicenseMode mode) { return m_Mode == mode; }
        public bool ModuleIsAvailable(lncModules module) { return m_Modules.Contains(module); }
        public bool IsModuleLicensed(lncModules module) { return m_Modules.Contains(module); }

        /// <summary>How many of the application's switchable modules (2d, 3d, rebars) are licensed.</summary>
        public int ModulesAvailable(string appCode)
        {
            return new[] { lncModules.exnModuleMsrmnts2d, lncModules.exnModuleMsrmnts3d, lncModules.exnModuleRebars }.Count(m_Modules.Contains);
        }

        /// <summary>The store mode the licence allows; Invalid when unlicensed.</summary>
        public ApplicationMode GetAppModeOnLicense()
        {
            return IsLicensed ? ApplicationMode.General : ApplicationMode.Invalid;
        }

        /// <summary>Asks the activation server for the licence.</summary>
        public bool GetLicense()
        {
            string licenseData;
            return Activation.ActivationServer.RequestLicense(ProductCode, out licenseData);
        }
    }
}
