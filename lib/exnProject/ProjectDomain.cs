using System;
using System.Collections.Generic;
using System.Data;
using exnLib;
using exnMediatorLib;
using HostServices;
using ILVSLib;
using ILVSLib.Notifications;
using ExnAppServices = exnLib.exnServices.ExnAppServices;

namespace exnProject
{
    public class NewProjectActionParameters
    {
        public DatastoreSpec dsSpec { get; set; }
    }

    public class OpenProjectActionParameters
    {
        /// <summary>Ask the user which project (else ProjSpec, else the first project).</summary>
        public bool SelectProject { get; set; }
        /// <summary>The Guid of the project to open, as text.</summary>
        public string ProjSpec { get; set; }
        public DatastoreSpec dsSpec { get; set; }
    }

    public class CloseProjectActionParameters
    {
        public IProjectDomainExt Proj { get; set; }
    }

    /// <summary>An open project of a store.</summary>
    public class ProjectDomain : IProjectDomainExt
    {
        /// <summary>The tables that hold a project's rows (by ProjGID), Projects first.</summary>
        public static readonly string[] Tables = { "Projects", "WBS", "MsrmntCategs", "ProjDFPs", "Measurements", "Drawings", "AMP2WBSRel", "TemplateParams" };

        static readonly List<IProjectDomainExt> m_Open = new List<IProjectDomainExt>();
        static readonly Dictionary<string, Guid> m_LastClosed = new Dictionary<string, Guid>();

        /// <summary>The project of the store closed last (Guid.Empty: none).</summary>
        public static Guid LastClosed(DatastoreSpec dsSpec) { Guid id; m_LastClosed.TryGetValue(dsSpec.ConnectionString, out id); return id; }

        /// <summary>The open project projId of the store, else that project opened (not shown in the main window).</summary>
        public static IProjectDomainExt GetProject(DatastoreSpec dsSpec, Guid projId)
        {
            return m_Open.Find(p => p.ProjGID == projId && p.Services.DataStores.Proj.IsSame(dsSpec)) ?? Open(dsSpec, projId, false, false);
        }

        public static void CloseAllProjects()
        {
            MainOps.MainFrmOperations?.CloseProject();
            foreach (IProjectDomainExt p in m_Open.ToArray())
                new CloseProjectAction(Guid.Empty, null).PerformAction(new CloseProjectActionParameters { Proj = p });
        }

        internal static void Closed(IProjectDomainExt proj) { m_Open.Remove(proj); m_LastClosed[proj.Services.DataStores.Proj.ConnectionString] = proj.ProjGID; }

        /// <summary>The services of the store: the program's own when it is the current store.</summary>
        public static Services ServicesOf(DatastoreSpec dsSpec)
        {
            return dsSpec.IsSame(ExnAppServices.ExnDataStores.Proj) ? ExnAppServices.InstanceServices
                : new Services(new ExnDataStores { Proj = dsSpec, Lib = ExnAppServices.ExnDataStores.Lib });
        }

        /// <summary>Opens the project: its mediator is attached, then the program is told (NewProject or OpenProject) when show.</summary>
        public static IProjectDomainExt Open(DatastoreSpec dsSpec, Guid projId, bool isNew, bool show = true)
        {
            // A local store's spec names its file, so a reload by file name (mum's WBS import) finds the store.
            if (dsSpec.IsSingleUser) dsSpec.Filename = dsSpec.GetMainFilename();
            Services services = ServicesOf(dsSpec);
            ProjectDomain proj = new ProjectDomain
            {
                Services = services,
                ProjGID = projId,
                ProjectData = services.ProjectsHostServices.Datastore.CreateAndLoadDatatable("Projects", "Select * From Projects Where ProjGID = @p0", projId.ToString())
            };
            m_Open.Add(proj);
            NotificationsManager.SendNotification(new ProjectDomainNotificationMessage(ProjectDomainNotificationCode.HandleNotification, projId, proj));
            if (show) NotificationsManager.SendNotification(new ApplicationNotificationMessage(isNew ? ApplicationNotificationCode.NewProject : ApplicationNotificationCode.OpenProject, proj));
            return proj;
        }

        public IProjectMediator ProjMediator { get; set; }
        public IProjectUI ProjUI { get; set; }
        public DataTable ProjectData { get; private set; }
        public Guid ProjGID { get; private set; }
        public int ProjType { get { return Convert.ToInt32(ProjectData.Rows[0]["ProjType"]); } }
        public bool EmptyWBS
        {
            get { return Services.ProjectsHostServices.Datastore.CreateAndLoadDatatable("WBS", "Select WBSGID From WBS Where ProjGID = @p0", ProjGID.ToString()).Rows.Count == 0; }
        }
        public Services Services { get; private set; }
        public object MdtrExec(ProjMdtrActions actionId, object prms) { return ProjMediator.Exec(actionId, prms); }
    }

    public class ProjectIntfc : MediatorIntfc
    {
        public ProjectIntfc(IProjectMediator mediator, IProjectDomainExt proj) : base(mediator, proj) { }
    }

    /// <summary>Closes a project: its views (unless the program refuses), then its mediator.</summary>
    public class CloseProjectAction : exnBaseAction
    {
        public CloseProjectAction(Guid operationId, object prms) { }
        public override bool PerformAction(object prms)
        {
            IProjectDomainExt proj = (prms as CloseProjectActionParameters).Proj;
            if (proj == null) return true;
            if (!NotificationsManager.SendNotification(new ApplicationNotificationMessage(ApplicationNotificationCode.CloseProjectView, proj))) return false;
            proj.ProjMediator.CloseProject();
            ProjectDomain.Closed(proj);
            return true;
        }
    }
}
