/*
 * Lists the store's users in a read-only grid and offers New, Edit, Delete and Close. Edit and New
 * open UserInfoFrm, and the list is reloaded only when that dialog returns OK. Delete refuses the
 * administrator, asks for confirmation, removes the row from alcAMUsers and reloads. SelectedGID
 * reads the GID from the grid's current row, so the buttons act on whichever user is selected.
 */
using System;
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using ILStandardLIB;
using ILVSLib;
using static exnLib.exnServices;

namespace evveLin
{
    /// <summary>The users of the store: list, new, edit (through UserInfoFrm), delete.</summary>
    public class UsersFrm : ilForm
    {
        readonly GridControl gcUsers = new GridControl { Name = "gcUsers", Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false,
            MultiSelect = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect };

        public UsersFrm()
        {
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 32 };
            // New passes an empty GID. Edit does nothing when no row is selected.
            buttons.Controls.AddRange(new Control[] { Button("sbNew", (s, e) => EditUser("")),
                Button("sbEdit", (s, e) => { if (SelectedGID != null) EditUser(SelectedGID); }),
                Button("sbDelete", sbDelete_Click), Button("sbClose", (s, e) => Close()) });
            Controls.Add(gcUsers);
            Controls.Add(buttons);
            ClientSize = new System.Drawing.Size(420, 300);
            StartPosition = FormStartPosition.CenterScreen;
            Text = ilStandardLIB.RsrcMngr.GetStrRsrc("UsersFrm.Text");
            PrepareControls();
            // Users are loaded when the form loads, not in the constructor.
            Load += (s, e) => LoadUsers();
        }

        static SimpleButton Button(string name, EventHandler click)
        {
            // Button texts come from resources keyed "UsersFrm." plus the button name, for example
            // "UsersFrm.sbDelete".
            SimpleButton b = new SimpleButton { Name = name, Text = ilStandardLIB.RsrcMngr.GetStrRsrc("UsersFrm." + name) };
            b.Click += click;
            return b;
        }

        /// <summary>The GID of the selected user, null when none is selected.</summary>
        string SelectedGID
        {
            // The row's underlying DataRowView is read, so the hidden UserGID column still gives
            // the value.
            get { return gcUsers.CurrentRow == null ? null : ((DataRowView)gcUsers.CurrentRow.DataBoundItem)["UserGID"].ToString(); }
        }

        void LoadUsers()
        {
            gcUsers.DataSource = ExnAppServices.InstanceServices.AppMngmntHostServices.LoadUsers("Users", "Select UserGID, UserId, Name From alcAMUsers Order By UserId");
            // The column stays in the data so SelectedGID can read it; it is only hidden from
            // view.
            gcUsers.Columns["UserGID"].Visible = false;
        }

        void EditUser(string userGID)
        {
            using (UserInfoFrm frm = new UserInfoFrm(userGID))
                if (frm.ShowDialog(this) == DialogResult.OK)
                    LoadUsers();
        }

        private void sbDelete_Click(object sender, EventArgs e)
        {
            string gid = SelectedGID;
            if (gid == null) return;
            // The GIDs are compared as Guid values, so text differing only in case or braces still
            // counts as the administrator.
            if (new Guid(gid) == new Guid(ilStandardLIB.AdminGID))
                ilLIB.MessageExceptionRsrc("AdminCannotBeDeleted");
            // Anything but Yes, including closing the box, leaves the user in place.
            if (XtraMessageBox.Show(ilStandardLIB.RsrcMngr.GetStrRsrc("ConfirmDelete"), Text, MessageBoxButtons.YesNo) != DialogResult.Yes)
                return;
            ExnAppServices.InstanceServices.ProjectsHostServices.Datastore.ExecuteNonQuery("Delete From alcAMUsers Where UserGID = @p0", gid);
            LoadUsers();
        }
    }
}
