/*
 * Tests of hosted mode, where start parameters such as TryToDock, EnableExit or ProjectCode shape
 * the form. Run swaps Console.Out for a StringWriter while the program runs, restores it in
 * finally even when an assertion throws, and returns what was written as lines. Each line starts
 * with a number and a tab; tests check those prefixes, and that the last line is 8 and a tab.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using Xunit;

namespace evveLin.Tests
{
    /// <summary>Hosted mode: the host's messages come as calls of HandleClientMessage, ours go to standard output.</summary>
    public class ChildTests
    {
        static string[] Run(string param, Action<EvveLinRBFrm> act)
        {
            StringWriter output = new StringWriter();
            TextWriter stdout = Console.Out;
            Console.SetOut(output);
            try
            {
                UI.Run(() => act(UI.StartProgram(param)));
            }
            finally { Console.SetOut(stdout); }
            // Empty entries are dropped, so a trailing newline adds no line.
            return output.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
        }

        [Fact]
        public void HostedStartSendsHandleAndCaptionThenDocks()
        {
            string[] sent = Run("TryToDock=1;EnableExit=1", frm =>
            {
                Assert.IsType<EvveLinRBChildFrm>(frm);
                Assert.Equal(FormBorderStyle.Sizable, frm.FormBorderStyle);
                // The form stays sizable until message 6 with "1" arrives, and only then loses its
                // border.
                frm.HandleClientMessage(6, "1");
                Assert.Equal(FormBorderStyle.None, frm.FormBorderStyle);
            });
            Assert.Contains(sent, l => l.StartsWith("1\tevveLin 6.2.500.21"));
            // The line starting with 5 must carry a nonzero integer after the tab.
            Assert.Contains(sent, l => l.StartsWith("5\t") && int.Parse(l.Substring(2)) != 0);
            Assert.Contains(sent, l => l.StartsWith("4\tevveLin"));
            Assert.Equal("8\t", sent.Last());
        }

        [Fact]
        public void ExitClosesUndockedClientAndAsksHostToCloseDockedOne()
        {
            string[] sent = Run("TryToDock=1;EnableExit=1", frm =>
            {
                // After message 6 with "1", Exit keeps the form visible and sends a 7 line
                // instead.
                frm.HandleClientMessage(6, "1");
                UI.Click(frm, "bbiExit");
                Assert.True(frm.Visible);
            });
            Assert.Contains("7\t", sent);
            sent = Run("TryToDock=1;EnableExit=1", frm =>
            {
                // With "0" the form keeps its border, and Exit closes or hides it without sending
                // 7.
                frm.HandleClientMessage(6, "0");
                Assert.Equal(FormBorderStyle.Sizable, frm.FormBorderStyle);
                UI.Click(frm, "bbiExit");
                Assert.True(frm.IsDisposed || !frm.Visible);
            });
            Assert.DoesNotContain(sent, l => l.StartsWith("7\t"));
            Assert.Equal("8\t", sent.Last());
        }

        [Fact]
        public void HostCloseMessageEndsProgram()
        {
            string[] sent = Run("EnableExit=1", frm =>
            {
                frm.HandleClientMessage(3, "");
                UI.Pump();
                // Message 3 must leave the form hidden once pending work has run, with 8 still
                // sent last.
                Assert.False(frm.Visible);
            });
            Assert.Equal("8\t", sent.Last());
        }

        [Fact]
        public void InterfaceFlagsChangeButtonsAndCaption()
        {
            Run("EnableExit=1;HideNewProject=1;DisableDeleteProject=1;ProjectCode=P1;GroupId=7", frm =>
            {
                Assert.Equal(BarItemVisibility.Always, UI.Item(frm, "bbiExit").Visibility);
                Assert.Equal(BarItemVisibility.Never, UI.Item(frm, "bbiNewProject").Visibility);
                Assert.Equal(BarItemVisibility.Never, UI.Item(frm, "bbiDeleteX__Project").Visibility);
                // bbiSpecifyDB is hidden too, although no flag given names it.
                Assert.Equal(BarItemVisibility.Never, UI.Item(frm, "bbiSpecifyDB").Visibility);
                Assert.EndsWith("(P1)", frm.Text);
            });
            // Without EnableExit the Exit item stays hidden, so that flag is what shows it.
            Run("HideOpenProject=0", frm => Assert.Equal(BarItemVisibility.Never, UI.Item(frm, "bbiExit").Visibility));
        }
    }
}
