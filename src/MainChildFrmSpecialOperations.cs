/*
 * Adapts the main form for running either on its own or docked inside a host reached through the
 * exn service. SetupForm sends the form's window handle to the service. OnClientDocked then
 * records whether docking took place. If it did not, the normal base setup runs; if it did, the
 * border is removed and the caption is sent to the host. The docked flag later changes exit and
 * close: a docked client asks the service to close it, and only after project closing is
 * confirmed.
 */
using System;
using System.Windows.Forms;

using exnLib;
using exnAppInterfaces;
using ILVSLib;

namespace evveLin
{
  public class MainChildFrmSpecialOperations : MainFrmSpecialOperations
  {
    private Form m_MainChildFrm
    {
      get { return m_MainFrmOps.MainFrm as Form; }
    }

    private bool m_TryToDock
    {
      // TryToDock comes from the semicolon-separated Param tokens, and only the exact value "1"
      // turns it on.
      get { return ilLIB.ReadToken("TryToDock", AppInterfaceBase.Intfc.Param, ";") == "1" ? true : false; }
    }

    /// <summary>
    /// true if client form is docked with the server
    /// </summary>
    private bool m_ClientDocked = false;

    public MainChildFrmSpecialOperations(IMainFrmOperations  mainFrmOps) : base(mainFrmOps) { }

    /// <summary>
    /// called on form Load event
    /// </summary>
    protected override void SetupForm()
    {
      // When docking is tried, base setup waits until OnClientDocked reports whether docking
      // happened.
      if(!m_TryToDock) base.SetupForm();

      // The handle is sent as the decimal string of its 32-bit value.
      AppSpec.ExnServiceSendMessage((int)ExnServiceMessages.ClientFormHandle,
        m_MainChildFrm.Handle.ToInt32().ToString());
    }

    /// <summary>
    /// closes the main frm
    /// </summary>
    protected override void CloseEvveLinFrm(bool saveLayout)
    {
      AppInterfaceBase.Intfc.CloseApp(null);
      // The layout is saved only when the form is not docked.
      base.CloseEvveLinFrm(!m_ClientDocked);
    }

    /// <summary>
    /// Handles the exit of Application
    /// </summary>
    public override void ExitApp()
    {
      if (!m_ClientDocked) m_Form.Close();
      else
      {
        // If OnProjectClosing returns false, the exit is cancelled and no message is sent.
        if(!m_MainFrmOps.OnProjectClosing()) return;
        AppSpec.ExnServiceSendMessage((int)ExnServiceMessages.CloseExnClient, null);
      }
    }
    public override void OnClientDocked(string message)
    {
      m_ClientDocked = message == "1" ? true : false;
      if(!m_ClientDocked) base.SetupForm();
      else
      {
        m_MainChildFrm.FormBorderStyle = FormBorderStyle.None;
        AppSpec.ExnServiceSendMessage((int)ExnServiceMessages.SetFormCaption, m_MainChildFrm.Text);
      }
    }
    public override void HostFrmSizeChanged(string message)
    {
      // The comparison ignores case, so "minimized" also returns early.
      if(String.Compare(message, FormWindowState.Minimized.ToString(), true) == 0) return;
      if(m_MainFrmOps.Proj == null) return;
      if(m_MainFrmOps.Proj.ProjUI.DocsContainer == null) return;
      // Resizing needs an open project with a documents container.
      m_MainFrmOps.Proj.ProjUI.ActiveModule.SetContainerWidth();
    }
  }
}
