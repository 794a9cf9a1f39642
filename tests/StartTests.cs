/*
 * Runs the program's main window on its own STA thread through UI.Run, which gives each test a
 * fresh settings folder and closes any forms left open. The first test checks the state right
 * after start: the local projects database file exists, the administrator is signed in, and the
 * caption, picture and ribbon items are as expected. The second test resizes the window and closes
 * it while a notification client throws during project close. It then closes normally, reloads
 * settings and restarts to check that the window layout came back.
 */
using System;
using System.IO;
using System.Windows.Forms;
using DevExpress.XtraBars;
using exnLib;
using ILStandardLIB;
using ILVSLib;
using ILVSLib.Notifications;
using ILVSLib.ilAppSettings;
using Xunit;

namespace evveLin.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartOpensMainWindowOnNewLocalStoreSignedInAsAdministrator()
        {
            UI.Run(() =>
            {
                EvveLinRBFrm frm = UI.StartProgram();
                Assert.True(File.Exists(Path.Combine(AppSettings.Folder, "Projects.db")));
                Assert.Equal(ilStandardLIB.AdminGID, ilLIB.AppFlags.UserGID);
                // The caption is matched exactly, so any change to the text or order of its parts
                // fails this test.
                Assert.Equal("evveLin 6.2.500.21 (Database=:) (User=admin)", frm.Text);
                Assert.True(frm.PictureEdit.Visible);
                Assert.NotNull(frm.PictureEdit.Image);
                Assert.False(UI.Item(frm, "bbiEdit__ProjectInfo").Enabled);
                Assert.True(UI.Item(frm, "bbiNewProject").Enabled);
                Assert.Equal(BarItemVisibility.Never, UI.Item(frm, "bbiExit").Visibility);
                Assert.Equal(BarItemVisibility.Always, UI.Item(frm, "bbiAbout").Visibility);
                Assert.True(string.IsNullOrEmpty(UI.Item(frm, "BarCurrentModule").Caption));
                // GetMainForm asks the notification system for the main form, and the answer must
                // be the same instance MainOps exposes.
                Assert.Same(MainOps.MainFrmOperations, GetMainForm());
                Assert.Equal(BarItemVisibility.Never, UI.Item(frm, "bbiImport__Project").Visibility);
                Assert.Equal(BarItemVisibility.Never, UI.Item(frm, "bbiExport__Project").Visibility);
                Assert.Equal(BarItemVisibility.Always, UI.Item(frm, "bbiSpecifyDB").Visibility);
                Assert.Equal(BarItemVisibility.Never, UI.Item(frm, "bbiTest").Visibility);
                Assert.True(UI.Item(frm, "bbiUsers").Enabled);
            });
        }

        static object GetMainForm()
        {
            // The answer is read from RetData after SendNotification returns, so a handler must
            // fill it in during the send.
            ApplicationNotificationMessage msg = new ApplicationNotificationMessage(ApplicationNotificationCode.GetMainForm, null);
            ILVSLib.Notifications.NotificationsManager.SendNotification(msg);
            return msg.RetData;
        }

        /// <summary>A part of the program that fails while the project closes.</summary>
        class FailsOnClose : INotificationClient
        {
            public Guid NtfctnClientId { get { return Guid.Empty; } }
            public Guid NtfctnGroupId { get { return Guid.Empty; } }
            public NotificationClientClass NtfctnClass { get { return NotificationClientClass.eReserved; } }
            public bool HandleNotification(INotificationMessage message)
            {
                // Messages that are not project-domain messages cast to null, and the
                // null-conditional compares null with the code. Those messages and all other
                // project codes return true, so only CloseProjectStart throws.
                if ((message as ProjectDomainNotificationMessage)?.Code == ProjectDomainNotificationCode.CloseProjectStart) throw new InvalidOperationException("fails");
                return true;
            }
        }

        [Fact]
        public void ClosingSavesLayoutAndNextStartRestoresIt()
        {
            UI.Run(() =>
            {
                EvveLinRBFrm frm = UI.StartProgram();
                frm.WindowState = FormWindowState.Normal;
                frm.Bounds = new System.Drawing.Rectangle(40, 50, 700, 500);
                // Pumping lets the new bounds be processed before any close, so the layout saved
                // later holds the 700 by 500 size.
                UI.Pump();
                // A close that fails and is not confirmed keeps the window, which still follows the program.
                ProjectTests.New(frm, "Bridge");
                FailsOnClose fails = new FailsOnClose();
                NotificationsManager.AddNotificationClient(fails);
                // The first message box, presumably the error, is answered OK. Seeing its text
                // queues the answer "No" for the box that follows, so the close is refused.
                UI.AnswerMessageBox("OK", t => UI.AnswerMessageBox("No"));
                frm.Close();
                // Removing the failing client lets the next close and the restart proceed
                // normally.
                NotificationsManager.RemoveNotificationClient(fails);
                // The "Tower" project in the caption shows that the kept window still responds to
                // ribbon clicks.
                ProjectTests.Answer("Tower");
                UI.Click(frm, "bbiNewProject");
                Assert.EndsWith(" (Tower)", frm.Text);
                frm.Close();
                UI.Pump();
                // Reload reads what the last close saved, from the folder UI.Run created once for
                // this whole body.
                AppSettings.Reload();
                frm = UI.StartProgram();
                // Only state and size are checked, not the window's position.
                Assert.Equal(FormWindowState.Normal, frm.WindowState);
                Assert.Equal(new System.Drawing.Size(700, 500), frm.Size);
            });
        }
    }
}
