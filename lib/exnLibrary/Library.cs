using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using exnLib;
using HostServices;
using ILStandardLIB;
using ILVSLib.Datastores;
using ExnAppServices = exnLib.exnServices.ExnAppServices;

namespace exnLibrary
{
    /// <summary>The library's tables and what their actions share.</summary>
    static class Lib
    {
        public static readonly string[] Tables = { "LibParams", "LibCustomMeasurements", "LibUnitAliases", "LibShapes", "LibRebarSizes",
            "LibRebarData", "LibMsrmnt2dTablesSpecs", "LibRebarTablesSpecs" };

        /// <summary>The largest key of the table plus one (1 for none).</summary>
        public static object NextId(DataTable t, string key)
        {
            object max = t.Compute("Max(" + key + ")", "");
            return max is DBNull ? 1 : Convert.ToInt64(max) + 1;
        }

        /// <summary>Drops the cached library tables and the table-spec sub items' links, so both are read again.</summary>
        public static void Refresh()
        {
            exnLibExt.ClearDBXRefs("");
            foreach (BarMngrItem i in new[] { BarMngrItem.TablesSpecs2d, BarMngrItem.RebarsTablesSpecs })
                (MainOps.MainFrmOperations.GetBarItem(i) as BarSubItem)?.ItemLinks.Clear();
        }
    }

