/*
 * Shows a dialog for choosing or creating a SQL Server projects database, saves the resulting
 * connection string in AppSettings, and returns a DatastoreSpec describing it. GetDBSpec first
 * calls GetSQLServerDB, which tries the saved connection string and returns without showing the
 * form when that database exists and its stored DBApp mode matches the license mode. Otherwise the
 * dialog runs, unless the caller asked for a local fallback. All queries share one lazily created
 * datastore object, and each action resets its connection string before querying. The server name
 * is taken from the license first, then the text box, then the saved connection string.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using HostServices;

using ILVSLib.ilAppSettings;

namespace evveLin
{
    public class SQLServerDBSpecFrm : ILVSLib.ilForm
    {
        private DevExpress.XtraEditors.LabelControl lblDBName;
        private DevExpress.XtraEditors.LabelControl lblUser;
        private DevExpress.XtraEditors.LabelControl lblPassword;
        private DevExpress.XtraEditors.TextEdit teDBName;
        private DevExpress.XtraEditors.TextEdit teDBUser;
        private DevExpress.XtraEditors.TextEdit teDBUserPassword;
        private DevExpress.XtraEditors.SimpleButton sbCancel;
        private DevExpress.XtraEditors.SimpleButton sbOK;
        private DevExpress.XtraEditors.ComboBoxEdit cbDatabases;
        private DevExpress.XtraEditors.RadioGroup rgSelectDBMode;
        private DevExpress.XtraEditors.SimpleButton sbGetDBs;
        private DevExpress.XtraEditors.TextEdit teServerName;
        private DevExpress.XtraEditors.LabelControl lblServername;
        private DevExpress.XtraEditors.GroupControl gcSelectDB;
        private DevExpress.XtraEditors.SimpleButton sbToSingleUser;
        private DevExpress.XtraEditors.RadioGroup rgAuthentication;

        /// <summary>
        /// Returns the spec of the chosen database, a Single-mode spec when localIfNotFound is set
        /// and no server database is accepted, or null when the dialog is cancelled and there is no
        /// local fallback.
        /// </summary>
        public static DatastoreSpec GetDBSpec(bool localIfNotFound)
        {
            using (SQLServerDBSpecFrm frm = new SQLServerDBSpecFrm(true))
            {
                frm.ShowInTaskbar = true;
                // On success the spec is built from the datastore's current connection string,
                // because the empty argument makes GetDatastoreSpec fall back to
                // ProjectsDatastore.conString.
                if (frm.GetSQLServerDB(localIfNotFound))
                    return frm.GetDatastoreSpec("");
                else if (localIfNotFound)
                {
                    // The local fallback returns a spec with only AppMode set, and persists
                    // Datastore = 2 so the local choice is saved.
                    DatastoreSpec dSpec = new DatastoreSpec();
                    dSpec.AppMode = ApplicationMode.Single;
                    AppSettings.Datastore = 2; //"local"
                    AppSettings.Save();
                    return dSpec;
                }
            }//using (SQLServerDBSpecFrm frm = new SQLServerDBSpecFrm(true))
            return null;

        }//GeDBSpec

        /// <summary>
        /// Backing field for ProjectsDatastore, shared by every query in the form; created once and
        /// then only re-pointed through SetConnectionString.
        /// </summary>
        ILVSLib.Datastores.Datastore m_ProjectsDatastore = null;
        private System.ComponentModel.IContainer components = null;

        public SQLServerDBSpecFrm(bool enableSwitchToSingleUser)
        {
            InitializeComponent();
            this.PrepareControls(null);
            // The local-database button appears only when the caller allows it, the license names
            // no fixed database server, and the product is not a Cxn product.
            sbToSingleUser.Visible = enableSwitchToSingleUser && (Licensing.LicenseController.LicCtrl.PrdctInfo.GetDBServerName()=="") && !Licensing.LicenseController.LicCtrl.IsCxnProduct;
            SwitchToSingleUserMode = false;
        }//SQLServerDBSpecFrm constructor

        /// <summary>
        /// Created on first use with only a Data Source entry; callers set a full connection string
        /// before running queries.
        /// </summary>
        ILVSLib.Datastores.Datastore ProjectsDatastore
        {
            get
            {
                if (m_ProjectsDatastore == null)
                    m_ProjectsDatastore = ILVSLib.Datastores.Datastores.CreateDatastore("Data Source=" + serverName + ";", ILVSLib.Datastores.ConnectionType.SQLNative);
                return m_ProjectsDatastore;
            }
        }// ProjectsDatastore

        /// <summary>
        /// The license's server name overrides everything, so the text box is used only when the
        /// license names none. If both are empty, the Data Source token of the saved connection
        /// string is used.
        /// </summary>
        string serverName
        {
            get
            {
                if (Licensing.LicenseController.LicCtrl.PrdctInfo.GetDBServerName() != "")
                    return Licensing.LicenseController.LicCtrl.PrdctInfo.GetDBServerName(); 
                else if (teServerName.Text.Trim()!="")
                    return teServerName.Text.Trim();
                else return ILVSLib.ilLIB.ReadToken("Data Source", AppSettings.ConnectionString, ";"); 
            }
        }//serverName

        /// <summary>
        /// Index 0 of rgSelectDBMode is "new", so the name comes from the free text box; otherwise
        /// it comes from the database list.
        /// </summary>
        string dbName 
        {
            get
            {
                return rgSelectDBMode.SelectedIndex==0?
                    teDBName.Text.Trim():cbDatabases.Text.Trim(); 
            }
        }//dbName

        string UserId { get { return teDBUser.Text.Trim(); } }
        string Password { get { return teDBUserPassword.Text.Trim(); } }
        /// <summary>
        /// Index 0 of rgAuthentication is Windows authentication, so the connection strings use
        /// Trusted_Connection instead of a user and password.
        /// </summary>
        bool TrustedConnection { get { return rgAuthentication.SelectedIndex == 0; } }

        /// <summary>
        /// For server "SRV", database "Proj" and Windows authentication, this gives "Data
        /// Source=SRV;Initial Catalog=Proj;Trusted_Connection=True". The password here is plain
        /// text, unlike the encrypted copy that ok_Click saves.
        /// </summary>
        string SelectedDbConStr 
        {
            get 
            {
                string conStr;
                if (TrustedConnection)
                    conStr = string.Format("Data Source={0};Initial Catalog={1};Trusted_Connection=True",
                        serverName, dbName);
                else
                    conStr = string.Format("Data Source={0};Initial Catalog={1};Persist Security Info=True;User ID={2};Password={3}",
                        serverName, dbName, UserId, Password);
                return conStr;
            }
        }//SelectedDbConStr

        /// <summary>
        /// Maps an Invalid license mode to General, so the DBApp filter and the mode comparison
        /// always have a defined value.
        /// </summary>
        private ApplicationMode GetApplicationMode()
        {
            ApplicationMode m = Licensing.LicenseController.LicCtrl.GetAppModeOnLicense();
            if (m == ApplicationMode.Invalid)
                m = ApplicationMode.General;
            return m;
        }//GetApplicationMode
        
        bool InitializeProjectsDatabase(ILVSLib.Datastores.Datastore dstr)
        {
            ProjectsService serv;
            ApplicationMode aMode = GetApplicationMode();
            // The host service receives a spec read from the given datastore's own connection
            // string, not from the saved settings.
            serv = new bririzoServerHost.bririzoServerProjectsHostServices(GetDatastoreSpec(dstr.conString));
            serv.InitializeProjectsDatabase(dstr);
            return true;
        }

        /// <summary>
        /// Checks the typed name and the server before creating the database. It returns true
        /// whenever it reaches the end, because InitializeProjectsDatabase always returns true;
        /// refusals go through MessageException.
        /// </summary>
        bool NewDatabase() //true if database not exists already
        {
            if (dbName == "") ILVSLib.ilLIB.MessageException("Empty db name");
            // Only ASCII letters, digits, '-' and '_' are accepted, so "Proj_01" passes while "my
            // db" is refused at the space.
            for (int j = 0; j < dbName.Length; j++)
                if (!ILVSLib.ilLIB.IsASCIILetter(dbName[j]) && !Char.IsDigit(dbName[j]) && dbName[j] != '-' && dbName[j] != '_')
                {
                    ILVSLib.ilLIB.MessageException("Wrong name");
                }//if (!ILVSLib.ilLIB.IsASCIILetter(dbName[j]) && !Char.IsDigit(dbName[j]) && dbName[j] != '-' && dbName[j] != '_') 

            // The connection is pointed at the typed name before the existence check, so the check
            // and the initialization both use the current server and login.
            ProjectsDatastore.SetConnectionString(SelectedDbConStr);
            if (ProjectsDatastore.DBExists(dbName))
            {
                ILVSLib.ilLIB.MessageException("db exists");
            }//if (ProjectsDatastore.DBExists(dbName))
            return InitializeProjectsDatabase(ProjectsDatastore);
        }//NewDatabase

        private void ok_Click(object sender, System.EventArgs e)
        {
            // Without Windows authentication, both user and password must be filled; the same
            // check guards sbGetDBs_Click.
            if ((UserId == "" || Password == "") && !TrustedConnection)
                ILVSLib.ilLIB.MessageExceptionRsrc("WrongUserData");
            bool cont = false;
            // The connection is set from the server and login as typed now, so the existence check
            // of the "existing" branch and GetAppMode read the chosen database, not the last list's.
            ProjectsDatastore.SetConnectionString(SelectedDbConStr);
            if (rgSelectDBMode.SelectedIndex == 0)
                cont = NewDatabase();
            else cont = ProjectsDatastore.DBExists(dbName);
            if (!cont) return;

            GetAppMode();
            // The saved string writes "Initial catalog" and encrypts the password with
            // pswrdEncryptionKey. GetPassword reverses this unless the string carries
            // KeepPassword=1.
            if (TrustedConnection)
            AppSettings.ConnectionString = string.Format("Data Source={0};Initial catalog={1};Trusted_Connection=True", serverName, dbName);
            else AppSettings.ConnectionString="Data Source=" + serverName + 
                ";Initial catalog=" + dbName +
                ";User Id=" + UserId + ";Password=" + ILStandardLIB.ilStandardLIB.Encrypt(Password, ILVSLib.ilLIB.pswrdEncryptionKey);

            // Datastore 1 marks the server database as the active store; sbToSingleUser_Click and
            // GetDBSpec use 2 for local.
            AppSettings.Datastore = 1;
            AppSettings.Save();
            // Setting DialogResult closes the modal dialog. The early return above leaves it open
            // when the chosen existing database is not found.
            DialogResult = DialogResult.OK;
        }//ok_Click

        /// <summary>
        /// Reads the mode stored in the alcDBStatus table of the datastore's current catalog. It
        /// returns General when that database does not exist or the query fails. It raises SNH
        /// exceptions when the table does not hold exactly one row or the value is not an
        /// ApplicationMode member.
        /// </summary>
        ApplicationMode GetAppMode()
        {
            ApplicationMode dbAppMode = ApplicationMode.General;
            if (ProjectsDatastore.DBExists(ILVSLib.ilLIB.ReadToken("Initial catalog", ProjectsDatastore.conString, ";"))) 
            {
                DataTable dt=null;
                try
                {
                    dt = ProjectsDatastore.CreateAndLoadDatatable("temp", "Select DBApp From alcDBStatus");
                }
                catch { return dbAppMode; }

                if (dt.Rows.Count != 1)
                    ILVSLib.ilLIB.ThrowExceptionSNH("DBApp record not found");
                int m = Convert.ToInt32(dt.Rows[0]["DBApp"].ToString());
                if (!Enum.IsDefined(typeof(ApplicationMode), m))
                    ILVSLib.ilLIB.ThrowExceptionSNH("DBApp wrong");
                dbAppMode = (ApplicationMode)m;
            }//if (ProjectsDatastore.DBExists(ILVSLib.ilLIB.ReadToken("Initial catalog", ProjectsDatastore.conString, ";"))) 
            return dbAppMode;
        }//GetAppMode
    
        /// <summary>
        /// Refills the database list from the server and picks the selection mode. It returns false
        /// when the connection string has no credentials, and also on a server error when
        /// showMessage is false. With showMessage true, the error is shown in a message box and the
        /// method still returns true.
        /// </summary>
        bool LoadDatabases(bool showMessage) 
        {
            cbDatabases.Properties.Items.Clear();
            // A SQL login needs both User Id and Password tokens; otherwise Trusted_Connection
            // must equal "True", compared case-insensitively.
            if ((ILVSLib.ilLIB.ReadToken("User Id", ProjectsDatastore.conString, ";") == "" || ILVSLib.ilLIB.ReadToken("Password", ProjectsDatastore.conString, ";") == "") &&
                    string.Compare(ILVSLib.ilLIB.ReadToken("Trusted_Connection", ProjectsDatastore.conString, ";"),"True",true)!=0)
                return false;
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                // Only databases whose DBApp matches the license mode are listed; for mode value 3
                // the filter query ends "Where DBApp = 3".
                List<string> dbNames = ProjectsDatastore.GetDatabases(string.Format("Select * From alcDBStatus Where DBApp = {0}", (int)GetApplicationMode()));
                foreach (string s in dbNames)
                {
                    cbDatabases.Properties.Items.Add(s);
                }//foreach (string s in dbNames)
                // An empty list switches the form to "new"; otherwise it switches to "existing"
                // and preselects the first name.
                if (cbDatabases.Properties.Items.Count == 0)
                    rgSelectDBMode.SelectedIndex = 0;
                else
                {
                    rgSelectDBMode.SelectedIndex = 1;
                    cbDatabases.SelectedIndex = 0;
                }

            }
            catch (Exception ex) 
            {
                if (showMessage) ILVSLib.ilLIB.MsgBox(string.Format("Problem accessing the server ({0}) \n\r{1}", ILVSLib.ilLIB.ReadToken("Data Source", ProjectsDatastore.conString, ";"), ex.Message));
                else return false;
            }
            finally { Cursor.Current = Cursors.Default; }
            return true;
        }//LoadDatabases
        
        private void SQLServerDBSpecFrm_Load(object sender, System.EventArgs e)
        {
            string conStr = AppSettings.ConnectionString;
            // The text box is still empty when this runs, so serverName resolves to the license
            // server or the saved Data Source. A match with the license server locks the box;
            // otherwise the box is reset to the saved Data Source.
            teServerName.Text = serverName;
            if (serverName != "" &&
                string.Compare(serverName, Licensing.LicenseController.LicCtrl.PrdctInfo.GetDBServerName(), StringComparison.OrdinalIgnoreCase) == 0)
                teServerName.Enabled = false;
            else teServerName.Text = ILVSLib.ilLIB.ReadToken("Data Source", conStr, ";");
            teDBUser.Text = ILVSLib.ilLIB.ReadToken("User ID", conStr, ";");
            teDBUserPassword.Text = GetPassword();
            // The text box is moved onto the list's position; SetControls then shows only one of
            // the two at a time.
            teDBName.Location = new System.Drawing.Point(cbDatabases.Location.X, cbDatabases.Location.Y);
            rgAuthentication.SelectedIndex = (string.Compare(ILVSLib.ilLIB.ReadToken("Trusted_Connection", conStr, ";"), "True", true) == 0) ? 0 : 1;

            // A silent failed load clears server, user and password, which forces the user to
            // re-enter them before the database group is enabled.
            ProjectsDatastore.SetConnectionString(SelectedDbConStr);
            if (!LoadDatabases(false))
            {
                teServerName.Text = string.Empty;
                teDBUser.Text = string.Empty;
                teDBUserPassword.Text = string.Empty;
            }//if (!LoadDatabases(false))

            SetControls();
        }//SQLServerDBSpecFrm_Load

        /// <summary>
        /// Recomputes which controls are enabled and visible; it runs after load and on every
        /// change of authentication, user, password or mode. For example, a SQL login with user
        /// "sa" and an empty password disables the whole database selection.
        /// </summary>
        private void SetControls()
        {
            rgSelectDBMode.Enabled = true;
            bool enable = (Password != "" && UserId != "") || TrustedConnection;
            teDBUser.Enabled = rgAuthentication.SelectedIndex==1;
            teDBUserPassword.Enabled = rgAuthentication.SelectedIndex==1;
            if (!enable)
            {
                rgSelectDBMode.Enabled = false;
                teDBName.Enabled = false;
                cbDatabases.Enabled = false;
                sbGetDBs.Enabled = false;
            }
            // Cxn products may only pick an existing database, so the mode is forced to "existing"
            // and locked.
            if (Licensing.LicenseController.LicCtrl.IsCxnProduct)
            {
                rgSelectDBMode.Enabled = false;
                rgSelectDBMode.SelectedIndex = 1;
            }

            // Edit mode shows the name text box; otherwise the list and its refresh button are
            // shown, and they are enabled only when credentials allow.
            bool editMode = (rgSelectDBMode.SelectedIndex == 0) & enable;
            teDBName.Visible = editMode;
            teDBName.Enabled = editMode;
            cbDatabases.Enabled = (!editMode) & enable;
            cbDatabases.Visible = !editMode;
            sbGetDBs.Enabled = (!editMode) & enable;
            sbGetDBs.Visible = !editMode;
        }//SetControls

        private void rgSelectDBMode_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            SetControls();
        }//rgSelectDBMode_SelectedIndexChanged

        string GetPassword()
        {
            string conStr = AppSettings.ConnectionString;
            string pswrd = ILVSLib.ilLIB.ReadToken("Password", conStr, ";");
            // Any KeepPassword value other than "1", including a missing token, means the stored
            // password is passed through Decrypt.
            if (ILVSLib.ilLIB.ReadToken("KeepPassword", conStr, ";") != "1")
                pswrd = ILStandardLIB.ilStandardLIB.Decrypt(pswrd, ILVSLib.ilLIB.pswrdEncryptionKey);
            return pswrd;
        }//GetPassword

        private bool GetSQLServerDB(bool localIfNotFound)
        {
            string conStr = AppSettings.ConnectionString;
            if (conStr != "")
            {
                // The saved string is rewritten with the resolved server name and the decrypted
                // password before it is tested, so a license-fixed server replaces the saved one.
                conStr = ILVSLib.ilLIB.WriteToken("Data Source", conStr, serverName, ";");
                ProjectsDatastore.SetConnectionString(
                        ILVSLib.ilLIB.WriteToken("Password", conStr, GetPassword(), ";"));

                if (ProjectsDatastore.DBExists(ILVSLib.ilLIB.ReadToken("Initial catalog", ProjectsDatastore.conString, ";")))
                {
                    // The saved database is accepted silently only when its DBApp mode equals the
                    // license mode; otherwise the user must choose again.
                    if (GetAppMode() == GetApplicationMode()) return true;
                }//if (ProjectsDatastore.DBExists(ILVSLib.ilLIB.ReadToken("Initial catalog", ProjectsDatastore.conString, ";")))
            }//if (ConnectionString != "")


            // With a local fallback requested, the dialog is never shown, and GetDBSpec builds the
            // local spec instead.
            if (localIfNotFound) return false;
            else if (ShowDialog() != DialogResult.OK) return false;

            return true;
        }//GetSQLServerDB

        /// <summary>
        /// An empty conStr means ProjectsDatastore.conString is used. AppMode always comes from
        /// GetAppMode against the datastore, whichever string supplies the other fields.
        /// </summary>
        public DatastoreSpec GetDatastoreSpec(string conStr = "")
        {
            DatastoreSpec dSpec = new DatastoreSpec();
            if (SwitchToSingleUserMode)
            {
                dSpec.AppMode = ApplicationMode.Single;
            }
            else
            {
                string conString = (conStr == "") ? ProjectsDatastore.conString : conStr;
                dSpec.AppMode = GetAppMode();
                dSpec.ServerName = ILVSLib.ilLIB.ReadToken("Data Source", conString, ";");
                dSpec.DBName = ILVSLib.ilLIB.ReadToken("Initial catalog", conString, ";");
                dSpec.ServerUserId = ILVSLib.ilLIB.ReadToken("User Id", conString, ";");
                dSpec.ServerPassword = ILVSLib.ilLIB.ReadToken("Password", conString, ";");
                // A Trusted_Connection value of "True", in any case, maps to NTSqlServer; any
                // other value, or its absence, maps to SqlServer.
                dSpec.SQLServerAuthentication = string.Compare(ILVSLib.ilLIB.ReadToken("Trusted_Connection", conString, ";"), 
                    "True", true) == 0 ? ILVSLib.Datastores.SQLServerAuthenticationMode.NTSqlServer : 
                    ILVSLib.Datastores.SQLServerAuthenticationMode.SqlServer;
            }

            return dSpec;
        }//GetDatastoreSpec

        private void sbGetDBs_Click(object sender, System.EventArgs e)
        {
            if ((UserId == "" || Password == "") && !TrustedConnection)
                ILVSLib.ilLIB.MessageExceptionRsrc("WrongUserData");
            // The list is loaded from the server and login as currently typed, and errors are
            // reported in a message box because showMessage is true.
            ProjectsDatastore.SetConnectionString(SelectedDbConStr);
            LoadDatabases(true);
        }//sbGetDBs_Click

        private void teDBUser_EditValueChanged(object sender, System.EventArgs e)
        {
            SetControls();
        }//teDBUser_EditValueChanged

        private void teDBUserPassword_EditValueChanged(object sender, System.EventArgs e)
        {
            SetControls();
        }//teDBUserPassword_EditValueChanged

        /// <summary>
        /// Set only by the local-database button; GetDatastoreSpec then returns a Single-mode spec
        /// without touching the server.
        /// </summary>
        bool SwitchToSingleUserMode { get; set; }
        private void sbToSingleUser_Click(object sender, System.EventArgs e)
        {
            // The flag is set before DialogResult, so the closing dialog reports OK and GetDBSpec
            // builds the Single-mode spec.
            SwitchToSingleUserMode = true;
            AppSettings.Datastore = 2; //"local"
            AppSettings.Save();
            DialogResult = DialogResult.OK;
        }//sbToSingleUser_Click

        private void rgAuthentication_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetControls();
        }//rgAuthentication_SelectedIndexChanged

        #region Designer Code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Components are disposed only on an explicit Dispose, not during finalization; the
            // base class then releases the form itself.
            if( disposing )
            {
                if ( (components != null) )
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }//Dispose

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SQLServerDBSpecFrm));
            this.lblDBName = new DevExpress.XtraEditors.LabelControl();
            this.lblUser = new DevExpress.XtraEditors.LabelControl();
            this.lblPassword = new DevExpress.XtraEditors.LabelControl();
            this.teDBName = new DevExpress.XtraEditors.TextEdit();
            this.teDBUser = new DevExpress.XtraEditors.TextEdit();
            this.teDBUserPassword = new DevExpress.XtraEditors.TextEdit();
            this.sbCancel = new DevExpress.XtraEditors.SimpleButton();
            this.sbOK = new DevExpress.XtraEditors.SimpleButton();
            this.cbDatabases = new DevExpress.XtraEditors.ComboBoxEdit();
            this.rgSelectDBMode = new DevExpress.XtraEditors.RadioGroup();
            this.sbGetDBs = new DevExpress.XtraEditors.SimpleButton();
            this.teServerName = new DevExpress.XtraEditors.TextEdit();
            this.lblServername = new DevExpress.XtraEditors.LabelControl();
            this.gcSelectDB = new DevExpress.XtraEditors.GroupControl();
            this.sbToSingleUser = new DevExpress.XtraEditors.SimpleButton();
            this.rgAuthentication = new DevExpress.XtraEditors.RadioGroup();
            ((System.ComponentModel.ISupportInitialize)(this.teDBName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.teDBUser.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.teDBUserPassword.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbDatabases.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rgSelectDBMode.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.teServerName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gcSelectDB)).BeginInit();
            this.gcSelectDB.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.rgAuthentication.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // ttcCommon
            // 
            this.ttcCommon.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
            this.ttcCommon.Appearance.Options.UseFont = true;
            // 
            // lblDBName
            // 
            this.lblDBName.Location = new System.Drawing.Point(5, 56);
            this.lblDBName.Name = "lblDBName";
            this.lblDBName.Size = new System.Drawing.Size(48, 13);
            this.lblDBName.TabIndex = 0;
            this.lblDBName.Text = "Ονομα ΒΔ";
            // 
            // lblUser
            // 
            this.lblUser.Location = new System.Drawing.Point(14, 85);
            this.lblUser.Name = "lblUser";
            this.lblUser.Size = new System.Drawing.Size(40, 13);
            this.lblUser.TabIndex = 1;
            this.lblUser.Text = "Χρήστης";
            // 
            // lblPassword
            // 
            this.lblPassword.Location = new System.Drawing.Point(14, 108);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(77, 13);
            this.lblPassword.TabIndex = 2;
            this.lblPassword.Text = "Κωδικός χρήστη";
            // 
            // teDBName
            // 
            this.teDBName.Location = new System.Drawing.Point(92, 53);
            this.teDBName.Name = "teDBName";
            this.teDBName.Size = new System.Drawing.Size(181, 20);
            this.teDBName.TabIndex = 3;
            // 
            // teDBUser
            // 
            this.teDBUser.Location = new System.Drawing.Point(106, 82);
            this.teDBUser.Name = "teDBUser";
            this.teDBUser.Size = new System.Drawing.Size(139, 20);
            this.teDBUser.TabIndex = 2;
            this.teDBUser.EditValueChanged += new System.EventHandler(this.teDBUser_EditValueChanged);
            // 
            // teDBUserPassword
            // 
            this.teDBUserPassword.Location = new System.Drawing.Point(106, 108);
            this.teDBUserPassword.Name = "teDBUserPassword";
            this.teDBUserPassword.Size = new System.Drawing.Size(139, 20);
            this.teDBUserPassword.TabIndex = 3;
            this.teDBUserPassword.EditValueChanged += new System.EventHandler(this.teDBUserPassword_EditValueChanged);
            // 
            // sbCancel
            // 
            this.sbCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.sbCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.sbCancel.Location = new System.Drawing.Point(320, 260);
            this.sbCancel.Name = "sbCancel";
            this.sbCancel.Size = new System.Drawing.Size(75, 23);
            this.sbCancel.TabIndex = 9;
            this.sbCancel.Text = "Άκυρο";
            // 
            // sbOK
            // 
            this.sbOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.sbOK.Location = new System.Drawing.Point(239, 260);
            this.sbOK.Name = "sbOK";
            this.sbOK.Size = new System.Drawing.Size(75, 23);
            this.sbOK.TabIndex = 8;
            this.sbOK.Text = "OK";
            this.sbOK.Click += new System.EventHandler(this.ok_Click);
            // 
            // cbDatabases
            // 
            this.cbDatabases.Location = new System.Drawing.Point(5, 75);
            this.cbDatabases.Name = "cbDatabases";
            this.cbDatabases.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbDatabases.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cbDatabases.Size = new System.Drawing.Size(181, 20);
            this.cbDatabases.TabIndex = 2;
            // 
            // rgSelectDBMode
            // 
            this.rgSelectDBMode.Location = new System.Drawing.Point(5, 24);
            this.rgSelectDBMode.Name = "rgSelectDBMode";
            this.rgSelectDBMode.Properties.Columns = 2;
            this.rgSelectDBMode.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
            new DevExpress.XtraEditors.Controls.RadioGroupItem((short)1, "Νέα"),
            new DevExpress.XtraEditors.Controls.RadioGroupItem((short)2, "Υπάρχουσα")});
            this.rgSelectDBMode.Size = new System.Drawing.Size(233, 26);
            this.rgSelectDBMode.TabIndex = 1;
            this.rgSelectDBMode.SelectedIndexChanged += new System.EventHandler(this.rgSelectDBMode_SelectedIndexChanged);
            // 
            // sbGetDBs
            // 
            this.sbGetDBs.Image = ((System.Drawing.Image)(resources.GetObject("sbGetDBs.Image")));
            this.sbGetDBs.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.sbGetDBs.Location = new System.Drawing.Point(192, 73);
            this.sbGetDBs.Name = "sbGetDBs";
            this.sbGetDBs.Size = new System.Drawing.Size(25, 25);
            this.sbGetDBs.TabIndex = 10;
            this.sbGetDBs.Text = "Refresh databases";
            this.sbGetDBs.Click += new System.EventHandler(this.sbGetDBs_Click);
            // 
            // teServerName
            // 
            this.teServerName.Location = new System.Drawing.Point(106, 12);
            this.teServerName.Name = "teServerName";
            this.teServerName.Size = new System.Drawing.Size(233, 20);
            this.teServerName.TabIndex = 1;
            // 
            // lblServername
            // 
            this.lblServername.Location = new System.Drawing.Point(14, 15);
            this.lblServername.Name = "lblServername";
            this.lblServername.Size = new System.Drawing.Size(32, 13);
            this.lblServername.TabIndex = 11;
            this.lblServername.Text = "Server";
            // 
            // gcSelectDB
            // 
            this.gcSelectDB.Controls.Add(this.rgSelectDBMode);
            this.gcSelectDB.Controls.Add(this.teDBName);
            this.gcSelectDB.Controls.Add(this.lblDBName);
            this.gcSelectDB.Controls.Add(this.sbGetDBs);
            this.gcSelectDB.Controls.Add(this.cbDatabases);
            this.gcSelectDB.Location = new System.Drawing.Point(14, 134);
            this.gcSelectDB.Name = "gcSelectDB";
            this.gcSelectDB.Size = new System.Drawing.Size(381, 108);
            this.gcSelectDB.TabIndex = 4;
            this.gcSelectDB.Text = "Select database";
            // 
            // sbToSingleUser
            // 
            this.sbToSingleUser.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.sbToSingleUser.Location = new System.Drawing.Point(12, 260);
            this.sbToSingleUser.Name = "sbToSingleUser";
            this.sbToSingleUser.Size = new System.Drawing.Size(219, 23);
            this.sbToSingleUser.TabIndex = 7;
            this.sbToSingleUser.Text = "Switch to local database";
            this.sbToSingleUser.Click += new System.EventHandler(this.sbToSingleUser_Click);
            // 
            // rgAuthentication
            // 
            this.rgAuthentication.Location = new System.Drawing.Point(14, 44);
            this.rgAuthentication.Name = "rgAuthentication";
            this.rgAuthentication.Properties.Columns = 2;
            this.rgAuthentication.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
            new DevExpress.XtraEditors.Controls.RadioGroupItem(1, "Windows authentication"),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(2, "SQL Server authentication")});
            this.rgAuthentication.Size = new System.Drawing.Size(324, 26);
            this.rgAuthentication.TabIndex = 13;
            this.rgAuthentication.SelectedIndexChanged += new System.EventHandler(this.rgAuthentication_SelectedIndexChanged);
            // 
            // SQLServerDBSpecFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(406, 295);
            this.Controls.Add(this.rgAuthentication);
            this.Controls.Add(this.sbToSingleUser);
            this.Controls.Add(this.gcSelectDB);
            this.Controls.Add(this.teServerName);
            this.Controls.Add(this.lblServername);
            this.Controls.Add(this.sbCancel);
            this.Controls.Add(this.sbOK);
            this.Controls.Add(this.teDBUserPassword);
            this.Controls.Add(this.teDBUser);
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.lblUser);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SQLServerDBSpecFrm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Βάση δεδομένων έργων";
            this.Load += new System.EventHandler(this.SQLServerDBSpecFrm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.teDBName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.teDBUser.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.teDBUserPassword.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbDatabases.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rgSelectDBMode.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.teServerName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gcSelectDB)).EndInit();
            this.gcSelectDB.ResumeLayout(false);
            this.gcSelectDB.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.rgAuthentication.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }//InitializeComponent
        #endregion
        #endregion Designer Code
    }//SQLServerDBSpecFrm
}//evveLin
