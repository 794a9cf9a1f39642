/*
 * Starts the main form under a licence built in each test, for the mum, amp and ace products,
 * instead of going through Program.Start. Start resets the app interface, app flags and the
 * licence and global controllers. It then initializes services on the given datastore spec or a
 * default one, installs a full licence for the product and shows a new main form. Run wraps UI.Run
 * and re-initializes the licence controller afterwards, so later tests do not inherit a product
 * licence. Ops and Store are read again on each access, so they follow every project or store
 * switch the tests make.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using exnLib;
using HostServices;
using ILVSLib;
using ILVSLib.ilAppSettings;
using Licensing;
using Xunit;
using Auth = ILVSLib.Datastores.SQLServerAuthenticationMode;
using Services = exnLib.exnServices.ExnAppServices;

namespace evveLin.Tests
{
    /// <summary>mum, amp, ace: each under a licence the test builds.</summary>
    public class VariantTests
    {
        static IMainFrmOperations Ops { get { return MainOps.MainFrmOperations; } }
        static ILVSLib.Datastores.Datastore Store { get { return Services.InstanceServices.ProjectsHostServices.Datastore; } }

        /// <summary>Starts as Program.Start does, licensed for product; spec null: the local store.</summary>
        static EvveLinRBFrm Start(Product product, string param = "", DatastoreSpec spec = null)
        {
            // The interface is rebuilt from param before flags and controllers reset, so the
            // command-line parameter, for example "GroupId=7", is in place when the form reads it.
            exnAppInterfaces.AppInterfaceBase.Intfc = new exnAppInterfaces.AppInterfaceBase(param);
            ilLIB.ResetAppFlags();
            LicenseController.Init();
            GlobalController.Init();
            exnServices.Initialize(spec ?? new DatastoreSpec(), true);
            // The licence is replaced after the controllers' Init and before CreateMainForm, so
            // the form is built under this product with an empty module list.
            LicenseController.LicCtrl = new LicenseController(product, LicenseMode.Full, new Activatar.lncModules[0], new string[0]);
            EvveLinRBFrm frm = Program.CreateMainForm();
            frm.Show();
            UI.Pump();
            return frm;
        }

        /// <summary>UI.Run, unlicensed afterwards.</summary>
        static void Run(Action body)
        {
            // The finally block also runs when the body fails or times out, so the licence is
            // always reset.
            try { UI.Run(body); }
            finally { LicenseController.Init(); }
        }

        static DatastoreSpec Server(string db)
        {
            return new DatastoreSpec { AppMode = ApplicationMode.Server, ServerName = "localhost", DBName = db, SQLServerAuthentication = Auth.Windows };
        }

        /// <summary>Sign-in falls back to the local store, under the mum caption and picture; then the New/Open lists and their switches.</summary>
        [Fact]
        public void MumSignInFallsBackToLocalThenServerListsSwitchStores()
        {
            // A real projects database is dropped, created and initialized on localhost before the
            // test, and the outer finally drops it again. A local SQL Server reachable with
            // Windows authentication is therefore required.
            DatastoreSpec srv = Server("QTOBoosterDB");
            ServerTests.Root.ExecuteNonQuery("Drop Database If Exists QTOBoosterDB");
            new bririzoServerHost.bririzoServerProjectsHostServices(srv).InitializeProjectsDatabase(srv.CreateDatastore());
            try
            {
                Run(() =>
                {
                    string db = Path.Combine(AppSettings.Folder, "Projects.db");
                    // The server list names localhost, so that server appears in the New and Open
                    // menus. The recent list puts a missing file ahead of the real database.
                    File.WriteAllText(Path.Combine(AppSettings.Folder, "mumServers.xml"), "<Servers><Server Name='localhost' Authentication='Windows'/></Servers>");
                    AppSettings.RecentProjectFiles = "/gone.db|" + db;
                    AppSettings.Datastore = 1;
                    AppSettings.Save();
                    // The spec points at a database that is not set up, so sign-in falls back.
                    // After the reload, Datastore has moved from 1 to 2 and the caption shows the
                    // local store.
                    EvveLinRBFrm frm = Start(Product.MuM, "", Server("var_none"));
                    AppSettings.Reload();
                    Assert.True(AppSettings.Datastore == 2 && frm.Text == "evveLin (Database=:) (User=admin)");
                    Assert.Equal(new Size(480, 300), frm.PictureEdit.Image.Size);
                    Assert.Equal(BarItemVisibility.Always, UI.Item(frm, "bbiExportTendering").Visibility);
                    // The Open list shows the entry "SDF files", the existing recent database, a
                    // divider and the server. The missing "/gone.db" is left out of the menu.
                    Assert.Equal("SDF files|" + db + "|-|localhost", UI.Menu(frm, "bbiOpenProject"));
                    ProjectTests.Answer("Local");
                    Assert.Equal("SDF files|-|localhost", UI.Menu(frm, "bbiNewProject", "SDF files"));
                    AppSettings.Reload();
                    // The settings still keep "/gone.db", now after db, so only the menu filters
                    // missing files.
                    Assert.Equal(db + "|/gone.db", AppSettings.RecentProjectFiles);
                    // The sign-in answer is queued before clicking localhost, because the timer
                    // must answer SignInFrm while it waits modally.
                    UI.Answer<SignInFrm>(f => { UI.Find<TextEdit>(f, "teUser").Text = "admin"; UI.Find<SimpleButton>(f, "sbOK").PerformClick(); });
                    ProjectTests.Answer("Remote");
                    UI.Menu(frm, "bbiNewProject", "localhost");
                    Assert.True(srv.IsSame(Services.ExnDataStores.Proj) && Ops.Proj.ProjectData.Rows[0]["ProjTitle"].Equals("Remote"));
                    // Clicking the recent path switches back to the single-user local store and
                    // the project titled "Local".
                    UI.Menu(frm, "bbiOpenProject", db);
                    Assert.True(Services.ExnDataStores.Proj.IsSingleUser && Ops.Proj.ProjectData.Rows[0]["ProjTitle"].Equals("Local"));
                });
            }
            finally { srv.CreateDatastore().ExecuteNonQuery("Drop Database QTOBoosterDB"); }
        }

        static string Wbs()
        {
            // Lists WBS rows as "Code:Description" in code order; rows A/a and B/b give "A:a,B:b".
            return string.Join(",", Store.CreateAndLoadDatatable("WBS", "Select Code, Description From WBS Order By Code").Rows.Cast<DataRow>().Select(r => r[0] + ":" + r[1]));
        }

        /// <summary>WBS import/update, then the tendering export; the reopen after changes closes the project: the mum temp folder goes.</summary>
        [Fact]
        public void MumWbsImportUpdateNothingToDoAndTenderingExport()
        {
            Run(() =>
            {
                EvveLinRBFrm frm = Start(Product.MuM);
                ProjectTests.Answer("Alpha");
                Ops.NewProject();
                ProjectTests.Answer("W");
                Ops.NewProject();
                // The evveLin.mum temp folder is created in advance so its removal can prove that
                // the import reopened the project.
                string file = Path.Combine(AppSettings.Folder, "wbs.xml"), temp = Path.Combine(Path.GetTempPath(), "evveLin.mum"), seen = null;
                File.WriteAllText(file, "<WBS><Item Code='A' Description='a'/><Item Code='B' Description='b'/></WBS>");
                Directory.CreateDirectory(temp);
                IProjectDomainExt before = Ops.Proj;
                UI.AnswerFile(file);
                UI.Click(frm, "bbiImport__MuMWBS");
                Assert.Equal("A:a,B:b", Wbs());
                // Reopening gives a new project object with the same ProjGID.
                Assert.True(Ops.Proj != before && Ops.Proj.ProjGID == before.ProjGID && !Directory.Exists(temp)); // reopened
                // The second file only re-lists code A with a new description. The import reports
                // nothing to do, and only the refresh below applies "a2".
                File.WriteAllText(file, "<WBS><Item Code='A' Description='a2'/></WBS>");
                UI.AnswerFile(file);
                UI.AnswerMessageBox("OK", t => seen = t);
                UI.Click(frm, "bbiImport__MuMWBS");
                Assert.Equal("Nothing to do: the project is up to date.", seen);
                ProjectTests.Answer("", "", "W");
                UI.Menu(frm, "bbiOpenProject", "SDF files");
                UI.AnswerFile(file);
                UI.Click(frm, "bbiRefresh__MuMWBS");
                // Refresh updates A and keeps B, even though B is missing from the file.
                Assert.Equal("A:a2,B:b", Wbs());
                Assert.Equal(before.ProjGID, Ops.Proj.ProjGID);
                // Two measurements on WBS item A have quantities 2 and 3, one of them rebar and
                // one not.
                Store.ExecuteNonQuery("Insert Into Measurements (MsrmntGID, ProjGID, WBSGID, Formula, IsRebar, Quantity) Values ('m1', @p0, @p1, '2', 0, 2), ('m2', @p0, @p1, '3', 1, 3)",
                    Ops.Proj.ProjGID.ToString(), Store.CreateAndLoadDatatable("W", "Select WBSGID From WBS Where Code = 'A'").Rows[0][0]);
                // The export goes to a separate ".out" file, so the import file is not overwritten
                // and the load reads only the export.
                UI.AnswerFile(file = file + ".out");
                UI.Click(frm, "bbiExportTendering");
                // A's quantity is 2 + 3 = 5, so the export sums rebar and non-rebar measurements
                // alike.
                Assert.Equal(5, (double)XElement.Load(file).Elements("Item").Single(e => (string)e.Attribute("Code") == "A").Attribute("Quantity"));
            });
        }

        /// <summary>The pages of a new project under product with param; then runs on its Measurements page.</summary>
        static string Tabs(Product product, string param, Action<TablePage> then = null)
        {
            // Each call shows a new form and creates project P. It returns the tab names in order,
            // runs then on the Measurements page and closes the form.
            EvveLinRBFrm frm = Start(product, param);
            ProjectTests.Answer("P");
            Ops.NewProject();
            string tabs = string.Join(",", frm.ViewsContainer.TabPages.Select(t => t.Name));
            then?.Invoke((TablePage)frm.ViewsContainer.TabPages.First(t => t.Name == "Measurements").Controls[0]);
            frm.Close();
            return tabs;
        }

        [Fact]
        public void AmpPanelsFollowTheGroupRelationAndAceShowsMeasurementsAlone()
        {
            Run(() =>
            {
                Assert.Equal("Measurements", Tabs(Product.Ace, ""));
                Guid wp = Guid.NewGuid();
                // All three rows point at the same WBS id wp: group 7 gets one relation row and
                // group 9 gets two.
                foreach (int id in new[] { 7, 9, 9 }) // group 7: one row; 9: two
                    Store.ExecuteNonQuery("Insert Into AMP2WBSRel (RelGID, AMPId, WPGID) Values (@p0, @p1, @p2)", Guid.NewGuid().ToString(), id, wp.ToString());
                // With group 7's single relation, only Measurements and MessageLog show. Adding a
                // row pre-fills WBSGID with wp and makes that cell read-only.
                Assert.Equal("Measurements,MessageLog", Tabs(Product.AMPHYM, "GroupId=7", m =>
                {
                    UI.Find<SimpleButton>(m, "sbAdd").PerformClick();
                    Assert.True(m.Table.Rows[0]["WBSGID"].Equals(wp.ToString()) && m.Grid.Rows[0].Cells["WBSGID"].ReadOnly);
                }));
                // The WBS id taken from group 7 is still held after that form closes.
                Assert.Equal(wp, Ops.RebarElmntNewWBSId);
                // With group 9's two relations, the WBS and Drawings pages show and no single WBS
                // id is chosen.
                Assert.Equal("WBS,Measurements,Drawings,MessageLog", Tabs(Product.AMPKHYM, "GroupId=9"));
                Assert.Equal(Guid.Empty, Ops.RebarElmntNewWBSId);
            });
        }
    }
}
