/*
 * Holds the project actions and the user interface of an open project. NewProjectAction inserts a
 * Projects row and opens it, OpenProjectAction picks the store and then the project, and
 * ImportProjectAction reads an XML export written by ProjectUIIntfc. ProjectUIIntfc serves the
 * mediator's project UI actions (export, info editing, table pages) and deletes projects.
 * ProjectUI shows each table as a TablePage on a tab of the main window's views container,
 * reloading them all on a RefreshAll notification for its project. On the Measurements page it
 * turns typed WBS codes into WBSGID values and shows codes in their place.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Activatar;
using DevExpress.XtraTab;
using exnLib;
using exnMediatorLib;
using exnProject;
using HostServices;
using ILVSLib;
using ILVSLib.Datastores;
using ILVSLib.Notifications;
using R = ILStandardLIB.ilStandardLIB;

namespace exnProjectUI
{
    /// <summary>Asks title and code, writes the project's row and opens it.</summary>
    public class NewProjectAction : exnBaseAction
    {
        public NewProjectAction(Guid operationId) { }
        public override bool PerformAction(object prms)
        {
            // prms must be NewProjectActionParameters; any other object makes the cast null and
            // the next access throws.
            DatastoreSpec spec = (prms as NewProjectActionParameters).dsSpec;
            string[] info = ProjectFrm.AskInfo("bbiNewProject", "", "");
            if (info == null) return false;
            Guid id = Guid.NewGuid();
            // The key is a new Guid stored as text, and ProjType is always 0.
            ProjectDomain.ServicesOf(spec).ProjectsHostServices.Datastore.ExecuteNonQuery(
                "Insert Into Projects (ProjGID, ProjTitle, ProjCode, ProjType) Values (@p0, @p1, @p2, 0)", id.ToString(), info[0], info[1]);
            // The project is opened with the flag true here, whereas OpenProjectAction passes
            // false.
            ProjectDomain.Open(spec, id, true);
            return true;
        }
    }

    /// <summary>Opens a project: the chosen one, the one of ProjSpec, or the store's last closed one, else its first; a file name switches to that local store first.</summary>
    public class OpenProjectAction : exnBaseAction
    {
        public OpenProjectAction(Guid operationId) { }
        public override bool PerformAction(object prms)
        {
            OpenProjectActionParameters p = prms as OpenProjectActionParameters;
            DatastoreSpec spec = p.dsSpec;
            // A ProjSpec that is no Guid names the local store's file ("": the default one): its project closed last opens, else its first.
            Guid id;
            // For example, ProjSpec "C:\p\a.db" gives byFile true and becomes the file name; a
            // Guid string gives byFile false and that id; null gives byFile false without parsing.
            bool byFile = p.ProjSpec != null && !Guid.TryParse(p.ProjSpec, out id);
            if (byFile) spec.Filename = p.ProjSpec;
            // A single-user store with a file name gets fresh services, its file created when
            // missing; an error text from Initialize is shown through MessageException.
            if (spec.IsSingleUser && !string.IsNullOrEmpty(spec.Filename))
            {
                // A new spec carries over only the mode and the file name.
                spec = new DatastoreSpec { AppMode = ApplicationMode.Single, Filename = spec.Filename };
                string rc = exnServices.Initialize(spec, true);
                if (rc != "") ilLIB.MessageException(rc);
            }
            DataTable projects = ProjectDomain.ServicesOf(spec).ProjectsHostServices.Datastore.CreateAndLoadDatatable("Projects",
                "Select * From Projects Order By ProjTitle");
            // Guid.TryParse is false for null as well, so with no ProjSpec a project is chosen
            // here.
            if (!Guid.TryParse(p.ProjSpec, out id))
            {
                string last = ProjectDomain.LastClosed(spec).ToString();
                // Ordering by "is not the last closed" puts that project first (false sorts before
                // true) and keeps the title order of the rest: with A, B, C and B closed last, B
                // opens; with no match, A opens.
                DataRow[] rows = p.SelectProject && !byFile ? ProjectFrm.SelectProjects("bbiOpenProject", projects, false)
                    : projects.Select().OrderBy(r => r["ProjGID"].ToString() != last).ToArray();
                // An empty store or a cancelled choice ends with false.
                if (rows.Length == 0) return false;
                id = new Guid(rows[0]["ProjGID"].ToString());
            }
            ProjectDomain.Open(spec, id, false);
            return true;
        }
    }

    /// <summary>Reads a project exported to XML into the store; a project already there is refused.</summary>
    public class ImportProjectAction : exnBaseAction
    {
        public ImportProjectAction(Guid projGID, object prms) { }
        public override bool PerformAction(object prms)
        {
            string file = ilLIB.GetFileToOpen("XML (*.xml)|*.xml");
            // An empty file name from the dialog ends the action with false.
            if (file == "") return false;
            DataSet data = new DataSet();
            data.ReadXml(file);
            // Here prms is the store's DatastoreSpec.
            Datastore ds = ProjectDomain.ServicesOf(prms as DatastoreSpec).ProjectsHostServices.Datastore;
            // The file must hold a Projects table; each of its projects is looked up by ProjGID
            // and one already stored is reported with the ProjectAlreadyExists message.
            foreach (DataRow r in data.Tables["Projects"].Rows)
                if (ds.CreateAndLoadDatatable("Projects", "Select ProjGID From Projects Where ProjGID = @p0", r["ProjGID"]).Rows.Count > 0)
                    ilLIB.MessageExceptionRsrc("ProjectAlreadyExists");
            // Each table of the file is saved under its own name, so those names must match the
            // store's tables.
            foreach (DataTable t in data.Tables) ds.SaveDatatable(t, t.TableName);
            return true;
        }
    }

    /// <summary>
    /// Serves the mediator's project UI actions for the project it was made with.
    /// </summary>
    public class ProjectUIIntfc : MediatorIntfc
    {
        public ProjectUIIntfc(IProjectMediator mediator, IProjectDomainExt proj) : base(mediator, proj) { }

        Datastore Store { get { return m_Proj.Services.ProjectsHostServices.Datastore; } }

        /// <summary>
        /// Returns null for other mediator actions and unknown UI actions, false when the user
        /// cancels, and true or the shown TablePage otherwise.
        /// </summary>
        public override object IntfcExec(ProjMdtrActions actionId, object prms)
        {
            if (actionId != ProjMdtrActions.MdtrActsProjectUI) return null;
            switch ((prms as ProjectUIActionPrms).ActionId)
            {
                case ProjectUIAction.Export:
                    string file = ilLIB.GetFileToSave("XML (*.xml)|*.xml");
                    if (file == "") return false;
                    DataSet data = new DataSet("Project");
                    // Each project table is filtered by ProjGID and written with its schema, which
                    // lets ImportProjectAction read the file back.
                    foreach (string t in ProjectDomain.Tables)
                        data.Tables.Add(Store.CreateAndLoadDatatable(t, "Select * From " + t + " Where ProjGID = @p0", m_Proj.ProjGID.ToString()));
                    data.WriteXml(file, XmlWriteMode.WriteSchema);
                    return true;
                case ProjectUIAction.EditProjectInfo:
                    // The first row of ProjectData is the project's row, saved back to the
                    // Projects table below.
                    DataRow row = m_Proj.ProjectData.Rows[0];
                    string[] info = ProjectFrm.AskInfo("bbiEdit__ProjectInfo", row["ProjTitle"].ToString(), row["ProjCode"].ToString());
                    if (info == null) return false;
                    row["ProjTitle"] = info[0];
                    row["ProjCode"] = info[1];
                    Store.SaveDatatable(m_Proj.ProjectData, "Projects");
                    // Views that show the project's data learn of the change through this
                    // notification.
                    NotificationsManager.SendNotification(new ApplicationNotificationMessage(ApplicationNotificationCode.ProjectDataModified, m_Proj));
                    return true;
                case ProjectUIAction.Categs:
                    return (m_Proj.ProjUI as ProjectUI).ShowTable("MsrmntCategs");
                case ProjectUIAction.ProjectDFPs:
                    return (m_Proj.ProjUI as ProjectUI).ShowTable("ProjDFPs");
                case ProjectUIAction.EditWBS:
                    return (m_Proj.ProjUI as ProjectUI).ShowTable("WBS");
            }
            return null;
        }

        /// <summary>Deletes the projects the user ticks and confirms, with their rows in every project table.</summary>
        public static object DeleteProjectAction()
        {
            // Works on the store of the instance services, whichever project is open.
            Datastore ds = exnServices.ExnAppServices.InstanceServices.ProjectsHostServices.Datastore;
            DataRow[] rows = ProjectFrm.SelectProjects("bbiDeleteX__Project", ds.CreateAndLoadDatatable("Projects", "Select * From Projects Order By ProjTitle"), true);
            // With nothing ticked no question is asked; only Yes goes on.
            if (rows.Length == 0 || MessageBox.Show(ilLIB.MainForm, R.RsrcMngr.GetStrRsrc("DeleteProjects"), R.RsrcMngr.GetStrRsrc("APP"),
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return false;
            // For each chosen project its rows are deleted from every table ProjectDomain.Tables
            // lists.
            foreach (DataRow r in rows)
                foreach (string t in ProjectDomain.Tables)
                    ds.ExecuteNonQuery("Delete From " + t + " Where ProjGID = @p0", r["ProjGID"]);
            return true;
        }
    }

    /// <summary>The pages of an open project in the main window's views container; also its (only) module.</summary>
    public class ProjectUI : IProjectUI, IModuleUI, INotificationClient
    {
        /// <summary>The columns each table's page shows (the key and ProjGID first; they are hidden).</summary>
        static readonly string[][] m_Columns =
        {
            new[] { "WBS", "WBSGID, ProjGID, Code, Description" },
            new[] { "Measurements", "MsrmntGID, ProjGID, WBSGID, Description, Formula, IsRebar, Quantity" },
            new[] { "Drawings", "DrawingGID, ProjGID, Name, FileName" },
            new[] { "MsrmntCategs", "CategGID, ProjGID, Name" },
            new[] { "ProjDFPs", "DFPGID, ProjGID, Name, Value" },
        };

        readonly IProjectDomainExt m_Proj;
        /// <summary>
        /// Null unless the MessageLog panel was shown; Log then writes nothing.
        /// </summary>
        TextBox m_Log;

        ProjectUI(IProjectDomainExt proj) { m_Proj = proj; }

        /// <summary>
        /// Opens the pages the main form's panel flags ask for, selects the first tab, hooks the
        /// tab change and registers for notifications; OnCloseProject undoes these last two.
        /// </summary>
        public static IProjectUI Create(Guid operationId, IProjectDomainExt proj, ProjectUISpec uiSpec)
        {
            ProjectUI ui = new ProjectUI(proj);
            ProjectPanel panels = MainOps.MainFrmOperations.Panels;
            if ((panels & ProjectPanel.WBSItemList) != 0) ui.ShowTable("WBS");
            // Either of the two flags is enough, as both are masked together.
            if ((panels & (ProjectPanel.Measurements | ProjectPanel.MeasurementView)) != 0) ui.ShowTable("Measurements");
            if ((panels & (ProjectPanel.View | ProjectPanel.Views)) != 0) ui.ShowTable("Drawings");
            if ((panels & ProjectPanel.MessageLog) != 0)
                ui.ShowPage("MessageLog", R.RsrcMngr.GetStrRsrc("TabMessageLog"),
                    ui.m_Log = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both });
            // The first tab is selected before PageChanged is hooked, so that handler does not run
            // for it.
            if (ui.DocsContainer.TabPages.Count > 0) ui.DocsContainer.SelectedTabPageIndex = 0;
            ui.DocsContainer.SelectedPageChanged += ui.PageChanged;
            NotificationsManager.AddNotificationClient(ui);
            return ui;
        }

        /// <summary>The header of the page left turns regular, the new page's bold and its control is activated.</summary>
        void PageChanged(object sender, TabPageChangedEventArgs e)
        {
            MainOps.MainFrmOperations.SetDocsContainerPageFocus(e.PrevPage, false);
            MainOps.MainFrmOperations.SetDocsContainerPageFocus(e.Page, true);
        }

        DataTable WBSCodes()
        {
            return m_Proj.Services.ProjectsHostServices.Datastore.CreateAndLoadDatatable("WBS", "Select WBSGID, Code From WBS Where ProjGID = @p0", m_Proj.ProjGID.ToString());
        }

        /// <summary>Shows the page of the project's rows of table.</summary>
        public TablePage ShowTable(string table)
        {
            // ShowPage names each tab by its table, so a second call finds and reuses the existing
            // page.
            XtraTabPage pg = DocsContainer.TabPages.FirstOrDefault(x => x.Name == table);
            TablePage page = pg != null ? pg.Controls[0] as TablePage : null;
            if (page == null)
            {
                // For WBS this gives "Select WBSGID, ProjGID, Code, Description From WBS Where
                // ProjGID = @p0"; the key comes first so TablePage gives new rows a Guid, and
                // First throws for a table not in m_Columns.
                page = new TablePage(m_Proj.Services.ProjectsHostServices.Datastore, table,
                    "Select " + m_Columns.First(c => c[0] == table)[1] + " From " + table + " Where ProjGID = @p0", m_Proj.ProjGID.ToString());
                // Every new row gets the open project's ProjGID.
                page.Defaults["ProjGID"] = m_Proj.ProjGID.ToString();
                if (table == "Measurements")
                {
                    IMainFrmOperations ops = MainOps.MainFrmOperations;
                    page.Defaults["IsRebar"] = 0;
                    // The WBSGID default is set only when the main form supplies a non-empty id.
                    if (ops.RebarElmntNewWBSId != Guid.Empty) page.Defaults["WBSGID"] = ops.RebarElmntNewWBSId.ToString();
                    // A rebar measurement is saved only with its WBS item.
                    page.CanSave = () =>
                    {
                        // Only added or changed rows count: a rebar row whose WBSGID is null or
                        // empty blocks the save, while untouched rows never do.
                        if (page.Table.Select("IsRebar = 1 And IsNull(WBSGID, '') = ''", "", DataViewRowState.Added | DataViewRowState.ModifiedCurrent).Length == 0) return true;
                        ilLIB.MsgBoxRsrc(ops.RebarSelectWBSMsg);
                        return false;
                    };
                    // The WBS item is shown and typed as its code (one no item has is refused, but for the new rows' group); the codes are read again with the rows.
                    DataTable codes = WBSCodes();
                    // Runs on each proposed WBSGID value: with codes {G1: "A1"}, typing "A1"
                    // stores G1; a null, the new rows' group id or a known WBSGID passes
                    // unchanged; "Z9" is reported through UnknownWBSCode.
                    void ToWBSGID(object s, DataColumnChangeEventArgs e)
                    {
                        if (e.Column.ColumnName != "WBSGID") return;
                        codes = WBSCodes();
                        object gid = codes.Rows.Cast<DataRow>().Where(r => r["Code"].Equals(e.ProposedValue)).Select(r => r["WBSGID"]).FirstOrDefault();
                        if (gid != null) e.ProposedValue = gid;
                        else if (e.ProposedValue != DBNull.Value && !e.ProposedValue.Equals(ops.RebarElmntNewWBSId.ToString())
                            && !codes.Rows.Cast<DataRow>().Any(r => r["WBSGID"].Equals(e.ProposedValue)))
                            ilLIB.MessageException(string.Format(R.RsrcMngr.GetStrRsrc("UnknownWBSCode"), e.ProposedValue));
                    }
                    // Reload replaces page.Table, so the handler is attached again after each
                    // binding below, removed first so it is never attached twice.
                    page.Table.ColumnChanging += ToWBSGID;
                    page.Grid.DataBindingComplete += (s, e) =>
                    {
                        // The codes are read again with each binding, so newly added WBS items are
                        // known.
                        codes = WBSCodes();
                        page.Grid.Columns["WBSGID"].HeaderText = ops.RebarElmntWBSCaption == null ? "WBS" : R.RsrcMngr.GetStrRsrc(ops.RebarElmntWBSCaption);
                        // The column can be edited only when the main form enables the WBS item.
                        page.Grid.Columns["WBSGID"].ReadOnly = !ops.RebarEnableWBSItem;
                        page.Table.ColumnChanging -= ToWBSGID;
                        page.Table.ColumnChanging += ToWBSGID;
                    };
                    page.Grid.CellFormatting += (s, e) =>
                    {
                        // Shows a WBSGID as its code; an id with no code shows as empty.
                        if (page.Grid.Columns[e.ColumnIndex].Name != "WBSGID" || e.Value == null || e.Value == DBNull.Value) return;
                        e.Value = codes.Rows.Cast<DataRow>().Where(r => r["WBSGID"].Equals(e.Value)).Select(r => r["Code"]).FirstOrDefault();
                        e.FormattingApplied = true;
                    };
                }
                page.Grid.DataBindingComplete += (s, e) =>
                {
                    // The first two columns, the key and ProjGID in m_Columns order, are hidden,
                    // as on every page.
                    foreach (DataGridViewColumn c in page.Grid.Columns) c.Visible = c.Index > 1;
                };
            }
            // The tab caption is the resource "Tab" plus the table name.
            ShowPage(table, R.RsrcMngr.GetStrRsrc("Tab" + table), page);
            return page;
        }

        public XtraTabControl DocsContainer { get { return MainOps.MainFrmOperations.ViewsContainer; } }
        public bool IsDrawing { get { return false; } }
        public IModuleUI ActiveModule { get { return this; } }
        public lncModules ModuleSpec { get; private set; } = lncModules.exnModuleNone;
        public bool IsDocking { get { return false; } }
        public void SetContainerWidth() { DocsContainer.Width = DocsContainer.Parent.ClientSize.Width; }

        public Control ActiveDocumentCtrl
        {
            // A page's control counts as active only while the container holds the focus and a
            // page is selected.
            get { return DocsContainer.ContainsFocus && DocsContainer.SelectedTabPage != null ? DocsContainer.SelectedTabPage.Controls[0] : null; }
        }

        /// <summary>The page's control takes its keys itself, as it holds the focus: none is left to handle here.</summary>
        public bool DoDocEvent(KeyEventArgs e) { return false; }

        public void SelectModule(lncModules module) { ModuleSpec = module; }

        public void CloseDocPages()
        {
            // A copy is iterated so the loop holds if disposing a page removes it from TabPages.
            foreach (XtraTabPage pg in DocsContainer.TabPages.ToArray()) pg.Dispose();
        }

        public void OnCloseProject()
        {
            DocsContainer.SelectedPageChanged -= PageChanged;
            DocsContainer.TabPages.Clear();
            m_Log = null;
            NotificationsManager.RemoveNotificationClient(this);
        }

        public void RefreshAll()
        {
            // Pages without a TablePage, such as the message log, are skipped; Reload drops any
            // unsaved edits.
            foreach (XtraTabPage pg in DocsContainer.TabPages)
                if (pg.Controls[0] is TablePage) (pg.Controls[0] as TablePage).Reload();
        }

        public void ShowPage(string name, string caption, Control content)
        {
            XtraTabPage pg = DocsContainer.TabPages.FirstOrDefault(x => x.Name == name);
            // The content is docked and added only when the tab is new; for an existing tab the
            // content argument is ignored and the tab is just selected.
            if (pg == null)
            {
                DocsContainer.TabPages.Add(pg = new XtraTabPage(caption) { Name = name });
                content.Dock = DockStyle.Fill;
                pg.Controls.Add(content);
            }
            DocsContainer.SelectedTabPage = pg;
        }

        public void Log(string text)
        {
            if (m_Log != null) m_Log.AppendText(text + Environment.NewLine);
        }

        public Guid NtfctnClientId { get; } = Guid.NewGuid();
        /// <summary>
        /// Notifications are grouped by the project's GID.
        /// </summary>
        public Guid NtfctnGroupId { get { return m_Proj.ProjGID; } }
        public NotificationClientClass NtfctnClass { get { return NotificationClientClass.ProjectView; } }

        public bool HandleNotification(INotificationMessage message)
        {
            ProjectDomainNotificationMessage msg = message as ProjectDomainNotificationMessage;
            // Only messages for this project are acted on, yet every message returns true.
            if (msg != null && msg.Code == ProjectDomainNotificationCode.RefreshAll && msg.ProjGID == m_Proj.ProjGID) RefreshAll();
            if (msg != null && msg.Code == ProjectDomainNotificationCode.NothingToDo && msg.ProjGID == m_Proj.ProjGID) ilLIB.MsgBoxRsrc("NothingToDo");
            return true;
        }
    }
}
