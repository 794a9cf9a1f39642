using System;
using System.Data;
using System.IO;
using HostServices;
using ILVSLib.Datastores;
using ILVSLib.ilAppSettings;

namespace exnLib
{
    /// <summary>The stores and services the program works with.</summary>
    public class exnServices
    {
        /// <summary>Opens the projects store of spec (creating a local one that is missing) and the library; "" or the error.</summary>
        public static string Initialize(DatastoreSpec spec, bool createIfMissing)
        {
            try
            {
                DatastoreSpec lib = new DatastoreSpec { AppMode = ApplicationMode.Single, Filename = Path.Combine(AppSettings.Folder, "Library.db") };
                Services services = new Services(new ExnDataStores { Proj = spec, Lib = lib });
                if (spec.IsSingleUser && createIfMissing && !File.Exists(spec.GetMainFilename()))
                    CreateLocalStore(services.ProjectsHostServices);
                if (!File.Exists(lib.GetMainFilename()))
                    CreateLocalStore(new ProjectsHostServices(lib));
                ExnAppServices.ExnDataStores = services.DataStores;
                ExnAppServices.InstanceServices = services;
                exnLibExt.ClearDBXRefs("");
                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        static void CreateLocalStore(ProjectsHostServices services)
        {
            services.Datastore.CreateDatabase("");
            services.InitializeProjectsDatabase(services.Datastore);
        }

        public static class ExnAppServices
        {
            public static ExnDataStores ExnDataStores { get; set; }
            public static Services InstanceServices { get; set; }
            public static LibServices Lib { get; } = new LibServices();
        }
    }

    /// <summary>The measurement library's tables, read once and kept until exnLibExt.ClearDBXRefs.</summary>
    public class LibServices
    {
        DataTable m_UnitAliases, m_Msrmnt2dTablesSpecs, m_RebarTablesSpecs;

        public Datastore LibDatastore { get { return exnServices.ExnAppServices.ExnDataStores.Lib.CreateDatastore(); } }

        DataTable Load(ref DataTable cache, string table)
        {
            return cache ?? (cache = LibDatastore.CreateAndLoadDatatable(table, "Select * From " + table));
        }

        public DataTable UnitAliases { get { return Load(ref m_UnitAliases, "LibUnitAliases"); } }
        public DataTable Msrmnt2dTablesSpecs { get { return Load(ref m_Msrmnt2dTablesSpecs, "LibMsrmnt2dTablesSpecs"); } }
        public DataTable RebarTablesSpecs { get { return Load(ref m_RebarTablesSpecs, "LibRebarTablesSpecs"); } }

        public void Clear() { m_UnitAliases = m_Msrmnt2dTablesSpecs = m_RebarTablesSpecs = null; }
    }

    public static class exnLibExt
    {
        public const string RsrcMainFrmName = "EvveLinRBFrm";

        /// <summary>Drops the cached library tables, so they are read again.</summary>
        public static void ClearDBXRefs(string tableName)
        {
            exnServices.ExnAppServices.Lib.Clear();
        }
    }

    /// <summary>The interface flags of the host program and its messages.</summary>
    public static class AppSpec
    {
        public static AppSpecFlags Flags { get { return new AppSpecFlags(exnAppInterfaces.AppInterfaceBase.Intfc.Param); } }

        /// <summary>Sends a message to the host: a line "id&lt;TAB&gt;text" on standard output.</summary>
        public static void ExnServiceSendMessage(int msgId, string message)
        {
            Console.Out.WriteLine("{0}\t{1}", msgId, message);
            Console.Out.Flush();
        }
    }

    public class AppSpecFlags
    {
        readonly string m_Param;
        public AppSpecFlags(string param) { m_Param = param ?? ""; }
        bool Flag(string key) { return ILStandardLIB.ilStandardLIB.ReadToken(key, m_Param, ";") == "1"; }

        public bool HideDBOps { get { return Flag("HideDBOps"); } }
        public bool HideNewProject { get { return Flag("HideNewProject"); } }
        public bool HideOpenProject { get { return Flag("HideOpenProject"); } }
        public bool HideEditProjectInfo { get { return Flag("HideEditProjectInfo"); } }
        public bool HideSelectLanguage { get { return Flag("HideSelectLanguage"); } }
        public bool HideWPsEdit { get { return Flag("HideWPsEdit"); } }
        public bool HideHelp { get { return Flag("HideHelp"); } }
        public bool HideManual { get { return Flag("HideManual"); } }
        public string ProjectCode { get { return ILStandardLIB.ilStandardLIB.ReadToken("ProjectCode", m_Param, ";"); } }
    }
}

namespace exnAppInterfaces
{
    /// <summary>The interface of this program with a host program.</summary>
    public class AppInterfaceBase
    {
        public static AppInterfaceBase Intfc { get; set; } = new AppInterfaceBase("");

        public AppInterfaceBase(string param) { Param = param ?? ""; }

        /// <summary>The interface parameter string: "key=value;..."; empty when stand-alone.</summary>
        public string Param { get; private set; }

        /// <summary>Ends the link with the host: here nothing is held open, as every message is flushed when sent.</summary>
        public void CloseApp(object prms) { }
    }
}
