using System;
using System.Windows.Forms;
using Activatar;
using exnLib;
using exnMediatorLib;
using HostServices;

namespace exnProjectUI
{
    public class NewProjectAction : exnBaseAction
    {
        public NewProjectAction(Guid operationId) { }
        public override bool PerformAction(object prms) { throw new NotImplementedException(); }
    }

    public class OpenProjectAction : exnBaseAction
    {
        public OpenProjectAction(Guid operationId) { }
        public override bool PerformAction(object prms) { throw new NotImplementedException(); }
    }

    public class ImportProjectAction : exnBaseAction
    {
        public ImportProjectAction(Guid projGID, object prms) { }
        public override bool PerformAction(object prms) { throw new NotImplementedException(); }
    }

    public class ProjectUIIntfc : MediatorIntfc
    {
        public ProjectUIIntfc(IProjectMediator mediator, IProjectDomainExt proj) : base(mediator, proj) { }
        public static object DeleteProjectAction() { throw new NotImplementedException(); }
    }

    public class ProjectUI : IProjectUI
    {
        public static IProjectUI Create(Guid operationId, IProjectDomainExt proj, ProjectUISpec uiSpec) { throw new NotImplementedException(); }
        public toXtraTab DocsContainer { get { throw new NotImplementedException(); } }
        public bool IsDrawing { get { return false; } }
        public IModuleUI ActiveModule { get { throw new NotImplementedException(); } }
        public Control ActiveDocumentCtrl { get { throw new NotImplementedException(); } }
        public bool DoDocEvent(KeyEventArgs e) { throw new NotImplementedException(); }
        public void SelectModule(lncModules module) { throw new NotImplementedException(); }
        public void CloseDocPages() { throw new NotImplementedException(); }
        public void OnCloseProject() { throw new NotImplementedException(); }
        public void RefreshAll() { throw new NotImplementedException(); }
        public void ShowPage(string name, string caption, Control content) { throw new NotImplementedException(); }
        public void Log(string text) { throw new NotImplementedException(); }
    }
}
