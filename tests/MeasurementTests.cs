/*
 * Drives the running main form through measurement work: entering rows into table pages,
 * calculating quantities from formulas, exporting WBS totals, opening the drawings page, licensing
 * of modules and the library formula list. Each test starts a fresh program through Run and
 * creates a project with ProjectTests.New before it touches any project page. Answers for dialogs,
 * message boxes and file prompts are registered through UI before the click that shows them, and
 * nested answers let a handler register the next one.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Activatar;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using exnLib;
using ILVSLib.ilAppSettings;
using Licensing;
using Xunit;
using Services = exnLib.exnServices.ExnAppServices;

namespace evveLin.Tests
{
    public class MeasurementTests
    {
        static void Run(Action<EvveLinRBFrm> body) { UI.Run(() => body(UI.StartProgram())); }

        /// <summary>
        /// Returns the first control of the tab page with that Name; First throws when no page has
        /// the name, so the page must already be open.
        /// </summary>
        static Control Page(EvveLinRBFrm frm, string name) { return frm.ViewsContainer.TabPages.First(p => p.Name == name).Controls[0]; }

        /// <summary>Enters rows on the page (values of the shown columns) and saves them with its button.</summary>
        static TablePage Enter(EvveLinRBFrm frm, string page, params object[][] rows)
        {
            TablePage pg = (TablePage)Page(frm, page);
            foreach (object[] v in rows)
            {
                DataRow r = pg.Table.NewRow();
                // Values are written from column index 2 onward and the first two columns are left
                // to the page: {"H", 3} fills columns 2 and 3.
                for (int i = 0; i < v.Length; i++) r[i + 2] = v[i];
                pg.Table.Rows.Add(r);
            }
            // One Save after all rows are added, so the rows are saved together.
            pg.Save();
            return pg;
        }

        [Fact]
        public void CalculateRecalcRebarsAndExportWBSGiveHandArithmetic()
        {
            Run(frm =>
            {
                ProjectTests.New(frm, "Calc");
                UI.Click(frm, "bbiProjectMeasurementParameters");
                // Parameters H = 3 and W = 2.5; the third row has no name.
                Enter(frm, "ProjDFPs", new object[] { "H", 3 }, new object[] { "W", 2.5 }, new object[] { DBNull.Value, 7 });
                DataTable wbs = Enter(frm, "WBS", new object[] { "A1", "Walls, east" }, new object[] { "B2", "Slab" }).Table;
                TablePage m = Enter(frm, "Measurements", new object[] { "A1", "Wall", "H*W*2" },
                    new object[] { "A1", "Bars", "H*4", 1 }, new object[] { wbs.Rows[1][0], "Bad", "H*X" }, new object[] { "B2", "Plain", "12.5" });
                // Quantity of the first row with that Description; indexing [0] throws when none
                // matches.
                Func<string, object> q = d => m.Table.Select("Description = '" + d + "'")[0]["Quantity"];
                frm.ViewsContainer.SelectedTabPage = m.Parent as DevExpress.XtraTab.XtraTabPage;
                string seen = null;
                // The first message box is answered OK and its handler then registers the answer
                // for a second box, whose text alone is kept in seen.
                UI.AnswerMessageBox("OK", t => UI.AnswerMessageBox("OK", u => seen = u));
                LibraryTests.TypeCell(m.Grid, 2, "99.99");
                m.Save();
                Assert.Equal("No WBS item has the code 99.99.", seen);
                UI.Click(frm, "bbiCalculate");
                // Traced: Wall = 3 * 2.5 * 2 = 15 and Plain = 12.5; Bars stays empty after
                // Calculate, and Bad stays empty because X is no parameter.
                Assert.Equal(new object[] { 15.0, DBNull.Value, DBNull.Value, 12.5 }, new[] { q("Wall"), q("Bars"), q("Bad"), q("Plain") });
                UI.Click(frm, "bbiRecalcRebars");
                // RecalcRebars fills Bars: 3 * 4 = 12.
                Assert.Equal(12.0, q("Bars"));
                // Log lines joined by |: Calculate logged the uncomputed Bad and its two results
                // (Wall, Plain), RecalcRebars its one (Bars); the trailing | is the final newline.
                Assert.Equal("Not computed: Bad (H*X)|2 measurements computed.|1 measurements computed.|", Page(frm, "MessageLog").Text.Replace(Environment.NewLine, "|"));
                string file = Path.Combine(AppSettings.Folder, "wbs.csv");
                // A null file answer cancels the save prompt; only the second export, given the
                // path, must write the file.
                UI.AnswerFile(null);
                UI.Click(frm, "bbiWbsXls__ExportWBS");
                UI.AnswerFile(file);
                UI.Click(frm, "bbiWbsXls__ExportWBS");
                // A1 = Wall 15 + Bars 12 = 27 and B2 = Plain 12.5; text fields are quoted so the
                // comma in "Walls, east" stays in one field, while the header and the numbers are
                // not quoted.
                Assert.Equal(new[] { "Code,Description,Quantity", "\"A1\",\"Walls, east\",27", "\"B2\",\"Slab\",12.5" }, File.ReadAllLines(file));
                seen = null;
                UI.AnswerMessageBox("OK", u => seen = u);
                // Clearing column 6 raises no message box.
                LibraryTests.TypeCell(m.Grid, 6, "");
                Assert.Null(seen);
                LibraryTests.TypeCell(m.Grid, 2, "");
                m.Save();
                // After clearing column 2 and saving, the Plain row has lost both its Quantity and
                // its WBSGID, and no message was shown.
                Assert.Equal(new[] { null, DBNull.Value, DBNull.Value }, new[] { seen, q("Plain"), m.Table.Select("Description = 'Plain'")[0]["WBSGID"] });
            });
        }

        [Fact]
        public void DrawingsManagementShowsTheProjectsDrawingsPage()
        {
            Run(frm =>
            {
                Guid id = ProjectTests.New(frm, "Plans");
                UI.Click(frm, "bbiFolderDrawing__DrawingsManagement");
                Assert.Same(Page(frm, "Drawings"), frm.ViewsContainer.SelectedTabPage.Controls[0]);
                Enter(frm, "Drawings", new object[] { "Ground floor", "gf.dwg" });
                Assert.Equal("gf.dwg", Services.InstanceServices.ProjectsHostServices.Datastore.CreateAndLoadDatatable("Drawings",
                    "Select FileName From Drawings Where ProjGID = @p0", id.ToString()).Rows[0][0]);
                // Still the four pages a new project opens with, so the command selected the
                // existing Drawings page rather than adding one.
                Assert.Equal(4, frm.ViewsContainer.TabPages.Count);
            });
        }

        [Fact]
        public void ModuleMenuListsOnlyLicensedModulesAndChoosingOneSelectsIt()
        {
            Run(frm =>
            {
                ProjectTests.New(frm, "Mods");
                // Flattens the drop-downs of the main menu's top-level items and picks the one
                // bound, through a BarItemLink in its Tag, to bbiModule__Select; items with other
                // tags give null and are skipped.
                ToolStripMenuItem sub = UI.Find<MenuStrip>(frm, m => true).Items.Cast<ToolStripMenuItem>().SelectMany(p => p.DropDownItems.OfType<ToolStripMenuItem>())
                    .First(v => (v.Tag as BarItemLink)?.Item.Name == "bbiModule__Select");
                // Closing and reopening the submenu before reading makes its items follow the
                // current license; only the texts of enabled items are returned.
                Func<string[]> open = () =>
                {
                    sub.HideDropDown();
                    sub.ShowDropDown();
                    return sub.DropDownItems.Cast<ToolStripItem>().Where(i => i.Enabled).Select(i => i.Text).ToArray();
                };
                ((ToolStripMenuItem)sub.OwnerItem).ShowDropDown();
                Assert.Empty(open());
                // Swaps the static license controller for a full license holding just these two
                // modules.
                LicenseController.LicCtrl = new LicenseController(Product.Base, LicenseMode.Full, new[] { lncModules.exnModuleMsrmnts2d, lncModules.exnModuleRebars }, new string[0]);
                Assert.Equal(new[] { "2d measurements", "Rebars" }, open());
                // Index 1 of the raw item list; the caption assertion shows it is Rebars.
                sub.DropDownItems[1].PerformClick();
                Assert.Equal("Rebars", UI.Item(frm, "BarCurrentModule").Caption);
                Assert.Equal(lncModules.exnModuleRebars, MainOps.MainFrmOperations.Proj.ProjUI.ActiveModule.ModuleSpec);
            });
        }

        [Fact]
        public void ShowFormulasGivesTheLibraryParams()
        {
            Run(frm =>
            {
                Services.Lib.LibDatastore.ExecuteNonQuery("Insert Into LibParams (ParamId, Name, Value) Values (7, 'g', 9.81)");
                // The row inserted directly into LibParams is the first row of the table
                // ShowFormulas returns.
                Assert.Equal("g", ((DataTable)GlobalCtrl.Ctrl.Exec(AppMdtrActions.ShowFormulas, null)).Rows[0]["Name"]);
            });
        }
    }
}
