using System;
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using ILVSLib.Datastores;

namespace exnLib
{
    /// <summary>
    /// A page that edits the rows of a store's table in a grid and saves them back. New rows get a new Guid
    /// in a "...GID" key column and the fixed values (such as ProjGID) given.
    /// </summary>
    public class TablePage : UserControl, IMainCtrl
    {
        readonly Datastore m_Datastore;
        readonly string m_Table, m_Sql;
        readonly object[] m_Args;
        readonly GridControl m_Grid = new GridControl { Dock = DockStyle.Fill, Name = "grid" };
        readonly SimpleButton m_Save = new SimpleButton { Dock = DockStyle.Bottom, Name = "sbSave" };
        readonly SimpleButton m_Add = new SimpleButton { Dock = DockStyle.Bottom, Name = "sbAdd" };

        /// <summary>Edits the rows of table that sql (values @p0, @p1...) selects.</summary>
        public TablePage(Datastore ds, string table, string sql, params object[] args)
        {
            m_Datastore = ds;
            m_Table = table;
            m_Sql = sql;
            m_Args = args;
            Name = table;
            Dock = DockStyle.Fill;
            m_Save.Text = ILStandardLIB.ilStandardLIB.RsrcMngr.GetStrRsrc("Save");
            m_Save.Click += (s, e) => Save();
            // Mono's grid loses what is typed into its new-row line, so rows are added by a button.
            m_Grid.AllowUserToAddRows = false;
            m_Add.Text = ILStandardLIB.ilStandardLIB.RsrcMngr.GetStrRsrc("Add");
            m_Add.Click += (s, e) => Table.Rows.Add(Table.NewRow());
            Controls.Add(m_Grid);
            Controls.Add(m_Add);
            Controls.Add(m_Save);
            Reload();
        }

        /// <summary>The values new rows get, by column.</summary>
        public System.Collections.Generic.Dictionary<string, object> Defaults { get; } = new System.Collections.Generic.Dictionary<string, object>();

        public DataTable Table { get; private set; }

        /// <summary>Asked before a save, once the edit ends: false saves nothing.</summary>
        public Func<bool> CanSave { get; set; } = () => true;

        public GridControl Grid { get { return m_Grid; } }

        /// <summary>Reads the rows again from the store; an edit in the grid, even one it refused, is dropped.</summary>
        public void Reload()
        {
            m_Grid.CancelEdit();
            Table = m_Datastore.CreateAndLoadDatatable(m_Table, m_Sql, m_Args);
            Table.TableNewRow += (s, e) =>
            {
                foreach (DataColumn c in Table.Columns)
                    if (c.ColumnName.EndsWith("GID") && Table.Columns.IndexOf(c) == 0) e.Row[c] = Guid.NewGuid().ToString();
                foreach (var d in Defaults) e.Row[d.Key] = d.Value;
            };
            m_Grid.DataSource = Table;
        }

        /// <summary>Writes the added, changed and deleted rows to the store; nothing while a cell holds a value it cannot take.</summary>
        public void Save()
        {
            if (!m_Grid.EndEdit()) return;
            BindingContext[Table].EndCurrentEdit();
            if (!CanSave()) return;
            m_Datastore.SaveDatatable(Table, m_Table);
            Table.AcceptChanges();
        }

        public void DoActivate() { m_Grid.Focus(); }
    }
}
