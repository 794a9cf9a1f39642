/*
 * Builds the fixed-size modal dialogs for a project's title and code and for choosing projects,
 * shown over the main form. The private constructor makes the shared shell: caption from the
 * resources, client size, and an OK/Cancel row docked at the bottom that Enter and Esc also press.
 * Each static method then adds its own controls and shows the dialog. AskInfo returns the two
 * texts or null, and SelectProjects maps list positions back to rows of the given table, so list
 * order must follow the table's row order.
 */
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ILVSLib;
using R = ILStandardLIB.ilStandardLIB;

namespace exnProjectUI
{
    /// <summary>The project dialogs: title and code (teTitle, teCode), or a list of projects to choose (lbProjects, ticks when several).</summary>
    public class ProjectFrm : ilForm
    {
        public readonly TextEdit teTitle = new TextEdit { Name = "teTitle", Dock = DockStyle.Top };
        public readonly TextEdit teCode = new TextEdit { Name = "teCode", Dock = DockStyle.Top };
        public ListBox lbProjects;

        ProjectFrm(string captionKey, int height)
        {
            Text = R.RsrcMngr.GetStrRsrc(captionKey);
            ClientSize = new System.Drawing.Size(360, height);
            Padding = new Padding(8);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            // The OK caption is literal text, while Cancel's caption comes from the resources.
            SimpleButton sbOK = new SimpleButton { Name = "sbOK", Text = "OK", DialogResult = DialogResult.OK };
            SimpleButton sbCancel = new SimpleButton { Name = "sbCancel", Text = R.RsrcMngr.GetStrRsrc("Cancel"), DialogResult = DialogResult.Cancel };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
            buttons.Controls.AddRange(new Control[] { sbCancel, sbOK });
            Controls.Add(buttons);
            AcceptButton = sbOK;
            CancelButton = sbCancel;
            PrepareControls();
        }

        /// <summary>Asks title and code; null when cancelled.</summary>
        public static string[] AskInfo(string captionKey, string title, string code)
        {
            using (ProjectFrm f = new ProjectFrm(captionKey, 130))
            {
                f.teTitle.Text = title;
                f.teCode.Text = code;
                // Controls docked Top stack in reverse order of adding, so the last one here (the
                // title label) sits highest, giving on screen: title label, title box, code label,
                // code box.
                f.Controls.AddRange(new Control[] { f.teCode, new LabelControl { Text = R.RsrcMngr.GetStrRsrc("ProjectCode"), Dock = DockStyle.Top },
                    f.teTitle, new LabelControl { Text = R.RsrcMngr.GetStrRsrc("ProjectTitle"), Dock = DockStyle.Top } });
                // The array is always title then code, the order callers read as info[0] and
                // info[1].
                return f.ShowDialog(ilLIB.MainForm) == DialogResult.OK ? new[] { f.teTitle.Text, f.teCode.Text } : null;
            }
        }

        /// <summary>The projects (rows of Projects) the user chooses; none when cancelled.</summary>
        public static DataRow[] SelectProjects(string captionKey, DataTable projects, bool several)
        {
            using (ProjectFrm f = new ProjectFrm(captionKey, 300))
            {
                // With several the list shows ticks that toggle on one click; otherwise a plain
                // list allows a single highlighted choice.
                f.lbProjects = several ? new CheckedListBox { CheckOnClick = true } : new ListBox();
                f.lbProjects.Name = "lbProjects";
                f.lbProjects.Dock = DockStyle.Fill;
                // Item i stands for projects.Rows[i], shown as "Title (Code)".
                foreach (DataRow r in projects.Rows) f.lbProjects.Items.Add(r["ProjTitle"] + " (" + r["ProjCode"] + ")");
                f.Controls.Add(f.lbProjects);
                // Bringing the list to the front makes it dock last, so it fills only the space
                // the button row leaves.
                f.lbProjects.BringToFront();
                // Cancel gives an empty array, not null, so callers test Length.
                if (f.ShowDialog(ilLIB.MainForm) != DialogResult.OK) return new DataRow[0];
                // With several, the ticked items count, not the highlighted one; OK with nothing
                // chosen also gives an empty array.
                return (several ? (f.lbProjects as CheckedListBox).CheckedIndices.Cast<int>() : f.lbProjects.SelectedIndices.Cast<int>())
                    .Select(i => projects.Rows[i]).ToArray();
            }
        }
    }
}
