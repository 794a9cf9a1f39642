using System;
using System.Collections.Generic;

namespace ILVSLib
{
    /// <summary>
    /// eReserved is the zero value.
    /// </summary>
    public enum NotificationClientClass { eReserved, Application, Project, ProjectView, Library }

    public interface INotificationClient
    {
        Guid NtfctnClientId { get; }
        Guid NtfctnGroupId { get; }
        NotificationClientClass NtfctnClass { get; }
        bool HandleNotification(INotificationMessage message);
    }

    public interface INotificationMessage
    {
        object Data { get; }
        object RetData { get; set; }
    }

    public enum ApplicationNotificationCode
    {
        GetMainForm, GetProject, CloseProjects, CloseProjectView, OpenProject, NewProject, ProjectDataModified,
        UpdateButtons, CloseApplication, MeasurementLibChanged, DSpecSelected, LegalActionDone
    }
    public enum LibraryNotificationCode { RegLicChanged, RefreshCollections }
    public enum ProjectDomainNotificationCode { HandleNotification, CloseProjectStart, RefreshAll, NothingToDo }
    public enum ProjectViewNotificationCode { BeginXmlMumOperation, EndXmlMumOperation }
    public enum HostAppNotificationCode { ProgramStarted, CloseApplication }

    public abstract class NotificationMessage<TCode> : INotificationMessage
    {
        protected NotificationMessage(TCode code, object data) { Code = code; Data = data; }
        public TCode Code { get; private set; }
        public object Data { get; private set; }
        public object RetData { get; set; }
    }

    public class ApplicationNotificationMessage : NotificationMessage<ApplicationNotificationCode>
    {
        public ApplicationNotificationMessage(ApplicationNotificationCode code, object data) : base(code, data) { }
    }

    public class LibraryNotificationMessage : NotificationMessage<LibraryNotificationCode>
    {
        public LibraryNotificationMessage(LibraryNotificationCode code, object data) : base(code, data) { }
    }

    public class ProjectDomainNotificationMessage : NotificationMessage<ProjectDomainNotificationCode>
    {
        /// <summary>
        /// data is optional here, unlike in the other message types.
        /// </summary>
        public ProjectDomainNotificationMessage(ProjectDomainNotificationCode code, Guid projGID, object data = null) : base(code, data) { ProjGID = projGID; }
        public Guid ProjGID { get; private set; }
    }

    public class ProjectViewNotificationMessage : NotificationMessage<ProjectViewNotificationCode>
    {
        public ProjectViewNotificationMessage(ProjectViewNotificationCode code, Guid projGID, object data) : base(code, data) { ProjGID = projGID; }
        public Guid ProjGID { get; private set; }
    }

    public class HostAppNotificationMessage : NotificationMessage<HostAppNotificationCode>
    {
        /// <summary>
        /// The sender is what Data holds.
        /// </summary>
        public HostAppNotificationMessage(HostAppNotificationCode code, object sender) : base(code, sender) { }
    }

    /// <summary>Shortcuts for notifications the whole program sends.</summary>
    public static class Notify
    {
        /// <summary>Asks the main form to refresh its buttons for the project (Guid.Empty: none).</summary>
        public static void SetButtons(Guid projGID)
        {
            // The Guid is boxed into Data, so handlers must unbox it as a Guid. The result of
            // SendNotification is dropped, so a refusal is not reported to the caller.
            Notifications.NotificationsManager.SendNotification(new ApplicationNotificationMessage(ApplicationNotificationCode.UpdateButtons, projGID));
        }
    }
}

namespace ILVSLib.Notifications
{
    public class NotificationsManager
    {
        /// <summary>
        /// Only static members are used; the protected constructor keeps instances out.
        /// </summary>
        protected NotificationsManager() { }

        static readonly List<INotificationClient> m_Clients = new List<INotificationClient>();

        public static void AddNotificationClient(INotificationClient client)
        {
            // Null and duplicate clients are skipped, so each client is called at most once per
            // message.
            if (client != null && !m_Clients.Contains(client)) m_Clients.Add(client);
        }

        public static void RemoveNotificationClient(INotificationClient client)
        {
            // Removing a client that is not registered does nothing.
            m_Clients.Remove(client);
        }

        /// <summary>Hands the message to every client; false as soon as one refuses it.</summary>
        public static bool SendNotification(INotificationMessage message)
        {
            // Iterating a copy lets a handler add or remove clients during the send. Clients are
            // called in registration order, and those after a refusing one are not called.
            foreach (INotificationClient client in m_Clients.ToArray())
                if (!client.HandleNotification(message)) return false;
            return true;
        }
    }
}
