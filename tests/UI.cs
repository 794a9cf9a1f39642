using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraBars;
using evveLin;
using ILVSLib.ilAppSettings;

namespace evveLin.Tests
{
    /// <summary>Runs the program as a user would: its own settings folder, its windows, its dialogs answered.</summary>
    public static class UI
    {
        /// <summary>Runs body on a UI thread of its own with a fresh settings folder; closes what it left open.</summary>
        public static void Run(Action body)
        {
            Exception error = null;
            Thread t = new Thread(() =>
            {
                try
                {
                    NewSettingsFolder();
                    body();
                }
                catch (Exception e) { error = e; }
                finally
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                        try { f.Close(); f.Dispose(); } catch (Exception) { }
                }
            });
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
            if (!t.Join(TimeSpan.FromMinutes(3)))
            {
                t.Abort();
                throw new TimeoutException("UI thread did not finish");
            }
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        }

        public static string NewSettingsFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "evveLin-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", dir);
            AppSettings.Reload();
            return Path.Combine(dir, "evveLin");
        }

        /// <summary>Starts the program as Program.Main does and shows its window.</summary>
        public static EvveLinRBFrm StartProgram(string param = "")
        {
            EvveLinRBFrm frm = Program.Start(param);
            frm.Show();
            Pump();
            return frm;
        }

        /// <summary>Lets the window handle its messages for a while.</summary>
        public static void Pump(int ms = 300)
        {
            Stopwatch sw = Stopwatch.StartNew();
            do { Application.DoEvents(); Thread.Sleep(10); } while (sw.ElapsedMilliseconds < ms);
        }

        /// <summary>When a form of type T shows, act runs on it (from a timer, so while a modal dialog waits).</summary>
        public static void Answer<T>(Action<T> act) where T : Form
        {
            Answer(f => f is T, f => act((T)f));
        }

        public static void Answer(Func<Form, bool> which, Action<Form> act)
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.Visible && x.IsHandleCreated && which(x));
                if (f == null) return;
                timer.Stop();
                timer.Dispose();
                act(f);
            };
            timer.Start();
        }

        /// <summary>Answers the next message box with the button whose text is buttonText; its message goes to seen.</summary>
        public static void AnswerMessageBox(string buttonText = "OK", Action<string> seen = null)
        {
            Answer(f => f.GetType().Name == "MessageBoxForm", f =>
            {
                if (seen != null) seen(MessageText(f));
                Find<Button>(f, b => b.Text.Replace("&", "") == buttonText).PerformClick();
            });
        }

        /// <summary>Opens the sub item's menu, clicks the entry click; the entries ("-": divider).</summary>
        public static string Menu(EvveLinRBFrm frm, string name, string click = null)
        {
            ToolStripMenuItem sub = Find<MenuStrip>(frm, m => true).Items.Cast<ToolStripMenuItem>().SelectMany(p => p.DropDownItems.OfType<ToolStripMenuItem>())
                .First(v => (v.Tag as BarItemLink)?.Item.Name == name);
            ((ToolStripMenuItem)sub.OwnerItem).ShowDropDown();
            sub.ShowDropDown();
            ToolStripItem[] items = sub.DropDownItems.Cast<ToolStripItem>().ToArray();
            if (click != null) items.First(i => i.Text == click).PerformClick();
            Pump(100);
            return string.Join("|", items.Select(i => i is ToolStripSeparator ? "-" : i.Text));
        }

        /// <summary>Answers the next file dialog with path, or cancels it (null).</summary>
        public static void AnswerFile(string path)
        {
            Answer(f => f.GetType().Name == "DialogForm", f =>
            {
                if (path != null)
                    Find<ComboBox>(f, c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                ((Button)(path == null ? f.CancelButton : f.AcceptButton)).PerformClick();
            });
        }

        /// <summary>The text of a message box.</summary>
        public static string MessageText(Form messageBox)
        {
            System.Reflection.FieldInfo fi = messageBox.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            return fi == null ? messageBox.Text : (string)fi.GetValue(messageBox);
        }

        public static T Find<T>(Control parent, Func<T, bool> which) where T : Control
        {
            foreach (Control c in parent.Controls)
            {
                if (c is T && which((T)c)) return (T)c;
                T inner = Find(c, which);
                if (inner != null) return inner;
            }
            return null;
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            T c = Find<T>(parent, x => x.Name == name);
            if (c == null) throw new ArgumentException("no control " + name);
            return c;
        }

        public static BarItem Item(EvveLinRBFrm frm, string name)
        {
            return frm.BarItems.First(i => i.Name == name);
        }

        /// <summary>Clicks a ribbon item as the user does.</summary>
        public static void Click(EvveLinRBFrm frm, string itemName)
        {
            Item(frm, itemName).PerformClick();
            Pump(100);
        }
    }
}
