/*
 * Creates or edits one row of the alcAMUsers table. The constructor stores the target user's GID,
 * and that GID is empty for a new user. On Load, init fills the code and name from that row, lets
 * only the admin GID edit them, and shows one checkbox for each licensed module. On OK, sbOK_Click
 * validates the input and refuses a UserId already held by another row. It then inserts or updates
 * the row with the encrypted password and a module string, and closes the dialog with OK.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using static exnLib.exnServices;
using Activatar;
using Licensing; 

using ILStandardLIB; 
using ILVSLib;

using HostServices;

namespace evveLin
{
  public partial class UserInfoFrm : ILVSLib.ilForm
  {
    /// <summary>
    /// Null or empty means a new user; otherwise it selects the row in both the load and save
    /// queries.
    /// </summary>
    string m_UserGID;

    public UserInfoFrm(string aUserGID)
    {
      InitializeComponent();
      base.PrepareControls();
      m_UserGID = aUserGID;
    }

    #region Methods
    private void init()
    {
      gcModules.Visible = false;

      // Comparing Guid values rather than strings ignores case and formatting differences; the
      // Guid constructor throws if either string is not a valid GUID.
      bool editable = (new System.Guid(ilLIB.AppFlags.UserGID) == new System.Guid(ilStandardLIB.AdminGID));

      string modules = String.Empty;
      if (!string.IsNullOrEmpty(m_UserGID))
      {
        DataTable dt = ExnAppServices.InstanceServices.AppMngmntHostServices.LoadUsers("User", String.Format(@"Select * From alcAMUsers Where UserGID = '{0}'", m_UserGID.Replace("'", "''")));
        // Exactly one row must match; zero or several rows raise an error.
        if (dt.Rows.Count != 1)
          ilLIB.ThrowExceptionSNH("User not found");

        teCode.Text = dt.Rows[0]["UserId"].ToString();
        teName.Text = dt.Rows[0]["Name"].ToString();
        modules = dt.Rows[0]["Modules"].ToString();
      }
      
      teCode.Enabled = editable;
      teName.Enabled= editable;

      // When this branch is skipped, the group stays hidden and the form shrinks by the group's
      // height.
      if (LicenseController.LicCtrl.PrdctInfo.GetConcurrentUsersNo() > 0 && 
        !LicenseController.LicCtrl.PrdctInfo.IsForRent)
      {
        gcModules.Visible = true;
        // yPos is the row pitch and custYPos counts the visible boxes, so visible boxes stack
        // without gaps. If 2d is unlicensed, Rebars moves to y=25 and Ifc to y=50.
        int yPos = 25;
        int custYPos = 0;

        ce2d.Visible = LicenseController.LicCtrl.IsModuleLicensed(lncModules.ExnMsrmnts);
        if (ce2d.Visible)
        {
          custYPos++;
          // Any value other than "0" counts as enabled.
          ce2d.Checked = ilStandardLIB.ReadToken(lncModules.ExnMsrmnts.ToString(), modules, ";") != "0";
        }

        ceRebars.Visible = LicenseController.LicCtrl.IsModuleLicensed(lncModules.ExnMsrmntsRbrs);
        if (ceRebars.Visible)
        {
          custYPos++;
          ceRebars.Location = new Point(ceRebars.Location.X, custYPos * yPos);
          string strVal = ilStandardLIB.ReadToken(lncModules.ExnMsrmntsRbrs.ToString(), modules, ";");
          // Rebars counts as enabled if Mdl34 appears anywhere, if its key appears with an empty
          // value, or if its value is "1".
          ceRebars.Checked = modules.IndexOf(Licensing.LicenseController.Mdl34) >= 0 ||
            (modules.IndexOf(lncModules.ExnMsrmntsRbrs.ToString()) >= 0 && strVal == "" ) ||
            strVal == "1";
        }

        ceIfc.Visible = LicenseController.LicCtrl.IsModuleLicensed(lncModules.IfcImportExport);
        if (ceIfc.Visible)
        {
          custYPos++;
          ceIfc.Location = new Point(ceIfc.Location.X, custYPos * yPos);
          // Unlike 2d, Ifc is enabled only by an explicit "1".
          ceIfc.Checked = ilStandardLIB.ReadToken(lncModules.IfcImportExport.ToString(), modules, ";") == "1";
        }

        // One extra row is left for the caption, so three boxes give (1+3)*25 = 100.
        gcModules.Height = (1 + custYPos) * yPos;
        gcModules.Enabled = editable;
      }
      else
        this.Height -= gcModules.Height;
    }
    #endregion Methods

    #region Event handlers
    /// <summary>
    /// Both passwords are trimmed before they are compared, and the trimmed text is what gets
    /// encrypted.
    /// </summary>
    private void sbOK_Click(object sender, EventArgs e)
    {
      // Check the values
      if (teCode.Text.Trim() == "" || tePassword.Text.Trim() == "" || tePassword2.Text.Trim() == "")
        ilLIB.MessageExceptionRsrc("MissingData");

      if (tePassword.Text.Trim() != tePassword2.Text.Trim())
        ilLIB.MessageExceptionRsrc("PasswordsDiffer");

      // check if user already exists
      DataTable dt = ExnAppServices.InstanceServices.AppMngmntHostServices.LoadUsers("User", 
        String.Format(@"Select * From alcAMUsers Where (UserId = N'{0}') and (UserGID != '{1}')", 
        teCode.Text.Trim().Replace("'", "''"), string.IsNullOrEmpty(m_UserGID) ? Guid.Empty.ToString() : m_UserGID.Replace("'", "''")));
      // The query skips the edited row, and Guid.Empty takes its place for a new user.
      if (dt.Rows.Count == 1)
        ilLIB.MessageExceptionRsrc("UserAlreadyExists");

      // Set User information
      string pwd = ilLIB.EncryptPassword(tePassword.Text.Trim());            
      // Gives, for example, "ExnMsrmnts=1;ExnMsrmntsRbrs=0;IfcImportExport=1;", with the keys
      // taken from the enum names.
      string modules = String.Format("{0}={1};{2}={3};{4}={5};",
        lncModules.ExnMsrmnts, ce2d.Checked ? 1 : 0,
        lncModules.ExnMsrmntsRbrs, ceRebars.Checked ? 1 : 0,
        lncModules.IfcImportExport, ceIfc.Checked ? 1 : 0);
      // A new user receives a freshly generated GUID in the insert.
      if (string.IsNullOrEmpty(m_UserGID))
      {
        // New user
        ExnAppServices.InstanceServices.AppMngmntHostServices.UpdateUser(
        string.Format(@"Insert Into alcAMUsers (UserGID,UserId,Name,Password,Modules) Values ('{0}',N'{1}',N'{2}','{3}','{4}')",
        System.Guid.NewGuid().ToString(), teCode.Text.Trim().Replace("'", "''"), teName.Text.Trim().Replace("'", "''"), pwd.Replace("'", "''"), modules));
      }
      else
      {
        // update user
        ExnAppServices.InstanceServices.AppMngmntHostServices.UpdateUser(
        string.Format(@"Update alcAMUsers Set UserId = N'{0}', Name = N'{1}', Password = '{2}', Modules = '{3}' Where UserGID = '{4}'",
        teCode.Text.Trim().Replace("'", "''"), teName.Text.Trim().Replace("'", "''"), pwd.Replace("'", "''"), modules, m_UserGID.Replace("'", "''")));
      }
      // Setting DialogResult closes the modal dialog with OK.
      DialogResult = DialogResult.OK;
    }

    private void UserInfoFrm_Load(object sender, EventArgs e)
    {
      // init runs here, after the constructor has set m_UserGID.
      init();
    }
    #endregion Event handlers
  }
}
