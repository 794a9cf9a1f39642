using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Activatar;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using exnAppInterfaces;
using exnLib;
using exnProjectUI;
using HostServices;
using ILStandardLIB;
using ILVSLib;
using ILVSLib.Datastores;
using ILVSLib.ilAppSettings;
using Licensing;
using Xunit;
using Services = exnLib.exnServices.ExnAppServices;

namespace evveLin.Tests
{
    /// <summary>The product variants (mum, amp, ace), each started under a licence the test builds.</summary>
    public class VariantTests
    {
        static IProjectDomainExt Proj { get { return MainOps.MainFrmOperations.Proj; } }
        static Datastore Store { get { return Services.InstanceServices.ProjectsHostServices.Datastore; } }

        /// <summary>Starts as Program.Start does, but licensed for product; spec null = the local store.</summary>
        static EvveLinRBFrm Start(Product product, string param = "", DatastoreSpec spec = null)
        {
            AppInterfaceBase.Intfc = new AppInterfaceBase(param);
            ilLIB.ResetAppFlags();
            LicenseController.Init();
            GlobalController.Init();
            exnServices.Initialize(spec ?? new DatastoreSpec(), true);
            LicenseController.LicCtrl = new LicenseController(product, LicenseMode.Full, new lncModules[0], new string[0]);
            EvveLinRBFrm frm = Program.CreateMainForm();
            frm.Show();
            UI.Pump();
            return frm;
        }

        /// <summary>UI.Run with the host's output dropped and the licence gone afterwards.</summary>
        static void Run(Action body)
        {
            TextWriter o = Console.Out;
            Console.SetOut(TextWriter.Null);
            try { UI.Run(body); }
            finally { Console.SetOut(o); LicenseController.Init(); }
        }

        static void AnswerNew(string title)
        {
            UI.Answer<ProjectFrm>(f => { f.teTitle.Text = title; UI.Find<SimpleButton>(f, "sbOK").PerformClick(); });
        }

        static void AnswerFile(string path)
        {
            UI.Answer(f => f.GetType().Name == "DialogForm", f =>
            {
                f.Controls.OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && !c.Text.Contains("*")).Text = path;
                UI.Find<Button>(f, b => b.Text == "Save" || b.Text == "Open").PerformClick();
            });
        }

        /// <summary>Opens the sub item's menu as the user does; its entries, "-" for a divider.</summary>
        static ToolStripItemCollection Menu(EvveLinRBFrm frm, string name)
        {
            ToolStripMenuItem sub = UI.Find<MenuStrip>(frm, m => true).Items.Cast<ToolStripMenuItem>().SelectMany(p => p.DropDownItems.OfType<ToolStripMenuItem>())
                .First(v => (v.Tag as BarItemLink)?.Item.Name == name);
            ((ToolStripMenuItem)sub.OwnerItem).ShowDropDown();
            sub.ShowDropDown();
            return sub.DropDownItems;
        }

        static string Texts(ToolStripItemCollection items)
        {
            return string.Join("|", items.Cast<ToolStripItem>().Select(i => i is ToolStripSeparator ? "-" : i.Text));
        }

        static void Click(EvveLinRBFrm frm, string menu, string entry)
        {
            Menu(frm, menu).Cast<ToolStripItem>().First(i => i.Text == entry).PerformClick();
            UI.Pump(100);
        }

        static string Rows(string sql)
        {
            return string.Join(",", Store.CreateAndLoadDatatable("T", sql).Rows.Cast<DataRow>().Select(r => string.Join(":", r.ItemArray)));
        }

        [Fact]
        public void MumProjectServersListLocalRecentAndServersAndSwitch()
        {
            DatastoreSpec srv = new DatastoreSpec { AppMode = ApplicationMode.Server, ServerName = "localhost", DBName = "QTOBoosterDB",
                SQLServerAuthentication = SQLServerAuthenticationMode.Windows };
            new bririzoServerHost.bririzoServerProjectsHostServices(srv).InitializeProjectsDatabase(srv.CreateDatastore());
            try
            {
                Run(() =>
                {
                    string db = Path.Combine(AppSettings.Folder, "Projects.db");
                    File.WriteAllText(Path.Combine(AppSettings.Folder, "mumServers.xml"), "<Servers><Server Name='localhost' Authentication='Windows'/></Servers>");
                    AppSettings.RecentProjectFiles = "/gone.db|" + db;
                    EvveLinRBFrm frm = Start(Product.MuM);
                    Assert.Equal("SDF files|-|localhost", Texts(Menu(frm, "bbiNewProject")));
                    Assert.Equal("SDF files|" + db + "|-|localhost", Texts(Menu(frm, "bbiOpenProject")));
                    AnswerNew("Local");
                    Click(frm, "bbiNewProject", "SDF files");
                    AppSettings.Reload();
                    Assert.Equal(db + "|/gone.db", AppSettings.RecentProjectFiles);
                    UI.Answer<SignInFrm>(f => { UI.Find<TextEdit>(f, "teUser").Text = "admin"; UI.Find<SimpleButton>(f, "sbOK").PerformClick(); });
                    AnswerNew("Remote");
                    Click(frm, "bbiNewProject", "localhost");
                    Assert.True(srv.IsSame(Services.ExnDataStores.Proj) && Proj.ProjectData.Rows[0]["ProjTitle"].Equals("Remote"));
                    Click(frm, "bbiOpenProject", db);
                    Assert.True(Services.ExnDataStores.Proj.IsSingleUser && Proj.ProjectData.Rows[0]["ProjTitle"].Equals("Local"));
                });
            }
            finally { srv.CreateDatastore().ExecuteNonQuery("Drop Database QTOBoosterDB"); }
        }

