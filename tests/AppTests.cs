/*
 * End-to-end tests of the main ribbon form, each running its body through UI.Run: it starts the
 * program, clicks ribbon items by name and checks the resulting dialogs, message box texts, stored
 * settings and files. Where a test needs a second start, it closes the form, calls
 * AppSettings.Reload and reads the settings again. Expected message texts go through Str, so they
 * match the running language rather than fixed English.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using ILStandardLIB;
using ILVSLib;
using ILVSLib.ilAppSettings;
using Licensing;
using Xunit;

namespace evveLin.Tests
{
    public class AppTests
    {
        /// <summary>
        /// Resolves a key through the same string resource manager the program uses, so assertions
        /// never hard-code a translated text.
        /// </summary>
        static string Str(string key) { return ilStandardLIB.RsrcMngr.GetStrRsrc(key); }

        [Fact]
        public void SelectLanguageSavesItForTheNextStart()
        {
            UI.Run(() =>
            {
                string seen = null;
                UI.Answer<SelectLangFrm>(f => { UI.Find<RadioGroup>(f, "rgLanguages").EditValue = "el"; UI.Find<SimpleButton>(f, "sbOK").PerformClick(); });
                UI.AnswerMessageBox("OK", t => seen = t);
                EvveLinRBFrm frm = UI.StartProgram();
                UI.Click(frm, "bbiSelectLanguage");
                // The language change is only announced: the language in use stays en, and el
                // shows up only after the form closes and the settings are read again.
                Assert.Equal(Str("LanguageChange"), seen);
                Assert.Equal("en", ilLIB.LanguageTwoLetters);
                frm.Close();
                AppSettings.Reload();
                Assert.Equal("el", ilLIB.LanguageTwoLetters);
            });
        }

        [Fact]
        public void SkinColoursFormsAtOnceAndAfterRestart()
        {
            UI.Run(() =>
            {
                EvveLinRBFrm frm = UI.StartProgram();
                // All captions of the appearance menu are compared in order, joined with |, and
                // Black is the one picked; the same back colour after a reload shows the choice
                // was stored.
                Assert.Equal("Gray|Dark gray|Black|Colorful|Basic", UI.Menu(frm, "bbiAppearance", "Black"));
                Assert.Equal(Color.FromArgb(38, 38, 38), frm.BackColor);
                frm.Close();
                AppSettings.Reload();
                Assert.Equal(Color.FromArgb(38, 38, 38), UI.StartProgram().BackColor);
            });
        }

        [Fact]
        public void HelpAndManualOpenTheEnglishFileWhenTheLanguageHasNone()
        {
            UI.Run(() =>
            {
                // The shell script, set below as MONO_HELP_VIEWER, appends each path it is given
                // as one line of the file seen; chmod makes it runnable.
                string seen = Path.Combine(AppSettings.Folder, "seen"), viewer = seen + ".sh";
                File.WriteAllText(viewer, "#!/bin/sh\necho \"$1\" >> " + seen);
                Process.Start("chmod", "+x " + viewer).WaitForExit();
                Environment.SetEnvironmentVariable("MONO_HELP_VIEWER", viewer);
                AppSettings.Lang = "el";
                EvveLinRBFrm frm = UI.StartProgram();
                UI.Click(frm, "bbiHelp");
                UI.Click(frm, "bbiManual");
                // Stops as soon as seen exists and holds two lines, or after 50 rounds, so slow
                // viewer starts still count; if the lines never come, the reads below fail.
                for (int i = 0; i < 50 && (!File.Exists(seen) || File.ReadAllLines(seen).Length < 2); i++) UI.Pump(100);
                // Environment variables are process-wide, so this clears the viewer for tests that
                // run later in the same process.
                Environment.SetEnvironmentVariable("MONO_HELP_VIEWER", null);
                string docs = Path.Combine(ilStandardLIB.ExecutingAssemblyFolder, "Documentation", "en");
                // Sorted because the two openings can finish in either order; with the language
                // set to el, both paths must still be the English files.
                string[] opened = File.ReadAllLines(seen).OrderBy(s => s).ToArray();
                Assert.Equal(new[] { Path.Combine(docs, "Help.html"), Path.Combine(docs, "Manual.html") }, opened);
                Assert.All(opened, f => Assert.True(File.Exists(f)));
            });
        }

        [Fact]
        public void HandlerErrorIsShownAndLoggedItsMessageOnlyShownAndExportLogCopiesTheLog()
        {
            UI.Run(() =>
            {
                EvveLinRBFrm frm = UI.StartProgram();
                string bad = Path.Combine(AppSettings.Folder, "bad.xml"), copy = Path.Combine(AppSettings.Folder, "copy.log");
                File.WriteAllText(bad, "no xml");
                List<string> seen = new List<string>();
                // Program.Main hands what a handler throws to HandleExceptions (Application.ThreadException).
                Action<Action> fail = act => { UI.AnswerMessageBox("OK", seen.Add); ilLIB.HandleExceptions(Assert.ThrowsAny<Exception>(act), true, true); };
                // Deleting here is expected to throw with the AdminCannotBeDeleted text, which
                // must be shown.
                UI.Answer<UsersFrm>(f => { fail(() => UI.Find<SimpleButton>(f, "sbDelete").PerformClick()); f.Close(); });
                UI.Click(frm, "bbiUsers");
                // No log file yet, so the deletion message was shown without being logged.
                Assert.False(File.Exists(ilLIB.LogFileName));
                UI.AnswerFile(bad);
                // A file that is not XML makes the import throw an XmlException; unlike the
                // deletion error it is logged, which the exported copy proves at the end.
                fail(() => UI.Click(frm, "bbiLibraryImport"));
                UI.AnswerFile(null);
                UI.Click(frm, "bbiExportExnLog");
                // With no file chosen, the export writes nothing.
                Assert.False(File.Exists(copy));
                UI.AnswerFile(copy);
                UI.AnswerMessageBox("OK", seen.Add);
                UI.Click(frm, "bbiExportExnLog");
                // The order of seen ties each message to its step: deletion, import, then the
                // export confirmation.
                Assert.Equal(new[] { Str("AdminCannotBeDeleted"), "Data at the root level is invalid. Line 1, position 1.", Str("LogFileExported") }, seen);
                Assert.Contains("System.Xml.XmlException", File.ReadAllText(copy));
            });
        }

        [Fact]
        public void AboutShowsUnlicensedAndActivateIsRefused()
        {
            UI.Run(() =>
            {
                EvveLinRBFrm frm = UI.StartProgram();
                // Kept to prove that Activate replaces the LicenseController instance while the
                // new one is still not licensed.
                LicenseController before = LicenseController.LicCtrl;
                string[] seen = null;
                UI.Answer<AboutFrm>(f =>
                {
                    seen = new[] { "lblTitle", "lblVersion", "lblInfo" }.Select(n => UI.Find<LabelControl>(f, n).Text).ToArray();
                    UI.Find<SimpleButton>(f, "sbActivate").PerformClick();
                });
                UI.Click(frm, "bbiAbout");
                Assert.Equal(new[] { "evveLin", "Version 6.2.500.21", Str("Unlicensed") }, seen);
                Assert.NotSame(before, LicenseController.LicCtrl);
                Assert.False(LicenseController.LicCtrl.IsLicensed);
            });
        }

        [Fact]
        public void UserGroupsIsNotHandledAndRefreshesTheButtons()
        {
            UI.Run(() =>
            {
                EvveLinRBFrm frm = UI.StartProgram();
                // Admin rights are dropped first, so Users being hidden after the click shows the
                // buttons were refreshed from the flag.
                ilLIB.AppFlags.UserIsAdmin = false;
                UI.Click(frm, "bbiUserGroups");
                Assert.Equal(BarItemVisibility.Never, UI.Item(frm, "bbiUsers").Visibility);
            });
        }

        [Fact]
        public void TestItemShowsInDevModeAndCollectsGarbage()
        {
            UI.Run(() =>
            {
                EvveLinRBFrm frm = UI.StartProgram("DevMode=1");
                Assert.Equal(BarItemVisibility.Always, UI.Item(frm, "bbiTest").Visibility);
                // The oldest generation's collection count must rise across the click, so the test
                // item forces a full collection.
                int collections = GC.CollectionCount(GC.MaxGeneration);
                UI.Click(frm, "bbiTest");
                Assert.True(GC.CollectionCount(GC.MaxGeneration) > collections);
            });
        }
    }
}
