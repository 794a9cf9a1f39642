// Stand-in for DevExpress WinForms (commercial, not served), written for evveLin:
// DevExpress.XtraGrid - a grid that edits its DataSource (for example a DataTable).
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace DevExpress.XtraGrid
{
    /// <summary>A DataGridView (Mono's DataGridView fails to bind with automatic column sizing, so none is set).</summary>
    public class GridControl : DataGridView
    {
        bool m_Leaving;

        /// <summary>Mono's grid tries the value in edit when the focus leaves it (a button pressed); a refusal then is said by
        /// the next try (the button's Save, Enter), not while the button holds the mouse.</summary>
        protected override void OnLeave(EventArgs e)
        {
            m_Leaving = true;
            base.OnLeave(e);
            m_Leaving = false;
        }

        /// <summary>A value the cell cannot take is refused with the reason; the cell stays in edit (EndEdit returns false).</summary>
        protected override void OnDataError(bool displayErrorDialogIfNoHandler, DataGridViewDataErrorEventArgs e)
        {
            base.OnDataError(false, e);
            if (!m_Leaving) MessageBox.Show(FindForm(), e.Exception.Message);
        }

        /// <summary>The text columns the grid makes store an emptied cell as no value (DBNull), as the grid stood in for does.</summary>
        protected override void OnColumnAdded(DataGridViewColumnEventArgs e)
        {
            if (e.Column is DataGridViewTextBoxColumn && e.Column.CellTemplate.GetType() == typeof(DataGridViewTextBoxCell)) e.Column.CellTemplate = new EmptyIsNullCell();
            base.OnColumnAdded(e);
        }

        /// <summary>Mono's grid parses an emptied cell as "" (its CommitEdit raises no CellParsing and ignores the style's NullValue).</summary>
        class EmptyIsNullCell : DataGridViewTextBoxCell
        {
            public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle, TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter)
            {
                return "".Equals(formattedValue) ? DBNull.Value : base.ParseFormattedValue(formattedValue, cellStyle, formattedValueTypeConverter, valueTypeConverter);
            }
        }
    }
}
