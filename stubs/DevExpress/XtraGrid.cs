// Stand-in for DevExpress WinForms (commercial, not served), written for evveLin:
// DevExpress.XtraGrid - a grid that edits its DataSource (for example a DataTable).
using System.Windows.Forms;

namespace DevExpress.XtraGrid
{
    /// <summary>A DataGridView (Mono's DataGridView fails to bind with automatic column sizing, so none is set).</summary>
    public class GridControl : DataGridView
    {
        /// <summary>A value the cell cannot take is refused with the reason; the cell stays in edit (EndEdit returns false).</summary>
        protected override void OnDataError(bool displayErrorDialogIfNoHandler, DataGridViewDataErrorEventArgs e)
        {
            base.OnDataError(false, e);
            MessageBox.Show(FindForm(), e.Exception.Message);
        }
    }
}
