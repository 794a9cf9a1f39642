/*
 * Builds the main window from a static table. Each row of m_Layout names a ribbon page, a group
 * and the group's items. Pages are created the first time a row names them, and groups starting
 * with "MuM" appear only for the MuM product. Every item goes through AddItem, which sets its
 * resource caption and its category from m_Categories. BarMngr is then pointed at the ribbon's bar
 * manager. The body shows either the background picture or the views container, never both, and
 * PrepareControls later hands a given bar manager to BarMngr and the main-form operations.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraTab;
using exnLib;
using ILStandardLIB;
using ILVSLib;
using Licensing;

namespace evveLin
{
    /// <summary>The main window: the ribbon, the background picture and, with a project open, its views.</summary>
    public class EvveLinRBFrm : ilForm, IMainFrm
    {
        /// <summary>The ribbon: pages, their groups and the items of each (sub items: "name>item,item").</summary>
        static readonly string[][] m_Layout =
        {
            new[] { "File", "Project", "bbiNewProject", "bbiOpenProject", "bbiDeleteX__Project", "bbiRefresh__Project", "bbiEdit__ProjectInfo" },
            new[] { "File", "Exchange", "bbiImport__Project", "bbiExport__Project" },
            new[] { "File", "Database", "bbiSpecifyDB" },
            new[] { "File", "Exit", "bbiExit" },
            new[] { "Measurements", "ProjectData", "bbiFolderDrawing__DrawingsManagement", "bbiList__MeasurementCategs", "bbiProjectMeasurementParameters", "bbiWBSEdit" },
            new[] { "Measurements", "MuMWBS", "bbiWBSEdit__MuM", "bbiImport__MuMWBS", "bbiRefresh__MuMWBS" },
            new[] { "Measurements", "Calculate", "bbiCalculate", "bbiRecalc2d", "bbiRecalcRebars" },
            new[] { "Measurements", "Export", "bbiExportA__WBS>bbiWbsXls__ExportWBS" },
            new[] { "Measurements", "Module", "bbiModule__Select>" },
            new[] { "Library", "LibTables", "bbiLIBMeasurementsParams", "bbiLIBMeasurements", "bbiUnitAliases", "bbiLibShapes", "bbiRebarSizes", "bbiRebarData" },
            new[] { "Library", "TablesSpecs", "bbiMsrmnt2dTablesSpec>", "bbiRebarTablesSpec>" },
            new[] { "Library", "LibData", "bbiLibraryClear", "bbiLibraryExport", "bbiLibraryImport", "bbiMeasurementDrngParams" },
            new[] { "Tools", "Users", "bbiUsers", "bbiUserEdit", "bbiUserGroups" },
            new[] { "Tools", "Settings", "bbiSelectLanguage", "bbiAppearance>" },
            new[] { "Tools", "Help", "bbiHelp", "bbiManual", "bbiExportExnLog", "bbiAbout", "bbiTest" },
            new[] { "Tools", "MuMHelp", "bbiQtoElearning", "bbiQtoDownload" },
        };

        /// <summary>Items that need a signed-in user (APInput) or an open project (Project); the others are AppGeneral.</summary>
        static readonly Dictionary<string, BarMngrCateg> m_Categories = new Dictionary<string, BarMngrCateg>();

        static EvveLinRBFrm()
        {
            // Item names here match the first part of a layout entry, before any '>', plus the two
            // "add" items placed outside the layout.
            foreach (string n in new[] { "bbiNewProject", "bbiOpenProject", "bbiDeleteX__Project", "bbiImport__Project", "bbiUsers", "bbiUserEdit",
                "bbiUserGroups", "bbiLIBMeasurementsParams", "bbiLIBMeasurements", "bbiUnitAliases", "bbiLibShapes", "bbiRebarSizes", "bbiRebarData",
                "bbiMsrmnt2dTablesSpec", "bbiRebarTablesSpec", "bbiAddMsrmnt2dTableSpec", "bbiAddRebarTableSpec", "bbiLibraryClear",
                "bbiLibraryExport", "bbiLibraryImport", "bbiMeasurementDrngParams" })
                m_Categories[n] = BarMngrCateg.APInput;
            // Any name in neither list falls back to AppGeneral in AddItem.
            foreach (string n in new[] { "bbiExport__Project", "bbiEdit__ProjectInfo", "bbiRefresh__Project", "bbiFolderDrawing__DrawingsManagement",
                "bbiList__MeasurementCategs", "bbiProjectMeasurementParameters", "bbiWBSEdit", "bbiWBSEdit__MuM", "bbiImport__MuMWBS",
                "bbiRefresh__MuMWBS", "bbiCalculate", "bbiRecalc2d", "bbiRecalcRebars", "bbiExportA__WBS", "bbiWbsXls__ExportWBS", "bbiModule__Select" })
                m_Categories[n] = BarMngrCateg.Project;
        }

        public RibbonControl rbn;
        readonly RibbonStatusBar m_StatusBar;
        readonly PictureEdit m_PictureEdit = new PictureEdit();
        readonly XtraTabControl m_ViewsContainer = new XtraTabControl();

        protected IMainFrmOperations m_MainFrmOps { get { return MainOps.MainFrmOperations; } }

        public EvveLinRBFrm()
        {
            rbn = new RibbonControl();
            m_StatusBar = new RibbonStatusBar { Ribbon = rbn };
            bool mum = LicenseController.LicCtrl.IsMuMProduct;
            foreach (string[] g in m_Layout)
            {
                // For example, the groups "MuMWBS" and "MuMHelp" are left out unless the licence
                // is for the MuM product.
                if (!mum && g[1].StartsWith("MuM")) continue;
                // Pages are looked up by name, so the four "File" rows share one page.
                RibbonPage page = rbn.Pages[g[0]];
                if (page == null)
                    rbn.Pages.Add(page = new RibbonPage(ilStandardLIB.RsrcMngr.GetStrRsrc("Page" + g[0])) { Name = g[0] });
                RibbonPageGroup group = new RibbonPageGroup(ilStandardLIB.RsrcMngr.GetStrRsrc("Group" + g[1])) { Name = g[1] };
                page.Groups.Add(group);
                for (int i = 2; i < g.Length; i++)
                {
                    // "bbiExportA__WBS>bbiWbsXls__ExportWBS" splits into a sub item and its one
                    // child. "bbiModule__Select>" gives an empty second part, so it becomes a sub
                    // item with no children here.
                    string[] sub = g[i].Split('>');
                    // For the MuM product, New and Open project also become sub items, with no
                    // children added here.
                    bool isSub = sub.Length > 1 || (mum && (sub[0] == "bbiNewProject" || sub[0] == "bbiOpenProject"));
                    BarItem item = AddItem(isSub ? (BarItem)new BarSubItem() : new BarButtonItem(), sub[0]);
                    group.ItemLinks.Add(item);
                    if (sub.Length > 1 && sub[1] != "")
                        foreach (string s in sub[1].Split(','))
                            (item as BarSubItem).AddItem(AddItem(new BarButtonItem(), s));
                }
            }
            // The "add" items of the table-spec sub items are placed when those open.
            AddItem(new BarButtonItem(), "bbiAddMsrmnt2dTableSpec");
            AddItem(new BarButtonItem(), "bbiAddRebarTableSpec");
            // The status bar holds one static item, named for the current module.
            m_StatusBar.ItemLinks.Add(AddItem(new BarStaticItem(), "BarCurrentModule"));
            // This is set now so BarMngr has a manager before any PrepareControls call, which may
            // replace it.
            BarMngr.BarManager = BarManager;

            m_PictureEdit.Dock = DockStyle.Fill;
            m_ViewsContainer.Dock = DockStyle.Fill;
            m_ViewsContainer.Visible = false;
            // WinForms docks the last-added controls first. Adding the fill-docked views and
            // picture before the status bar and ribbon leaves them only the space the other two
            // don't take.
            Controls.Add(m_ViewsContainer);
            Controls.Add(m_PictureEdit);
            Controls.Add(m_StatusBar);
            Controls.Add(rbn);
            Size = new Size(1024, 720);
            KeyPreview = true;
            // The operations may not be set yet when the form first activates, hence the null
            // checks.
            Activated += (s, e) => { if (m_MainFrmOps != null) m_MainFrmOps.DoOnActivate(); };
            Deactivate += (s, e) => { if (m_MainFrmOps != null) m_MainFrmOps.DoOnDeactivate(); };
        }

        public EvveLinRBFrm(Guid operationId, ProjectUISpec uiSpec) : this() { }

        BarItem AddItem(BarItem item, string name)
        {
            item.Name = name;
            item.Caption = ilStandardLIB.RsrcMngr.GetStrRsrc(name);
            item.Hint = item.Caption;
            BarMngrCateg categ;
            // The category is stored by its enum name. For example, "bbiCalculate" gets "Project"
            // and "bbiHelp" gets "AppGeneral".
            item.Category = new BarManagerCategory((m_Categories.TryGetValue(name, out categ) ? categ : BarMngrCateg.AppGeneral).ToString());
            rbn.Items.Add(item);
            return item;
        }

        public BarManager BarManager { get { return rbn.Manager; } }
        public IEnumerable<BarItem> BarItems { get { return rbn.Items; } }
        public PictureEdit PictureEdit { get { return m_PictureEdit; } }
        public XtraTabControl ViewsContainer { get { return m_ViewsContainer; } }
        public bool LayoutRestoredFromRegistry { get { return LayoutRestored; } }

        public virtual void SetFormCaption(string caption) { Text = caption; }

        /// <summary>A message of the host program (child mode).</summary>
        public virtual void HandleClientMessage(int msgId, string message) { }

        public void SetFormIcon(Icon icon)
        {
            if (icon != null) Icon = icon;
        }

        public void SetFormPicture(bool showPicture)
        {
            // Picture and views are always opposite, so with a project shown the picture is
            // hidden.
            m_PictureEdit.Visible = showPicture;
            m_ViewsContainer.Visible = !showPicture;
        }

        /// <summary>Applies the skin, hands the bar manager to BarMngr and lets the operations add their buttons.</summary>
        public override void PrepareControls(BarManager barManager = null, object layout = null, string rsrcFormName = null, bool main = false)
        {
            base.PrepareControls(barManager, layout, rsrcFormName, main);
            // Without a bar manager, the base preparation is all that runs and BarMngr keeps the
            // ribbon's manager.
            if (barManager == null) return;
            BarMngr.BarManager = barManager;
            // PrepareButtons runs after BarMngr is repointed, so any buttons it adds use the new
            // manager.
            m_MainFrmOps.PrepareButtons(this, barManager);
        }
    }
}
