using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ILStandardLIB;
using ILVSLib.ilAppSettings;

namespace ILVSLib
{
    /// <summary>An error whose text is shown to the user; the handler that raised it stops there.</summary>
    public class MessageException : Exception
    {
        public MessageException(string message) : base(message) { }
    }

    public enum extCall { extServSelectDataStore, extServUserGroups }

    public class ExtensionOpResult
    {
        public bool Res { get; set; }
        public object Value { get; set; }
    }

    /// <summary>Flags of the interface parameter string (the program's first argument).</summary>
    public class AppFlags
    {
        readonly string m_Param;
        /// <summary>
        /// Null is treated as empty, which makes the program stand-alone.
        /// </summary>
        public AppFlags(string param) { m_Param = param ?? ""; }

        bool Flag(string key, bool defaultValue = false)
        {
            string v = ilStandardLIB.ReadToken(key, m_Param, ";");
            // A missing key gives the default; any value other than "1" is false. For example,
            // "EnableExit=1;DevMode=0" gives EnableExit true, DevMode false and ShowAboutForm
            // true.
            return v == "" ? defaultValue : v == "1";
        }

        public bool IsStandAlone { get { return m_Param == ""; } }
        public bool EnableExit { get { return Flag("EnableExit"); } }
        public bool EnableWPs { get { return Flag("EnableWPs"); } }
        public bool DisableNewProject { get { return Flag("DisableNewProject"); } }
        public bool DisableDeleteProject { get { return Flag("DisableDeleteProject"); } }
        public bool DisableUsersEdit { get { return Flag("DisableUsersEdit"); } }
        public bool DisableImportProject { get { return Flag("DisableImportProject"); } }
        public bool DisableExportProject { get { return Flag("DisableExportProject"); } }
        public bool ShowAboutForm { get { return Flag("ShowAboutForm", true); } }
        public bool ShowServerName { get { return Flag("ShowServerName", true); } }
        public bool DevMode { get { return Flag("DevMode"); } }
        /// <summary>
        /// Missing or non-numeric gives 0.
        /// </summary>
        public int AppTitleId { get { return ilLIB.s2i(ilStandardLIB.ReadToken("AppTitleId", m_Param, ";"), 0); } }
        /// <summary>Set by sign-in.</summary>
        public string UserGID { get; set; } = "";
        public bool UserIsAdmin { get; set; }
    }

    public static class ilLIB
    {
        public const string pswrdEncryptionKey = "evveLin.pswrd";

        static AppFlags m_AppFlags;
        public static AppFlags AppFlags
        {
            // Parsed once on first use. UserGID and UserIsAdmin live on this instance, so
            // ResetAppFlags discards them too.
            get { return m_AppFlags ?? (m_AppFlags = new AppFlags(exnAppInterfaces.AppInterfaceBase.Intfc.Param)); }
        }

        /// <summary>Reads the flags again from the interface string.</summary>
        public static void ResetAppFlags() { m_AppFlags = null; }

        public static Form MainForm { get; set; }

        public static bool DevMode { get { return AppFlags.DevMode; } }

        public static string LanguageTwoLetters { get { return AppSettings.Lang; } }

        public static string LogFileName { get { return Path.Combine(AppSettings.Folder, "evveLin.log"); } }

        public static string ReadToken(string key, string source, string separator) { return ilStandardLIB.ReadToken(key, source, separator); }
        public static string WriteToken(string key, string source, string value, string separator) { return ilStandardLIB.WriteToken(key, source, value, separator); }

        public static int s2i(string s, int defaultValue)
        {
            int v;
            // Null, empty or out-of-range text gives the default; parsing uses the current
            // culture.
            return int.TryParse(s, out v) ? v : defaultValue;
        }
        public static int ToInt(string s, int defaultValue) { return s2i(s, defaultValue); }

