/*
 * Covers the project life cycle on the main form: creating and cancelling, opening after a
 * restart, by GID and by file, deleting, export and import, editing info, refreshing pages,
 * notifications and page focus. Answer registers the ProjectFrm response before the command that
 * shows the dialog is clicked, and New pairs it with bbiNewProject to return the new project's
 * GID. Rows and Exec reach the project datastore directly, so assertions check what was stored and
 * not only what the pages show. ExportDeleteImport holds the export, delete and import sequence,
 * and it is run against a server store.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using exnLib;
using exnProjectUI;
using HostServices;
using ILVSLib;
using ILVSLib.ilAppSettings;
using Xunit;
using Services = exnLib.exnServices.ExnAppServices;

namespace evveLin.Tests
{
    public class ProjectTests
    {
        /// <summary>
        /// The current project as the main operations hold it; null once none is open.
        /// </summary>
        static IProjectDomainExt Proj { get { return MainOps.MainFrmOperations.Proj; } }

        static System.Data.DataTable Rows(string table, object projGID = null)
        {
            // Passing no projGID sends null as @p0, so "@p0 Is Null" holds and every row of the
            // table is returned.
            return Services.InstanceServices.ProjectsHostServices.Datastore.CreateAndLoadDatatable(table,
                "Select * From " + table + " Where ProjGID = @p0 Or @p0 Is Null", projGID == null ? null : projGID.ToString());
        }

        static void Run(Action<EvveLinRBFrm> body) { UI.Run(() => body(UI.StartProgram())); }

        static void Exec(string sql, Guid id) { Services.InstanceServices.ProjectsHostServices.Datastore.ExecuteNonQuery(sql, id.ToString()); }

        /// <summary>
        /// Page names in tab order joined by commas; empty when no page is open.
        /// </summary>
        static string Tabs(EvveLinRBFrm frm) { return string.Join(",", frm.ViewsContainer.TabPages.Select(p => p.Name)); }

        /// <summary>Answers the project dialog with title and code, ticking or selecting the projects named; Cancel when title is null.</summary>
        internal static void Answer(string title, string code = "", string choose = null)
        {
            UI.Answer<ProjectFrm>(f =>
            {
                // A null title means Cancel; the field still gets an empty string.
                f.teTitle.Text = title ?? "";
                f.teCode.Text = code;
                // The list may be absent from the dialog, hence the null check on each pass; an
                // item is chosen when its text starts with choose followed by a space, so "Gone"
                // matches "Gone …" but not "Gonezo …", and with choose null the prefix is just a
                // space.
                for (int i = 0; f.lbProjects != null && i < f.lbProjects.Items.Count; i++)
                    if (f.lbProjects.Items[i].ToString().StartsWith(choose + " ")) if (f.lbProjects is CheckedListBox c) c.SetItemChecked(i, true); else f.lbProjects.SetSelected(i, true);
                UI.Find<SimpleButton>(f, title == null ? "sbCancel" : "sbOK").PerformClick();
            });
        }

        internal static Guid New(EvveLinRBFrm frm, string title, string code = "C")
        {
            // The answer is registered first because the dialog opens during the click.
            Answer(title, code);
            UI.Click(frm, "bbiNewProject");
            return Proj.ProjGID;
        }

        [Fact]
        public void NewOpensTheProjectAndCancelLeavesNone()
        {
            Run(frm =>
            {
                New(frm, "Bridge", "B1");
                Assert.EndsWith(" (Bridge)", frm.Text);
                // A new project opens with these four pages in this order.
                Assert.Equal("WBS,Measurements,Drawings,MessageLog", Tabs(frm));
                Assert.True(frm.ViewsContainer.Visible && UI.Item(frm, "bbiEdit__ProjectInfo").Enabled);
                Assert.Equal("B1", Rows("Projects").Rows[0]["ProjCode"]);
                // Cancelling a second New still closes the open project: no project, no pages, the
                // picture shown and the caption without the old title.
                Answer(null);
                UI.Click(frm, "bbiNewProject");
                Assert.True(Proj == null && Tabs(frm) == "" && frm.PictureEdit.Visible && !frm.Text.Contains("Bridge"));
                Assert.False(UI.Item(frm, "bbiEdit__ProjectInfo").Enabled);
            });
        }

        [Fact]
        public void OpenByListAfterRestartByGuidAndByFile()
        {
            Run(frm =>
            {
                Guid first = New(frm, "First");
                New(frm, "Second");
                // Closing and starting the program again checks that the projects persist; frm is
                // reassigned to the new form.
                frm.Close();
                frm = UI.StartProgram();
                Answer("", "", "Second");
                UI.Click(frm, "bbiOpenProject");
                Assert.EndsWith(" (Second)", frm.Text);
                // The second argument is a project GID as text; opening by it returns true.
                Assert.True(MainOps.MainFrmOperations.OpenProject(null, first.ToString()));
                Assert.EndsWith(" (First)", frm.Text);
                string other = Path.Combine(AppSettings.Folder, "Other.db");
                // Opening a file with no project in it returns false, yet that file becomes the
                // main project store.
                Assert.False(MainOps.MainFrmOperations.OpenProject(other));
                Assert.Equal(other, Services.ExnDataStores.Proj.GetMainFilename());
                // Reopening Projects.db succeeds and makes First the current project again.
                Assert.True(MainOps.MainFrmOperations.OpenProject(Path.Combine(AppSettings.Folder, "Projects.db")));
                Assert.Equal(first, Proj.ProjGID);
            });
        }

        [Fact]
        public void DeleteRemovesTheTickedProjectsAfterYes()
        {
            Run(frm =>
            {
                Guid keep = New(frm, "Keep"), gone = New(frm, "Gone");
                // A WBS row for Gone shows whether deletion also removes its child rows.
                Exec("Insert Into WBS (WBSGID, ProjGID) Values ('w', @p0)", gone);
                foreach (string yesNo in new[] { "No", "Yes" })
                {
                    Answer("", "", "Gone");
                    UI.AnswerMessageBox(yesNo);
                    UI.Click(frm, "bbiDeleteX__Project");
                    // Gone's project row plus its WBS row: 1 + 1 = 2 after No, 0 after Yes.
                    Assert.Equal(yesNo == "No" ? 2 : 0, Rows("Projects", gone).Rows.Count + Rows("WBS", gone).Rows.Count);
                }
                Assert.Equal(1, Rows("Projects", keep).Rows.Count);
            });
        }

        /// <summary>Export; import refused while the project is there; delete; import gives the same rows.</summary>
        static void ExportDeleteImport(EvveLinRBFrm frm)
        {
            Guid id = New(frm, "Trip");
            // A parameter L = 2.5 gives the export something to carry besides the project row.
            Exec("Insert Into ProjDFPs (DFPGID, ProjGID, Name, Value) Values ('d', @p0, 'L', 2.5)", id);
            string file = Path.Combine(AppSettings.Folder, "trip.xml"), seen = null;
            UI.AnswerFile(file);
            UI.Click(frm, "bbiExport__Project");
            UI.AnswerFile(file);
            // Import is refused while the project exists; the handler's MessageException arrives
            // as the InnerException of a TargetInvocationException.
            Assert.IsType<MessageException>(Assert.Throws<TargetInvocationException>(() => UI.Click(frm, "bbiImport__Project")).InnerException);
            Answer("", "", "Trip");
            UI.AnswerMessageBox("Yes");
            // The project is closed before it is deleted.
            MainOps.MainFrmOperations.CloseProject();
            UI.Click(frm, "bbiDeleteX__Project");
            // With no GID this checks that no parameter row is left in any project.
            Assert.Empty(Rows("ProjDFPs").Rows);
            UI.AnswerFile(file);
            UI.AnswerMessageBox("OK", t => seen = t);
            UI.Click(frm, "bbiImport__Project");
            Assert.Equal("The project has been imported.", seen);
            Assert.Equal(2.5, Convert.ToDouble(Rows("ProjDFPs", id).Rows[0]["Value"]));
            Assert.Equal("Trip", Rows("Projects", id).Rows[0]["ProjTitle"]);
        }

        [Fact]
        public void NewExportDeleteImportOnServerStore()
        {
            Run(frm =>
            {
                // A new database name on each run ("N" gives 32 hex digits without hyphens),
                // reached with Windows authentication.
                DatastoreSpec spec = new DatastoreSpec { AppMode = ApplicationMode.General, ServerName = "localhost", DBName = "proj_" + Guid.NewGuid().ToString("N"),
                    SQLServerAuthentication = ILVSLib.Datastores.SQLServerAuthenticationMode.Windows };
                // Creates the schema before the program is pointed at the database.
                new bririzoServerHost.bririzoServerProjectsHostServices(spec).InitializeProjectsDatabase(spec.CreateDatastore());
                try
                {
                    // Initialize returns an empty string when it succeeds.
                    Assert.Equal("", exnServices.Initialize(spec, true));
                    ExportDeleteImport(frm);
                }
                finally
                {
                    frm.Close();
                    spec.CreateDatastore().ExecuteNonQuery("Drop Database " + spec.DBName);
                }
            });
        }

        [Fact]
        public void EditProjectInfoSavesAndCaptionFollows()
        {
            Run(frm =>
            {
                New(frm, "Old");
                Answer("New", "N2");
                UI.Click(frm, "bbiEdit__ProjectInfo");
                Assert.EndsWith(" (New)", frm.Text);
                Assert.Equal("N2", Rows("Projects").Rows[0]["ProjCode"]);
            });
        }

        [Fact]
        public void TablePagesKeepProjectRowsAndRefreshRereadsThem()
        {
            Run(frm =>
            {
                Guid id = New(frm, "Rows");
                // A new project has an empty WBS; saving one blank row is enough to end that.
                Assert.True(Proj.EmptyWBS);
                UI.Click(frm, "bbiWBSEdit");
                TablePage wbs = (TablePage)frm.ViewsContainer.SelectedTabPage.Controls[0];
                wbs.Table.Rows.Add(wbs.Table.NewRow());
                wbs.Save();
                Assert.False(Proj.EmptyWBS);
                UI.Click(frm, "bbiList__MeasurementCategs");
                UI.Click(frm, "bbiProjectMeasurementParameters");
                // Opened pages are appended after the four defaults in click order.
                Assert.Equal("WBS,Measurements,Drawings,MessageLog,MsrmntCategs,ProjDFPs", Tabs(frm));
                Exec("Update WBS Set Code = 'W2' Where ProjGID = @p0", id);
                UI.Click(frm, "bbiRefresh__Project");
                // Refresh reloads into the same DataTable the page already holds, so the earlier
                // wbs reference sees the new code.
                Assert.Equal("W2", wbs.Table.Rows[0]["Code"]);
            });
        }

        [Fact]
        public void GlobalControllerGetsAndClosesProjects()
        {
            Run(frm =>
            {
                Guid other = New(frm, "Other");
                // New(frm, "Global") runs while the message is built, so Global becomes the open
                // project and the one asked for.
                ApplicationNotificationMessage get = new ApplicationNotificationMessage(ApplicationNotificationCode.GetProject,
                    new GetProjectInfo { DsSpec = Services.ExnDataStores.Proj, ProjId = New(frm, "Global") });
                ILVSLib.Notifications.NotificationsManager.SendNotification(get);
                // Asking for the open project returns the very same object.
                Assert.Same(Proj, get.RetData);
                ((GetProjectInfo)get.Data).ProjId = other;
                ILVSLib.Notifications.NotificationsManager.SendNotification(get);
                // Asking for another GID returns a separate project holding Other's data, while
                // the form stays on Global.
                Assert.Equal("Other", ((IProjectDomainExt)get.RetData).ProjectData.Rows[0]["ProjTitle"]);
                Assert.EndsWith(" (Global)", frm.Text);
                // CloseProjects closes the open project and also the one returned for Other, whose
                // mediator then answers null.
                ILVSLib.Notifications.NotificationsManager.SendNotification(new ApplicationNotificationMessage(ApplicationNotificationCode.CloseProjects, null));
                Assert.True(Proj == null && Tabs(frm) == "");
                Assert.Null(((IProjectDomainExt)get.RetData).MdtrExec(ProjMdtrActions.MdtrActsProjectUI, new ProjectUIActionPrms { ActionId = ProjectUIAction.Categs }));
            });
        }

        /// <summary>Xvfb without a window manager reports no activation: raised here as the system would.</summary>
        static void Raise(Form f, string handler)
        {
            // Calls the protected Form handler with empty event args, as a real activation would.
            typeof(Form).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(f, new object[] { EventArgs.Empty });
        }

        [Fact]
        public void FocusedPageHeaderFollowsWindowActivation()
        {
            Run(frm =>
            {
                New(frm, "Focus");
                DevExpress.XtraTab.XtraTabPage pg = frm.ViewsContainer.SelectedTabPage;
                // Focus goes to the save button first, so the activation is seen moving it to the
                // grid.
                UI.Find<SimpleButton>(pg, "sbSave").Focus();
                Raise(frm, "OnActivated");
                Assert.True(pg.Appearance.Header.Font.Bold && ((TablePage)pg.Controls[0]).Grid.Focused);
                frm.ViewsContainer.SelectedTabPageIndex = 1;
                pg = frm.ViewsContainer.SelectedTabPage;
                // Selecting another page moves both the bold header and grid focus to it.
                Assert.True(pg.Appearance.Header.Font.Bold && ((TablePage)pg.Controls[0]).Grid.Focused && !frm.ViewsContainer.TabPages[0].Appearance.Header.Font.Bold);
                Raise(frm, "OnDeactivate");
                // Deactivation removes the bold header.
                Assert.False(pg.Appearance.Header.Font.Bold);
            });
        }
    }
}
