/*
 * Signs a user in and records the outcome in ilLIB.AppFlags. SignIn clears the current user first.
 * It stops if the connection is invalid and HandleIllegalLogin declines, signs in as administrator
 * on a single-user store, and otherwise shows the dialog. The OK handler looks the user code up in
 * alcAMUsers, compares the encrypted password, and only on a match sets the user and closes with
 * OK.
 */
using System;
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using exnLib;
using ILStandardLIB;
using ILVSLib;
using static exnLib.exnServices;

namespace evveLin
{
    /// <summary>Signs a user in: user code and password checked against alcAMUsers.</summary>
    public class SignInFrm : ilForm
    {
        private LabelControl lblUser;
        private LabelControl lblPassword;
        private TextEdit teUser;
        private TextEdit tePassword;
        private SimpleButton sbOK;
        private SimpleButton sbCancel;

        /// <summary>
        /// Signs in to the current store: a single-user store as the administrator without asking, a server
        /// store through this dialog. A store that cannot be reached is handed to HandleIllegalLogin first.
        /// </summary>
        public static bool SignIn(IMainFrm mainFrm)
        {
            // Clearing first means a failed or cancelled sign-in leaves no user and no admin flag
            // set.
            ilLIB.AppFlags.UserGID = "";
            ilLIB.AppFlags.UserIsAdmin = false;
            if (!ExnAppServices.InstanceServices.ProjectsHostServices.ConnectionIsValid() && !MainOps.MainFrmOperations.HandleIllegalLogin())
                return false;
            // A single-user store asks for nothing and always succeeds as the administrator.
            if (ExnAppServices.ExnDataStores.Proj.IsSingleUser)
            {
                SetUser(ilStandardLIB.AdminGID);
                return true;
            }
            using (SignInFrm frm = new SignInFrm())
                return frm.ShowDialog(mainFrm as Form) == DialogResult.OK;
        }

        static void SetUser(string userGID)
        {
            ilLIB.AppFlags.UserGID = userGID;
            // Both sides are parsed as Guid, so letter case or braces in the text don't change the
            // result. Text that is not a GUID makes the constructor throw FormatException.
            ilLIB.AppFlags.UserIsAdmin = new Guid(userGID) == new Guid(ilStandardLIB.AdminGID);
        }

        public SignInFrm()
        {
            InitializeComponent();
            PrepareControls();
        }

        private void sbOK_Click(object sender, EventArgs e)
        {
            DataTable dt = ExnAppServices.InstanceServices.ProjectsHostServices.Datastore.CreateAndLoadDatatable("User",
                "Select * From alcAMUsers Where UserId = @p0", teUser.Text.Trim());
            // A message, not an exception: Mono lets an exception from the Enter key (AcceptButton) leave the dialog's loop.
            if (dt.Rows.Count != 1 || dt.Rows[0]["Password"].ToString() != ilLIB.EncryptPassword(tePassword.Text.Trim()))
            {
                ilLIB.MsgBoxRsrc("WrongUserOrPassword", true);
                return;
            }
            // The user is recorded before DialogResult is set, so the user is in place when the
            // dialog closes.
            SetUser(dt.Rows[0]["UserGID"].ToString());
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            lblUser = new LabelControl { Location = new System.Drawing.Point(14, 15), Text = ilStandardLIB.RsrcMngr.GetStrRsrc("User") };
            lblPassword = new LabelControl { Location = new System.Drawing.Point(14, 45), Text = ilStandardLIB.RsrcMngr.GetStrRsrc("Password") };
            teUser = new TextEdit { Name = "teUser", Location = new System.Drawing.Point(110, 12), Size = new System.Drawing.Size(180, 20) };
            tePassword = new TextEdit { Name = "tePassword", Location = new System.Drawing.Point(110, 42), Size = new System.Drawing.Size(180, 20) };
            tePassword.Properties.PasswordChar = '*';
            sbOK = new SimpleButton { Name = "sbOK", Text = "OK", Location = new System.Drawing.Point(134, 80), Size = new System.Drawing.Size(75, 23) };
            sbOK.Click += sbOK_Click;
            sbCancel = new SimpleButton { Name = "sbCancel", Text = ilStandardLIB.RsrcMngr.GetStrRsrc("Cancel"), DialogResult = DialogResult.Cancel,
                Location = new System.Drawing.Point(215, 80), Size = new System.Drawing.Size(75, 23) };
            Controls.AddRange(new Control[] { lblUser, lblPassword, teUser, tePassword, sbOK, sbCancel });
            AcceptButton = sbOK;
            CancelButton = sbCancel;
            ClientSize = new System.Drawing.Size(305, 115);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = ilStandardLIB.RsrcMngr.GetStrRsrc("SignIn");
        }
    }
}
