/*
 * Tests of the library menus: each drives library dialogs from the ribbon, then reads the tables
 * straight from the library datastore with Dump and compares rows as text. Type fills a LibDlg
 * grid row by row and saves; Tick sets which tables the select-items dialog checks; Open invokes a
 * sub item's private GetItemData handler to build its links; Spec fills the spec dialog. Dump
 * joins fields with commas, rows with semicolons and tables with |, so an empty table leaves an
 * empty segment and DBNull fields come out empty.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraBars;
using exnLibrary;
using exnMsrmntsBase;
using ILVSLib.ilAppSettings;
using Xunit;
using ExnAppServices = exnLib.exnServices.ExnAppServices;

namespace evveLin.Tests
{
    public class LibraryTests
    {
        /// <summary>Adds rows in the item's table: column 1 = value, an empty key "k" + value.</summary>
        static void Type(EvveLinRBFrm frm, string item, params string[] values)
        {
            UI.Answer<LibDlg>(f =>
            {
                DataGridView grid = UI.Find<DataGridView>(f, "grid");
                foreach (string v in values)
                {
                    UI.Find<Button>(f, "sbAdd").PerformClick();
                    TypeCell(grid, 1, v);
                    // A key is typed only while the new row's key cell is still DBNull, so tables
                    // that fill their key on adding keep it (dumped as 1 and 2), while
                    // LibUnitAliases gets k2 and k3.
                    if (grid.CurrentRow.Cells[0].Value is DBNull) TypeCell(grid, 0, "k" + v);
                }
                UI.Find<Button>(f, "sbSave").PerformClick();
                f.Close();
            });
            UI.Click(frm, item);
        }

        internal static void TypeCell(DataGridView grid, int column, string text)
        {
            // Always edits the last row, the one sbAdd has just added.
            grid.CurrentCell = grid.Rows[grid.Rows.Count - 1].Cells[column];
            grid.BeginEdit(true);
            grid.EditingControl.Text = text;
            // EndEdit commits the text through the cell's parsing, so a value the column can't
            // take is refused here as it would be when typed.
            grid.EndEdit();
        }

        static string Dump(params string[] tables)
        {
            // Select * keeps the table's column order; string.Join writes DBNull as empty text,
            // giving trailing commas such as 1,2,, for two empty columns.
            return string.Join("|", tables.Select(t => string.Join(";", ExnAppServices.Lib.LibDatastore.CreateAndLoadDatatable(t, "Select * From " + t)
                .Rows.Cast<DataRow>().Select(r => string.Join(",", r.ItemArray)))));
        }

        static void Tick(params string[] tables)
        {
            UI.Answer<SelLibItemsFrm>(f =>
            {
                CheckedListBox clb = UI.Find<CheckedListBox>(f, "clbItems");
                // Every item is set checked or unchecked, so only the named tables end up checked,
                // whatever the dialog showed before.
                for (int i = 0; i < clb.Items.Count; i++)
                    clb.SetItemChecked(i, tables.Contains(((LibItem)clb.Items[i]).Name));
                UI.Find<Button>(f, "sbOK").PerformClick();
            });
        }

        [Fact]
        public void EachLibraryTableItemEditsItsTableWithNextKeys()
        {
            UI.Run(() =>
            {
                EvveLinRBFrm frm = UI.StartProgram();
                foreach (string s in new[] { "bbiLIBMeasurementsParams LibParams 1,2,,;2,3,,", "bbiLIBMeasurements LibCustomMeasurements 1,2,,;2,3,,",
                    "bbiUnitAliases LibUnitAliases k2,2;k3,3", "bbiLibShapes LibShapes 1,2,;2,3,", "bbiRebarSizes LibRebarSizes 1,2,;2,3,", "bbiRebarData LibRebarData 1,2,;2,3," })
                {
                    // Each entry holds item, table and expected dump, split on spaces; typing 2
                    // then 3 gives keys 1 and 2 in turn.
                    string[] a = s.Split(' ');
                    Type(frm, a[0], "2", "3");
                    Assert.Equal(a[2], Dump(a[1]));
                }
                int shown = 0;
                // shown becomes 2 only through the inner callback, reached inside the outer one,
                // so the test expects two message boxes one after the other.
                UI.AnswerMessageBox("OK", t => UI.AnswerMessageBox("OK", u => shown = 2));
                Type(frm, "bbiRebarSizes", "abc");
                // The abc attempt must add no row: LibRebarSizes keeps exactly the two rows typed
                // above.
                Assert.Equal("2:1,2,;2,3,", shown + ":" + Dump("LibRebarSizes"));
            });
        }

        /// <summary>Opens the sub item as its menu does (GetItemData); its captions.</summary>
        static string Open(EvveLinRBFrm frm, string name)
        {
            BarSubItem bi = (BarSubItem)UI.Item(frm, name);
            ((EventHandler)typeof(BarSubItem).GetField("GetItemData", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(bi))(bi, EventArgs.Empty);
            return string.Join("|", bi.ItemLinks.Select(l => l.Caption));
        }

        /// <summary>Answers the spec dialog: OK with the shown description + more and spec.</summary>
        static void Spec(string more, string spec)
        {
            UI.Answer<LibDlg>(f =>
            {
                // += keeps the description already shown, so editing D1 with E gives D1E.
                UI.Find<TextBox>(f, "teDescription").Text += more;
                UI.Find<TextBox>(f, "teSpec").Text = spec;
                UI.Find<Button>(f, "sbOK").PerformClick();
            });
        }

        [Fact]
        public void SpecSubMenusListLibrarySpecsUnderAddItemWhichAddsAndSpecItemsEdit()
        {
            UI.Run(() =>
            {
                EvveLinRBFrm frm = UI.StartProgram();
                Assert.Equal("Add 2d table spec", Open(frm, "bbiMsrmnt2dTablesSpec"));
                Spec("D1", "S1");
                UI.Click(frm, "bbiAddMsrmnt2dTableSpec");
                Spec("D2", "S2");
                UI.Click(frm, "bbiAddMsrmnt2dTableSpec");
                Assert.Equal("Add 2d table spec|D1|D2", Open(frm, "bbiMsrmnt2dTablesSpec"));
                Spec("E", "T1");
                ((BarSubItem)UI.Item(frm, "bbiMsrmnt2dTablesSpec")).ItemLinks[1].Item.PerformClick();
                Assert.Equal("Add 2d table spec|D1E|D2", Open(frm, "bbiMsrmnt2dTablesSpec"));
                Spec("R1", "");
                UI.Click(frm, "bbiAddRebarTableSpec");
                Assert.Equal("Add rebar table spec|R1", Open(frm, "bbiRebarTablesSpec"));
                // Keys count from 1 in each spec table on its own; R1's empty spec dumps as
                // nothing after the last comma.
                Assert.Equal("1,D1E,T1;2,D2,S2|1,R1,", Dump("LibMsrmnt2dTablesSpecs", "LibRebarTablesSpecs"));
            });
        }

        [Fact]
        public void RowsOfTwoTablesSurviveExportClearAndImportExactly()
        {
            UI.Run(() =>
            {
                EvveLinRBFrm frm = UI.StartProgram();
                Type(frm, "bbiLIBMeasurementsParams", "p1", "p2");
                Type(frm, "bbiRebarSizes", "1.5", "2.25");
                // LibShapes gets a row but is never ticked, so it must come through clear and
                // import unchanged.
                Type(frm, "bbiLibShapes", "s");
                string before = Dump("LibParams", "LibRebarSizes"), file = Path.Combine(AppSettings.Folder, "lib.xml"), seen = null;
                Tick("LibParams", "LibRebarSizes");
                UI.AnswerFile(file);
                UI.AnswerMessageBox("OK", t => seen = t);
                UI.Click(frm, "bbiLibraryExport");
                Assert.Equal("The export has finished.", seen);
                DataSet data = new DataSet();
                data.ReadXml(file);
                // The file holds exactly the two ticked tables, in tick order.
                Assert.Equal("LibParams LibRebarSizes", string.Join(" ", data.Tables.Cast<DataTable>().Select(t => t.TableName)));

                Tick("LibParams", "LibRebarSizes");
                UI.AnswerMessageBox("No");
                UI.Click(frm, "bbiLibraryClear");
                // Answering No leaves both tables as they were.
                Assert.Equal(before, Dump("LibParams", "LibRebarSizes"));
                Tick("LibParams", "LibRebarSizes");
                UI.AnswerMessageBox("Yes", t => UI.AnswerMessageBox("OK"));
                UI.Click(frm, "bbiLibraryClear");
                // Yes empties only the ticked tables; the shape row stays.
                Assert.Equal("||1,s,", Dump("LibParams", "LibRebarSizes", "LibShapes"));

                // A cancelled file choice comes first; the later import still has to restore the
                // rows exactly, keys included.
                UI.AnswerFile(null);
                UI.Click(frm, "bbiLibraryImport");
                Tick("LibParams", "LibRebarSizes");
                UI.AnswerFile(file);
                UI.AnswerMessageBox("OK", t => seen = t);
                UI.Click(frm, "bbiLibraryImport");
                Assert.Equal("The import has finished.", seen);
                Assert.Equal(before + "|1,s,", Dump("LibParams", "LibRebarSizes", "LibShapes"));

                data.Tables[0].Clear();
                data.Tables[1].Clear();
                // Both tables are emptied and written back with their schema.
                data.WriteXml(file, XmlWriteMode.WriteSchema);
                Tick("LibRebarSizes");
                UI.AnswerFile(file);
                UI.AnswerMessageBox();
                UI.Click(frm, "bbiLibraryImport");
                // Importing only LibRebarSizes from the emptied file clears that table and leaves
                // LibParams as before, so import replaces the ticked tables' rows rather than
                // adding to them.
                Assert.Equal(before.Split('|')[0] + "|", Dump("LibParams", "LibRebarSizes"));
            });
        }

        [Fact]
        public void DrawingParametersWithoutProjectAreSavedToApplicationStoreAndReadBack()
        {
            UI.Run(() =>
            {
                EvveLinRBFrm frm = UI.StartProgram();
                string shown = null;
                // The first round adds Scale=50 and presses OK; the second must show that saved
                // row (1:Scale=50), adds 60 and cancels, so only 50 is stored.
                foreach (string v in new[] { "50", "60" })
                {
                    UI.Answer<MeasurementDrngParamsFrm>(f =>
                    {
                        DataGridView grid = UI.Find<DataGridView>(f, "grid");
                        shown = grid.Rows.Count + ":" + string.Join(",", grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value + "=" + r.Cells[1].Value));
                        UI.Find<Button>(f, "sbAdd").PerformClick();
                        TypeCell(grid, 0, "Scale");
                        TypeCell(grid, 1, v);
                        UI.Find<Button>(f, v == "50" ? "sbOK" : "sbCancel").PerformClick();
                    });
                    UI.Click(frm, "bbiMeasurementDrngParams");
                }
                Assert.Equal("1:Scale=50", shown);
                // With no project open the row is stored with an empty ProjGID, which shows as the
                // leading empty field.
                Assert.Equal(",Scale,50", string.Join(",", ExnAppServices.InstanceServices.ProjectsHostServices.Datastore
                    .CreateAndLoadDatatable("T", "Select ProjGID, Name, Value From TemplateParams").Rows.Cast<DataRow>().SelectMany(r => r.ItemArray)));
            });
        }
    }
}
