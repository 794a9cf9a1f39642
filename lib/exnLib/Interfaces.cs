/*
 * Declares the contracts between the main window, its operations, the mediators and open projects,
 * together with the action codes they pass. GlobalCtrl and MainOps hold the single controller and
 * operations object, and other code reads these from anywhere. TemplateParams.GetParams, for one,
 * reads the open project through MainOps. Project actions travel as ProjMdtrActions codes through
 * IProjectMediator.Exec or IProjectDomainExt.MdtrExec to the module interfaces. Each module
 * interface answers only its own code.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Activatar;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraTab;
using HostServices;

namespace exnLib
{
    /// <summary>The main window as the operations see it.</summary>
    public interface IMainFrm
    {
        BarManager BarManager { get; }
        IEnumerable<BarItem> BarItems { get; }
        PictureEdit PictureEdit { get; }
        XtraTabControl ViewsContainer { get; }
        bool LayoutRestoredFromRegistry { get; }
        void SetFormCaption(string caption);
        void SetFormIcon(Icon icon);
        /// <summary>Shows the background picture (true) or the views container (false).</summary>
        void SetFormPicture(bool showPicture);
        void PrepareControls(BarManager barManager = null, object layout = null, string rsrcFormName = null, bool main = false);
    }

    public interface IMainFrmOperations
    {
        IMainFrm MainFrm { get; set; }
        IProjectDomainExt Proj { get; }
        IMainFrmSpecialOperations MainFrmSpecialOperations { get; set; }
        XtraTabControl ViewsContainer { get; }
        bool IsDrawing { get; }
        bool UserIsLogged { get; set; }
        bool RebarEnableWBSItem { get; }
        string RebarSelectWBSMsg { get; }
        string RebarElmntWBSCaption { get; }
        Guid RebarElmntNewWBSId { get; }
        ProjectPanel Panels { get; }
        void DoOnActivate();
        void DoOnDeactivate();
        void SetDocsContainerPageFocus(XtraTabPage pg, bool isActive);
        BarItem GetBarItem(BarMngrItem item);
        void PrepareButtons(object sender, BarManager bm);
        void SetButtons();
        string PrepareFormCaption(string projectName);
        Icon SetBackgroundAndIcon(PictureEdit backgroundImage, Icon icon);
        void InitSpec(DatastoreSpec dsSpec);
        void InitLibrary();
        void InitProject();
        void AfterLoad();
        bool NewProject();
        bool OpenProject(string filename = null, string projSpec = null);
        bool CloseProject();
        bool OnProjectClosing();
        bool ClosingMainForm(bool sendMessage);
        void CloseMainFrm(bool setDialogResult);
        void SetCurrentModule(string mdl);
        void SetEventHandlers();
        void ImportUpdateWBS(bool isImport);
        bool HandleIllegalLogin();
    }

    public interface IMainFrmSpecialOperations
    {
        void OnCreate();
        void ExitApp();
        void OnClientDocked(string message);
        void HostFrmSizeChanged(string message);
    }

    public interface IMainFrmActions
    {
        void SetCurrentModule(string mdl);
    }

    public interface IGlobalController
    {
        object Exec(AppMdtrActions actionId, object prms);
    }

    /// <summary>The one global controller, installed at start.</summary>
    public static class GlobalCtrl
    {
        /// <summary>
        /// Stays null until something installs the controller.
        /// </summary>
        public static IGlobalController Ctrl { get; set; }
    }

    /// <summary>The one main-form operations object, installed at start.</summary>
    public static class MainOps
    {
        /// <summary>
        /// TemplateParams.GetParams treats a null value here, or a null Proj, as no open project
        /// and reads the application's parameters.
        /// </summary>
        public static IMainFrmOperations MainFrmOperations { get; set; }
    }

    public interface IAppMediator
    {
        object MdtrExec(AppMdtrActions ActionId, object prms);
    }

    public interface IProjectMediator
    {
        object Exec(ProjMdtrActions actionId, object prms, bool callAll = false);
        void CloseProject();
    }

    /// <summary>An open project.</summary>
    public interface IProjectDomainExt
    {
        IProjectMediator ProjMediator { get; set; }
        IProjectUI ProjUI { get; set; }
        /// <summary>The project's row of Projects.</summary>
        DataTable ProjectData { get; }
        Guid ProjGID { get; }
        int ProjType { get; }
        bool EmptyWBS { get; }
        Services Services { get; }
        /// <summary>Runs an action through the project's mediator.</summary>
        object MdtrExec(ProjMdtrActions actionId, object prms);
    }

    /// <summary>The pages of an open project.</summary>
    public interface IProjectUI
    {
        XtraTabControl DocsContainer { get; }
        bool IsDrawing { get; }
        IModuleUI ActiveModule { get; }
        Control ActiveDocumentCtrl { get; }
        bool DoDocEvent(KeyEventArgs e);
        void SelectModule(lncModules module);
        void CloseDocPages();
        void OnCloseProject();
        /// <summary>Reloads every page from the store.</summary>
        void RefreshAll();
        /// <summary>Adds a line to the message log page.</summary>
        void Log(string text);
    }

    public interface IModuleUI
    {
        lncModules ModuleSpec { get; }
        bool IsDocking { get; }
        void SetContainerWidth();
    }

    /// <summary>A control of a page that takes the focus with its page.</summary>
    public interface IMainCtrl
    {
        void DoActivate();
    }

    /// <summary>The base of the program's actions.</summary>
    public abstract class exnBaseAction
    {
        public abstract bool PerformAction(object prms);
    }

    /// <summary>
    /// These values follow declaration order: 0, 1 and 2.
    /// </summary>
    public enum AppMdtrActions { ShowFormulas, DeleteAllProjects, ExecExnProjectImport }

    /// <summary>Action codes: the hundreds give the mediator slot (ProjMediator.InitalizeModules).</summary>
    public enum ProjMdtrActions
    {
        /// <summary>
        /// The slot for a code comes from its hundreds: 1 is slot 0, answered by MsrmntsBaseIntfc,
        /// 501 is slot 5 (DrawingsIntfc), 601 is slot 6, and 1201 is slot 12 (ProjExportsIntfc).
        /// </summary>
        MdtrActsCalcMsrmnts = 1,
        MdtrActsShowDrawings = 501,
        MdtrActsProjectUI = 601,
        MdtrActsExportWBS = 1201,
    }

    public enum ProjectUIAction { Export, EditProjectInfo, Categs, ProjectDFPs, EditWBS }

    public class ProjectUIActionPrms
    {
        public ProjectUIAction ActionId { get; set; }
        public Guid OperationId { get; set; }
        public IProjectDomainExt Proj { get; set; }
    }

    public enum ProjectUISpec { None }

    [Flags]
    public enum ProjectPanel
    {
        /// <summary>
        /// Each panel is its own bit, so panels can be combined and tested with a bitwise and.
        /// </summary>
        None = 0, WBSItemList = 1, View = 2, Views = 4, MessageLog = 8, Measurements = 16, MeasurementView = 32,
        MeasurementsPanel = Measurements,
        /// <summary>
        /// BuildingPanel is 1|16|2|8 = 27, and RebarPanel is 16|8 = 24; MeasurementsPanel is only
        /// another name for 16.
        /// </summary>
        BuildingPanel = WBSItemList | Measurements | View | MessageLog,
        RebarPanel = Measurements | MessageLog,
    }

    /// <summary>
    /// In the calculation, Rebars selects the rows with IsRebar = 1, and Mdls3d selects all the
    /// others.
    /// </summary>
    public enum MsrmntsCalcMode { Mdls3d, Rebars }

    /// <summary>Asks the global controller for a project of a store.</summary>
    public class GetProjectInfo
    {
        public DatastoreSpec DsSpec { get; set; }
        public Guid ProjId { get; set; }
    }

    /// <summary>The host program's message ids.</summary>
    public enum ExnServiceMessages { SetFormCaption = 4, ClientFormHandle = 5, CloseExnClient = 7 }
}
