/*
 * Shows the About dialog: title, assembly version, a line of information and OK. Depending on a
 * constructor flag, it also shows an Activate button that closes the form with ActivateProduct
 * set. The public constructor fills the information line with the licence state. The stand-alone
 * subclass fills it with the store in use and leaves Activate out.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using HostServices;
using ILStandardLIB;
using ILVSLib;
using Licensing;

namespace evveLin
{
    /// <summary>Title, version and licence state; "Activate" asks for the licence.</summary>
    public class AboutFrm : ilForm
    {
        /// <summary>
        /// The caller reads this after the dialog closes to tell Activate apart from OK.
        /// </summary>
        public bool ActivateProduct { get; private set; }

        /// <summary>
        /// The resource key depends on the licence: not licensed gives "Unlicensed", a trial gives
        /// "TrialVersionLabel", any other state gives "Licensed".
        /// </summary>
        public AboutFrm() : this(ilStandardLIB.RsrcMngr.GetStrRsrc(!LicenseController.LicCtrl.IsLicensed ? "Unlicensed"
            : LicenseController.LicCtrl.IsTrial ? "TrialVersionLabel" : "Licensed"), true) { }

        /// <summary>Title and version, then info; with activate, the "Activate" button.</summary>
        protected AboutFrm(string info, bool activate)
        {
            Label("lblTitle", LicenseController.ProductTitle, 15);
            // The version shown is that of the assembly holding AboutFrm.
            Label("lblVersion", string.Format(ilStandardLIB.RsrcMngr.GetStrRsrc("AboutVersion"), typeof(AboutFrm).Assembly.GetName().Version), 40);
            Label("lblInfo", info, 65);
            SimpleButton sbOK = new SimpleButton { Name = "sbOK", Text = "OK", DialogResult = DialogResult.OK, Location = new Point(275, 100), Size = new Size(75, 23) };
            Controls.Add(sbOK);
            if (activate)
            {
                SimpleButton sbActivate = new SimpleButton { Name = "sbActivate", Text = ilStandardLIB.RsrcMngr.GetStrRsrc("Activate"),
                    Location = new Point(194, 100), Size = new Size(75, 23) };
                // Close on a modal form without a set DialogResult ends it with Cancel, so this
                // flag is what tells the caller about the click.
                sbActivate.Click += (s, e) => { ActivateProduct = true; Close(); };
                Controls.Add(sbActivate);
            }
            // Both Enter and Escape end the dialog through OK.
            AcceptButton = CancelButton = sbOK;
            Text = ilStandardLIB.RsrcMngr.GetStrRsrc("bbiAbout");
            ClientSize = new Size(365, 135);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            PrepareControls();
        }

        void Label(string name, string text, int y)
        {
            Controls.Add(new LabelControl { Name = name, Text = text, Location = new Point(14, y) });
        }
    }

    /// <summary>The About form of the stand-alone amp programs: the store they work on, no activation.</summary>
    public class ampSAAboutFrm : AboutFrm
    {
        /// <summary>
        /// A single-user store shows its main file name; a server store shows "server / database".
        /// </summary>
        public ampSAAboutFrm(DatastoreSpec dsSpec) : base(string.Format(ilStandardLIB.RsrcMngr.GetStrRsrc("AboutStore"),
            dsSpec.IsSingleUser ? dsSpec.GetMainFilename() : dsSpec.ServerName + " / " + dsSpec.DBName), false) { }
    }
}
