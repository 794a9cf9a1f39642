using System;
using System.Collections.Generic;
using System.Data;
using exnLib;
using exnMediatorLib;
using HostServices;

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
        public static IProjectDomainExt GetProject(DatastoreSpec dsSpec, Guid projId) { throw new NotImplementedException(); }
        public static void CloseAllProjects() { throw new NotImplementedException(); }

        public IProjectMediator ProjMediator { get; set; }
        public IProjectUI ProjUI { get; set; }
        public DataTable ProjectData { get; private set; }
        public Guid ProjGID { get; private set; }
        public int ProjType { get { return Convert.ToInt32(ProjectData.Rows[0]["ProjType"]); } }
        public bool EmptyWBS { get { throw new NotImplementedException(); } }
        public Services Services { get; private set; }
        public object MdtrExec(ProjMdtrActions actionId, object prms) { return ProjMediator.Exec(actionId, prms); }
    }

    public class ProjectIntfc : MediatorIntfc
    {
        public ProjectIntfc(IProjectMediator mediator, IProjectDomainExt proj) : base(mediator, proj) { }
    }

    public class CloseProjectAction : exnBaseAction
    {
        public CloseProjectAction(Guid operationId, object prms) { }
        public override bool PerformAction(object prms)
        {
            if ((prms as CloseProjectActionParameters).Proj == null) return true;
            throw new NotImplementedException();
        }
    }
}