    /// <summary>
    /// A dialog: the body, with OK and Cancel below when asked, and an Add button for the rows of grid when given (Mono's
    /// grid loses what is typed into its new-row line, so rows are added by the button).
    /// </summary>
    public class LibDlg : ILVSLib.ilForm
    {
        public LibDlg(string caption, Control body, bool okCancel, DataGridView grid = null)
        {
            Text = ilStandardLIB.RsrcMngr.GetStrRsrc(caption);
            Size = new Size(640, 420);
            StartPosition = FormStartPosition.CenterParent;
            body.Dock = DockStyle.Fill;
            Controls.Add(body);
            FlowLayoutPanel p = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft };
            if (okCancel)
                foreach (DialogResult r in new[] { DialogResult.Cancel, DialogResult.OK })
                    p.Controls.Add(new SimpleButton { Name = "sb" + r, Text = ilStandardLIB.RsrcMngr.GetStrRsrc(r.ToString()), DialogResult = r });
            if (grid != null)
            {
                grid.AllowUserToAddRows = false;
                SimpleButton add = new SimpleButton { Name = "sbAdd", Text = ilStandardLIB.RsrcMngr.GetStrRsrc("Add") };
                add.Click += (s, e) => ((DataTable)grid.DataSource).Rows.Add(((DataTable)grid.DataSource).NewRow());
                p.Controls.Add(add);
            }
            Controls.Add(p);
            PrepareControls();
        }
    }

    /// <summary>Edits a library table in a grid and saves it; new rows get the next integer key.</summary>
    public abstract class LibTableAction
    {
        readonly string m_Table, m_Key;

        protected LibTableAction(string table, string key) { m_Table = table; m_Key = key; }

        public void PerformAction()
        {
            TablePage page = new TablePage(ExnAppServices.Lib.LibDatastore, m_Table, "Select * From " + m_Table);
            if (m_Key != null)
                page.Table.TableNewRow += (s, e) => e.Row[m_Key] = Lib.NextId(page.Table, m_Key);
            using (LibDlg dlg = new LibDlg(m_Table, page, false))
                dlg.ShowDialog();
            Lib.Refresh();
        }
    }
    public class LibParamsAction : LibTableAction { public LibParamsAction() : base("LibParams", "ParamId") { } }
    public class LibCustomMeasurementsAction : LibTableAction { public LibCustomMeasurementsAction() : base("LibCustomMeasurements", "MsrmntId") { } }
    public class LibUnitAliasesAction : LibTableAction { public LibUnitAliasesAction() : base("LibUnitAliases", null) { } }
    public class LibShapesAction : LibTableAction { public LibShapesAction() : base("LibShapes", "ShapeId") { } }
    public class LibRebarSizesAction : LibTableAction { public LibRebarSizesAction() : base("LibRebarSizes", "SizeId") { } }
    public class LibRebarDataAction : LibTableAction { public LibRebarDataAction() : base("LibRebarData", "RebarId") { } }

    /// <summary>Edits the table spec with a DSId (its text), or adds one with the next DSId when that is null.</summary>
    public abstract class LibTableSpecAction
    {
        readonly string m_Table;

        protected LibTableSpecAction(string table) { m_Table = table; }

        public void PerformAction(object dsId)
        {
            Datastore ds = ExnAppServices.Lib.LibDatastore;
            DataTable t = ds.CreateAndLoadDatatable(m_Table, "Select * From " + m_Table);
            DataRow r = dsId == null ? t.NewRow() : t.Rows.Cast<DataRow>().First(x => x["DSId"].ToString() == dsId.ToString());
            TextEdit teDescription = new TextEdit { Name = "teDescription", Text = r["DSDescription"].ToString(), Dock = DockStyle.Top };
            TextEdit teSpec = new TextEdit { Name = "teSpec", Text = r["Spec"].ToString(), Multiline = true, Dock = DockStyle.Fill };
            Panel p = new Panel();
            p.Controls.AddRange(new Control[] { teSpec, Label("Spec"), teDescription, Label("DSDescription") });
            using (LibDlg dlg = new LibDlg(m_Table, p, true))
                if (dlg.ShowDialog() != DialogResult.OK)
                    return;
            r["DSDescription"] = teDescription.Text;
            r["Spec"] = teSpec.Text;
            if (dsId == null)
            {
                r["DSId"] = Lib.NextId(t, "DSId");
                t.Rows.Add(r);
            }
            ds.SaveDatatable(t, m_Table);
            Lib.Refresh();
        }

        static Control Label(string key)
        {
            return new LabelControl { Text = ilStandardLIB.RsrcMngr.GetStrRsrc(key), Dock = DockStyle.Top };
        }
    }
    public class LibMsrmnts2dTableSpecAction : LibTableSpecAction { public LibMsrmnts2dTableSpecAction() : base("LibMsrmnt2dTablesSpecs") { } }
    public class LibRebarsTableSpecAction : LibTableSpecAction { public LibRebarsTableSpecAction() : base("LibRebarTablesSpecs") { } }

    /// <summary>A library table (Name) and whether it is chosen.</summary>
    public class LibItem
    {
        public string Name { get; set; }
        public bool Selected { get; set; }
        public override string ToString() { return ilStandardLIB.RsrcMngr.GetStrRsrc(Name); }
    }

    public class LibItems
    {
        /// <summary>One item per library table: those in items when given (such as a file to import), else all.</summary>
        public LibItems(DataSet items, bool selected)
        {
            Items = Lib.Tables.Where(t => items == null || items.Tables.Contains(t)).Select(t => new LibItem { Name = t, Selected = selected }).ToList();
        }
        public List<LibItem> Items { get; private set; }
    }

    /// <summary>Ticks the items to select; OK sets their Selected.</summary>
    public class SelLibItemsFrm : LibDlg
    {
        public SelLibItemsFrm(List<LibItem> items) : this(items, new CheckedListBox { Name = "clbItems", CheckOnClick = true }) { }

        SelLibItemsFrm(List<LibItem> items, CheckedListBox clb) : base("SelLibItems", clb, true)
        {
            foreach (LibItem li in items)
                clb.Items.Add(li, li.Selected);
            FormClosing += (s, e) =>
            {
                if (DialogResult == DialogResult.OK)
                    for (int i = 0; i < items.Count; i++)
                        items[i].Selected = clb.GetItemChecked(i);
            };
        }
    }

    public class LibDataClear
    {
        /// <summary>Empties the selected tables.</summary>
        public void Clear(Datastore ds, List<LibItem> items)
        {
            foreach (LibItem li in items.Where(i => i.Selected))
                ds.ExecuteNonQuery("Delete From " + li.Name);
            Lib.Refresh();
        }
    }

    public class LibDataExport
    {
        /// <summary>The rows of the selected tables.</summary>
        public DataSet Export(DatastoreSpec ds, List<LibItem> items)
        {
            Datastore d = ds.CreateDatastore();
            DataSet data = new DataSet("Library");
            foreach (LibItem li in items.Where(i => i.Selected))
                data.Tables.Add(d.CreateAndLoadDatatable(li.Name, "Select * From " + li.Name));
            return data;
        }
    }

    public class LibDataImport
    {
        /// <summary>Replaces the rows of the selected tables with those of data.</summary>
        public void Import(DatastoreSpec ds, List<LibItem> items, DataSet data)
        {
            Datastore d = ds.CreateDatastore();
            new LibDataClear().Clear(d, items);
            foreach (LibItem li in items.Where(i => i.Selected))
            {
                DataTable t = data.Tables[li.Name].Copy();
                t.AcceptChanges();
                foreach (DataRow r in t.Rows)
                    r.SetAdded();
                d.SaveDatatable(t, li.Name);
            }
        }
    }
}
