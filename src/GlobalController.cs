/*
 * Creates the application-wide controller, which forwards actions to an AppMediator and answers
 * application notifications. Init stores a new instance in GlobalCtrl.Ctrl, and the constructor
 * registers that instance with the notifications manager. After that, application messages get the
 * main-form operations or a project as their reply, or close all projects.
 */
using System;
using System.Windows.Forms;

using exnLib;
using ILVSLib;

namespace evveLin
{
  /// <summary>
  /// global controller implementation
  /// </summary>
  public class GlobalController : INotificationClient, IGlobalController
  {
    private AppMediator m_AppMediator = null;
    public static void Init()
    {
      // Each call replaces GlobalCtrl.Ctrl with a new controller, and every construction registers
      // one more notification client.
      GlobalCtrl.Ctrl = new GlobalController();
    }
    public System.Guid NtfctnClientId
    {
      get { return Guid.Empty; }
    }
    public System.Guid NtfctnGroupId
    {
      get { return Guid.Empty; }
    }
    public NotificationClientClass NtfctnClass
    {
      get { return NotificationClientClass.Application; }
    }
    public GlobalController()
    {
      m_AppMediator = new AppMediator();
      ILVSLib.Notifications.NotificationsManager.AddNotificationClient(this);
    }
    public object Exec(AppMdtrActions actionId, object prms)
    {
      // The action id and parameters go to the mediator unchanged, and its result is returned as
      // is.
      return m_AppMediator.MdtrExec(actionId, prms);
    }

    public bool HandleNotification(INotificationMessage message)
    {
      // Messages of any other type are left alone, yet the method still returns true.
      if (message is ApplicationNotificationMessage)
      {
        ApplicationNotificationMessage appMessage = message as ApplicationNotificationMessage;
        switch (appMessage.Code)
        {
          case ApplicationNotificationCode.GetMainForm:
            message.RetData = exnLib.MainOps.MainFrmOperations;
            break;
          case ApplicationNotificationCode.GetProject:
            // Data is read as a GetProjectInfo, whose data-source spec and project id select the
            // project to return.
            GetProjectInfo appMessdata = appMessage.Data as GetProjectInfo;
            message.RetData = exnProject.ProjectDomain.GetProject(appMessdata.DsSpec, appMessdata.ProjId);
            break;
          case ApplicationNotificationCode.CloseProjects:
            // CloseProjects sets no RetData.
            exnProject.ProjectDomain.CloseAllProjects();
            break;
        }
      }
      return true;
    }
  }
}