        /// <summary>Also: the reopen after changes closes the project, which deletes the mum temporary folder.</summary>
        [Fact]
        public void MumWbsImportAddsUpdateChangesAndNothingToDoIsShown()
        {
            Run(() =>
            {
                EvveLinRBFrm frm = Start(Product.MuM);
                AnswerNew("W");
                MainOps.MainFrmOperations.NewProject();
                string file = Path.Combine(AppSettings.Folder, "wbs.xml"), temp = Path.Combine(Path.GetTempPath(), "evveLin.mum"), seen = null;
                File.WriteAllText(file, "<WBS><Item Code='A' Description='a'/><Item Code='B' Description='b'/></WBS>");
                Directory.CreateDirectory(temp);
                IProjectDomainExt before = Proj;
                AnswerFile(file);
                UI.Click(frm, "bbiImport__MuMWBS");
                Assert.Equal("A:a,B:b", Rows("Select Code, Description From WBS Order By Code"));
                Assert.True(Proj != before && Proj.ProjGID == before.ProjGID && !Directory.Exists(temp));
                File.WriteAllText(file, "<WBS><Item Code='A' Description='a2'/></WBS>");
                AnswerFile(file);
                UI.AnswerMessageBox("OK", t => seen = t);
                UI.Click(frm, "bbiImport__MuMWBS");
                Assert.Equal("Nothing to do: the project is up to date.", seen);
                AnswerFile(file);
                UI.Click(frm, "bbiRefresh__MuMWBS");
                Assert.Equal("A:a2,B:b", Rows("Select Code, Description From WBS Order By Code"));
            });
        }

        [Fact]
        public void MumExportTenderingWritesTotalsWithRebars()
        {
            Run(() =>
            {
                EvveLinRBFrm frm = Start(Product.MuM);
                AnswerNew("T");
                MainOps.MainFrmOperations.NewProject();
                string p = Proj.ProjGID.ToString(), file = Path.Combine(AppSettings.Folder, "t.xml");
                Store.ExecuteNonQuery("Insert Into WBS (WBSGID, ProjGID, Code, Description) Values ('w', @p0, 'A', 'a')", p);
                Store.ExecuteNonQuery("Insert Into Measurements (MsrmntGID, ProjGID, WBSGID, Formula, IsRebar, Quantity) Values ('m1', @p0, 'w', '2', 0, 2), ('m2', @p0, 'w', '3', 1, 3)", p);
                AnswerFile(file);
                UI.Click(frm, "bbiExportTendering");
                XElement item = XElement.Load(file).Elements("Item").Single(e => (string)e.Attribute("Code") == "A");
                Assert.Equal(5, (double)item.Attribute("Quantity"));
            });
        }

        [Fact]
        public void MumUnreachableServerFallsBackToLocalWithMumCaptionImageAndButtons()
        {
            Run(() =>
            {
                AppSettings.Datastore = 1;
                AppSettings.Save();
                EvveLinRBFrm frm = Start(Product.MuM, "HideNewProject=1", new DatastoreSpec { AppMode = ApplicationMode.Server, ServerName = "localhost",
                    DBName = "none_" + Guid.NewGuid().ToString("N"), SQLServerAuthentication = SQLServerAuthenticationMode.Windows });
                AppSettings.Reload();
                Assert.True(AppSettings.Datastore == 2 && Services.ExnDataStores.Proj.IsSingleUser && ilLIB.AppFlags.UserGID == ilStandardLIB.AdminGID);
                Assert.Equal("evveLin (Database=:) (User=admin)", frm.Text);
                Assert.Equal(new Size(480, 300), frm.PictureEdit.Image.Size);
                Assert.Equal(BarItemVisibility.Always, UI.Item(frm, "bbiNewProject").Visibility);
                Assert.Equal(BarItemVisibility.Always, UI.Item(frm, "bbiExportTendering").Visibility);
            });
        }

        [Fact]
        public void AmpPanelsFollowTheGroupRelationAndAceShowsMeasurementsAlone()
        {
            Run(() =>
            {
                Guid wp = Guid.NewGuid();
                foreach (int group in new[] { 7, 9 }) // 7: one relation row; 9: two
                {
                    EvveLinRBFrm frm = Start(Product.AMPHYM, "GroupId=" + group);
                    if (group == 7)
                        foreach (int id in new[] { 7, 9, 9 })
                            Store.ExecuteNonQuery("Insert Into AMP2WBSRel (RelGID, AMPId, WPGID) Values (@p0, @p1, @p2)", Guid.NewGuid().ToString(), id, wp.ToString());
                    AnswerNew("A");
                    MainOps.MainFrmOperations.NewProject();
                    Assert.Equal(group == 7 ? wp : Guid.Empty, MainOps.MainFrmOperations.RebarElmntNewWBSId);
                    Assert.Equal(group == 7 ? "Measurements,MessageLog" : "WBS,Measurements,Drawings,MessageLog", string.Join(",", frm.ViewsContainer.TabPages.Select(t => t.Name)));
                    frm.Close();
                }
                EvveLinRBFrm ace = Start(Product.Ace);
                AnswerNew("C");
                MainOps.MainFrmOperations.NewProject();
                Assert.Equal("Measurements", string.Join(",", ace.ViewsContainer.TabPages.Select(t => t.Name)));
            });
        }
    }
}