        public static bool IsASCIILetter(char c) { return (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z'); }

        public static string EncryptPassword(string password) { return ilStandardLIB.Encrypt(password, pswrdEncryptionKey); }

        public static void MsgBox(string text)
        {
            MessageBox.Show(MainForm, text, ilStandardLIB.RsrcMngr.GetStrRsrc("APP"));
        }
        public static void MsgBoxRsrc(string key, bool isError = false)
        {
            MessageBox.Show(MainForm, ilStandardLIB.RsrcMngr.GetStrRsrc(key), ilStandardLIB.RsrcMngr.GetStrRsrc("APP"),
                MessageBoxButtons.OK, isError ? MessageBoxIcon.Error : MessageBoxIcon.Information);
        }

        public static void MessageException(string text) { throw new MessageException(text); }
        public static void MessageExceptionRsrc(string key) { throw new MessageException(ilStandardLIB.RsrcMngr.GetStrRsrc(key)); }
        /// <summary>"Should not happen": an internal error.</summary>
        public static void ThrowExceptionSNH(string text) { throw new InvalidOperationException(text); }

        /// <summary>Writes the error to the log and, when show is set, shows its text.</summary>
        public static void HandleExceptions(Exception ex, bool show, bool log)
        {
            while (ex is System.Reflection.TargetInvocationException && ex.InnerException != null) ex = ex.InnerException;
            // The loop above unwraps reflection wrappers so the real error is logged and shown.
            // MessageException carries text meant for the user, so it is never logged.
            if (log && !(ex is MessageException))
                File.AppendAllText(LogFileName, string.Format("{0:u} {1}{2}", DateTime.UtcNow, ex, Environment.NewLine));
            // The text is shown whether or not it was logged.
            if (show) MsgBox(ex.Message);
        }

        /// <summary>Copies the log to a file the user chooses; false when cancelled.</summary>
        public static bool ExportLog()
        {
            string fileName = GetFileToSave("Log (*.log)|*.log");
            // An empty name means the dialog was cancelled.
            if (fileName == "") return false;
            // With no log yet, an empty file is written, so the chosen path always exists on
            // success.
            if (File.Exists(LogFileName)) File.Copy(LogFileName, fileName, true);
            else File.WriteAllText(fileName, "");
            return true;
        }

        /// <summary>No extension ships with this program: every call is answered "not handled".</summary>
        public static ExtensionOpResult ExtensionServicesCall(extCall call, object prms)
        {
            return new ExtensionOpResult { Res = true, Value = null };
        }
        public static bool ExtensionServicesExtEnabled(string extId, string extGID) { return false; }

        public static string GetFileToOpen(string filter)
        {
            // Returns "" when the user cancels.
            using (OpenFileDialog dlg = new OpenFileDialog { Filter = filter })
                return dlg.ShowDialog(MainForm) == DialogResult.OK ? dlg.FileName : "";
        }
        public static string GetFileToSave(string filter)
        {
            using (SaveFileDialog dlg = new SaveFileDialog { Filter = filter })
                return dlg.ShowDialog(MainForm) == DialogResult.OK ? dlg.FileName : "";
        }

        /// <summary>Hands the file to the desktop's viewer (under Mono the program MONO_HELP_VIEWER names).</summary>
        public static void OpenFile(string fileName) { Help.ShowHelp(MainForm, fileName); }

        public static void ClearMem()
        {
            GC.Collect();
            // Waiting for finalizers lets a later collection reclaim what they release.
            GC.WaitForPendingFinalizers();
        }

        /// <summary>Saves the window's bounds and state in the settings.</summary>
        public static void SaveControlLayout(Form form, string name, object options)
        {
            // When the window is maximized or minimized, RestoreBounds is its normal-size
            // rectangle, so restoring brings it back to that size. A maximized window at 100,50
            // sized 1024x768 saves "100,50,1024,768,2".
            Rectangle b = form.WindowState == FormWindowState.Normal ? form.Bounds : form.RestoreBounds;
            AppSettings.Set("Layout_" + name, string.Format("{0},{1},{2},{3},{4}", b.X, b.Y, b.Width, b.Height, (int)form.WindowState));
            // Only this key is written; other settings keep what the file holds.
            AppSettings.Save("Layout_" + name);
        }

        /// <summary>Puts back the saved bounds and state; false when none were saved.</summary>
        public static bool RestoreControlLayout(Form form, string name)
        {
            string[] v = AppSettings.Get("Layout_" + name).Split(',');
            // Anything other than exactly five fields counts as nothing saved.
            if (v.Length != 5) return false;
            // Manual placement keeps the default start position from overriding Bounds.
            form.StartPosition = FormStartPosition.Manual;
            // Non-numeric fields fall back to 0, 0, 800 and 600.
            form.Bounds = new Rectangle(s2i(v[0], 0), s2i(v[1], 0), s2i(v[2], 800), s2i(v[3], 600));
            // Only Maximized is restored; a saved Minimized state reopens as Normal.
            form.WindowState = (FormWindowState)s2i(v[4], 0) == FormWindowState.Maximized ? FormWindowState.Maximized : FormWindowState.Normal;
            if (form is ilForm) (form as ilForm).LayoutRestored = true;
            return true;
        }
    }
}
