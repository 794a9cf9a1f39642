namespace evveLin
{
  partial class UserInfoFrm
  {
    private DevExpress.XtraEditors.LabelControl lblUser;
    private DevExpress.XtraEditors.LabelControl lblUsername;
    private DevExpress.XtraEditors.LabelControl lblUserCode;
    private DevExpress.XtraEditors.LabelControl lblUserCode2;
    private DevExpress.XtraEditors.TextEdit teCode;
    private DevExpress.XtraEditors.TextEdit teName;
    private DevExpress.XtraEditors.TextEdit tePassword;
    private DevExpress.XtraEditors.TextEdit tePassword2;
    private DevExpress.XtraEditors.SimpleButton sbCancel;
    private DevExpress.XtraEditors.SimpleButton sbOK;
    private DevExpress.XtraEditors.GroupControl gcModules;
    private DevExpress.XtraEditors.CheckEdit ceRebars;
    private DevExpress.XtraEditors.CheckEdit ce2d;
    private DevExpress.XtraEditors.CheckEdit ceIfc;

    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code
    private void InitializeComponent()
    {
      this.lblUser = new DevExpress.XtraEditors.LabelControl();
      this.lblUsername = new DevExpress.XtraEditors.LabelControl();
      this.lblUserCode = new DevExpress.XtraEditors.LabelControl();
      this.lblUserCode2 = new DevExpress.XtraEditors.LabelControl();
      this.teCode = new DevExpress.XtraEditors.TextEdit();
      this.teName = new DevExpress.XtraEditors.TextEdit();
      this.tePassword = new DevExpress.XtraEditors.TextEdit();
      this.tePassword2 = new DevExpress.XtraEditors.TextEdit();
      this.sbCancel = new DevExpress.XtraEditors.SimpleButton();
      this.sbOK = new DevExpress.XtraEditors.SimpleButton();
      this.gcModules = new DevExpress.XtraEditors.GroupControl();
      this.ceIfc = new DevExpress.XtraEditors.CheckEdit();
      this.ce2d = new DevExpress.XtraEditors.CheckEdit();
      this.ceRebars = new DevExpress.XtraEditors.CheckEdit();
      ((System.ComponentModel.ISupportInitialize)(this.teCode.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.teName.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.tePassword.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.tePassword2.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.gcModules)).BeginInit();
      this.gcModules.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.ceIfc.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.ce2d.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.ceRebars.Properties)).BeginInit();
      this.SuspendLayout();
      // 
      // ttcCommon
      // 
      this.ttcCommon.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
      this.ttcCommon.Appearance.Options.UseFont = true;
      // 
      // lblUser
      // 
      this.lblUser.Location = new System.Drawing.Point(22, 12);
      this.lblUser.Name = "lblUser";
      this.lblUser.Size = new System.Drawing.Size(40, 13);
      this.lblUser.TabIndex = 0;
      this.lblUser.Text = "Χρήστης";
      // 
      // lblUsername
      // 
      this.lblUsername.Location = new System.Drawing.Point(22, 42);
      this.lblUsername.Name = "lblUsername";
      this.lblUsername.Size = new System.Drawing.Size(70, 13);
      this.lblUsername.TabIndex = 1;
      this.lblUsername.Text = "Ονομα χρήστη";
      // 
      // lblUserCode
      // 
      this.lblUserCode.Location = new System.Drawing.Point(22, 72);
      this.lblUserCode.Name = "lblUserCode";
      this.lblUserCode.Size = new System.Drawing.Size(77, 13);
      this.lblUserCode.TabIndex = 2;
      this.lblUserCode.Text = "Κωδικός χρήστη";
      // 
      // lblUserCode2
      // 
      this.lblUserCode2.Appearance.Options.UseTextOptions = true;
      this.lblUserCode2.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
      this.lblUserCode2.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
      this.lblUserCode2.Location = new System.Drawing.Point(22, 97);
      this.lblUserCode2.Name = "lblUserCode2";
      this.lblUserCode2.Size = new System.Drawing.Size(117, 28);
      this.lblUserCode2.TabIndex = 3;
      this.lblUserCode2.Text = "Επανάληψη κωδικού χρήστη για επιβεβαίωση";
      // 
      // teCode
      // 
      this.teCode.Location = new System.Drawing.Point(149, 12);
      this.teCode.Name = "teCode";
      this.teCode.Size = new System.Drawing.Size(100, 20);
      this.teCode.TabIndex = 4;
      // 
      // teName
      // 
      this.teName.Location = new System.Drawing.Point(149, 42);
      this.teName.Name = "teName";
      this.teName.Size = new System.Drawing.Size(299, 20);
      this.teName.TabIndex = 5;
      // 
      // tePassword
      // 
      this.tePassword.Location = new System.Drawing.Point(149, 72);
      this.tePassword.Name = "tePassword";
      this.tePassword.Properties.PasswordChar = '*';
      this.tePassword.Size = new System.Drawing.Size(100, 20);
      this.tePassword.TabIndex = 6;
      // 
      // tePassword2
      // 
      this.tePassword2.Location = new System.Drawing.Point(149, 102);
      this.tePassword2.Name = "tePassword2";
      this.tePassword2.Properties.Mask.UseMaskAsDisplayFormat = true;
      this.tePassword2.Properties.PasswordChar = '*';
      this.tePassword2.Size = new System.Drawing.Size(100, 20);
      this.tePassword2.TabIndex = 7;
      // 
      // sbCancel
      // 
      this.sbCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.sbCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.sbCancel.Location = new System.Drawing.Point(377, 256);
      this.sbCancel.Name = "sbCancel";
      this.sbCancel.Size = new System.Drawing.Size(75, 23);
      this.sbCancel.TabIndex = 9;
      this.sbCancel.Text = "Ακύρωση";
      // 
      // sbOK
      // 
      this.sbOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.sbOK.Location = new System.Drawing.Point(296, 256);
      this.sbOK.Name = "sbOK";
      this.sbOK.Size = new System.Drawing.Size(75, 23);
      this.sbOK.TabIndex = 8;
      this.sbOK.Text = "Συνέχεια";
      this.sbOK.Click += new System.EventHandler(this.sbOK_Click);
      // 
      // gcModules
      // 
      this.gcModules.Controls.Add(this.ceIfc);
      this.gcModules.Controls.Add(this.ce2d);
      this.gcModules.Controls.Add(this.ceRebars);
      this.gcModules.Location = new System.Drawing.Point(22, 144);
      this.gcModules.Name = "gcModules";
      this.gcModules.Size = new System.Drawing.Size(200, 100);
      this.gcModules.TabIndex = 11;
      this.gcModules.Text = "Modules";
      // 
      // ceIfc
      // 
      this.ceIfc.Location = new System.Drawing.Point(13, 75);
      this.ceIfc.Name = "ceIfc";
      this.ceIfc.Properties.AutoWidth = true;
      this.ceIfc.Properties.Caption = "Ifc";
      this.ceIfc.Size = new System.Drawing.Size(36, 20);
      this.ceIfc.TabIndex = 13;
      // 
      // ce2d
      // 
      this.ce2d.Location = new System.Drawing.Point(13, 25);
      this.ce2d.Name = "ce2d";
      this.ce2d.Properties.AutoWidth = true;
      this.ce2d.Properties.Caption = "2d";
      this.ce2d.Size = new System.Drawing.Size(35, 20);
      this.ce2d.TabIndex = 12;
      // 
      // ceRebars
      // 
      this.ceRebars.Location = new System.Drawing.Point(13, 50);
      this.ceRebars.Name = "ceRebars";
      this.ceRebars.Properties.AutoWidth = true;
      this.ceRebars.Properties.Caption = "Rebars";
      this.ceRebars.Size = new System.Drawing.Size(57, 20);
      this.ceRebars.TabIndex = 11;
      // 
      // UserInfoFrm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(464, 291);
      this.ControlBox = false;
      this.Controls.Add(this.gcModules);
      this.Controls.Add(this.sbCancel);
      this.Controls.Add(this.sbOK);
      this.Controls.Add(this.tePassword2);
      this.Controls.Add(this.tePassword);
      this.Controls.Add(this.teName);
      this.Controls.Add(this.teCode);
      this.Controls.Add(this.lblUserCode2);
      this.Controls.Add(this.lblUserCode);
      this.Controls.Add(this.lblUsername);
      this.Controls.Add(this.lblUser);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.Name = "UserInfoFrm";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "Στοιχεία χρήστη";
      this.Load += new System.EventHandler(this.UserInfoFrm_Load);
      ((System.ComponentModel.ISupportInitialize)(this.teCode.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.teName.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.tePassword.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.tePassword2.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.gcModules)).EndInit();
      this.gcModules.ResumeLayout(false);
      this.gcModules.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.ceIfc.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.ce2d.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.ceRebars.Properties)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
    #endregion
  }
}
