/*
 * Drives the main window: it picks a product-specific operations object from the license,
 * publishes it through MainOps, and then handles sign-in, datastore switching, opening, creating
 * and closing projects, ribbon button visibility and enabled state, and the window caption and
 * background. The current project is held in m_Proj. Only OnOpenProject sets it, run when an
 * OpenProject or NewProject notification arrives, and CloseProject clears it; button and caption
 * refreshes read it. The constructor registers the instance as a notification client, and
 * HandleNotification routes incoming codes to OnOpenProject, SetProjData, SetButtons,
 * CloseProjectView and CloseMainFrm. Init must run before CloseProject or SetCurrentModule,
 * because both use the actions object that Init attaches.
 */
#region USING DIRECTIVES

using System;
using System.Windows.Forms;
using System.Data;
using System.Drawing;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.Utils;
using DevExpress.XtraTab;
using DevExpress.XtraGrid;

using exnLib;
using exnServices = exnLib.exnServices.ExnAppServices;
using exnProject;
using exnProjectUI;
using ILVSLib;
using Licensing;

using ILStandardLIB;

#endregion

namespace evveLin
{
    /// <summary>
    /// Class MainFrmOperations.
    /// </summary>
    public class MainFrmOperations : IMainFrmOperations, ILVSLib.INotificationClient
    {
        #region Public Class Methods

        /// <summary>
        /// Init method.
        /// </summary>
        /// <param name="mainFrm">Reference to the main window.</param>
        /// <param name="uiSpec">Operations on objects.</param>
        public static void Init(Guid operationId, IMainFrm mainFrm, ProjectUISpec uiSpec)
        {
            // Exactly one implementation is chosen, checked in a fixed order. A license that
            // reports the MuM product gets mumAppOperations even if the AMP or Ace flags are also
            // set, and the base class is used only when none of the product checks match.
            IMainFrmOperations mainFrmOperations = null;

            if (LicenseController.LicCtrl.IsMuMProduct)
                mainFrmOperations = new mumAppOperations(operationId, mainFrm, uiSpec);
            else if (LicenseController.LicCtrl.IsAMPHYMProduct || LicenseController.LicCtrl.IsAMPKHYMProduct)
                mainFrmOperations = new ampAppOperations(operationId, mainFrm, uiSpec);
            else if (LicenseController.LicCtrl.IsAceProduct)
                mainFrmOperations = new aceAppOperations(operationId, mainFrm, uiSpec);
            else
                mainFrmOperations = new MainFrmOperations(operationId, mainFrm, uiSpec);

            // Event handlers are wired before the special-operations object is attached, so an
            // override of SetEventHandlers must not rely on MainFrmSpecialOperations. A form that
            // is neither EvveLinRBChildFrm nor EvveLinRBFrm leaves it null.
            mainFrmOperations.SetEventHandlers();
            if (mainFrm is EvveLinRBChildFrm)
                mainFrmOperations.MainFrmSpecialOperations = new MainChildFrmSpecialOperations(mainFrmOperations);
            else if (mainFrm is EvveLinRBFrm)
                mainFrmOperations.MainFrmSpecialOperations = new MainFrmSpecialOperations(mainFrmOperations);
            
            
            // Publishing through MainOps makes this instance reachable from elsewhere. The cast
            // back to MainFrmOperations lets this static method set the private actions property,
            // which starts with no current module selected.
            exnLib.MainOps.MainFrmOperations = mainFrmOperations;
            (MainOps.MainFrmOperations as MainFrmOperations).m_MainFrmActions = new MainFrmActions(operationId, mainFrm);
            (MainOps.MainFrmOperations as MainFrmOperations).m_MainFrmActions.SetCurrentModule(null);
        }
        #endregion

        #region Constants

        /// <summary>
        /// Resource key read by PrepareFormCaption as the AMP product's window caption.
        /// </summary>
        private const string tr_en_FormCaption = "EvveLinFrm.Text__TR_EN";

        #endregion

        #region Properties

        /// <summary>
        /// Gets the notification client ID
        /// </summary>
        public Guid NtfctnClientId
        {
            // These three members are fixed values required by INotificationClient and do not
            // depend on instance state.
            get { return Guid.Empty; }
        }

        public Guid NtfctnGroupId
        {
            get { return Guid.Empty; }
        }

        public ILVSLib.NotificationClientClass NtfctnClass
        {
            get { return ILVSLib.NotificationClientClass.eReserved; }
        }

        /// <summary>
        /// Set only by Init, after construction. CloseProject and SetCurrentModule call it without
        /// a null check, so an instance created without Init fails there.
        /// </summary>
        private MainFrmActions m_MainFrmActions { get; set; }

        /// <summary>
        /// Tab for docking views.
        /// </summary>
        public XtraTabControl ViewsContainer { get { return MainFrm.ViewsContainer; } }

        /// <summary>Project data</summary>
        public IProjectDomainExt Proj { get { return m_Proj; } }

        public IMainFrm MainFrm { get; set; }

        /// <summary>
        /// Null when MainFrm is not a WinForms Form. CloseMainFrm uses it without a check.
        /// </summary>
        private System.Windows.Forms.Form m_Form { get { return MainFrm as System.Windows.Forms.Form; } }

        public IMainFrmSpecialOperations MainFrmSpecialOperations { get; set; }

        /// <summary>Gets whether a drawing command is active.</summary>
        public bool IsDrawing
        {
            get
            {
                // Reports false when no project is open or its UI has not yet been created, which
                // OnOpenProject does only after Proj is set.
                return Proj != null && Proj.ProjUI != null && Proj.ProjUI.IsDrawing;
            }
        }

        /// <summary>
        /// Set from the result of SignInFrm.SignIn in InitSpec and AfterLoad. SetButtons uses it to
        /// enable the APInput category.
        /// </summary>
        public bool UserIsLogged { get; set; }

        public bool DBDefined
        {
            get 
            {
                // The result is false only when a datastore spec exists, names a server and has no
                // database name. A null spec or a spec with no server name counts as defined. For
                // example, ServerName "srv" with an empty DBName gives false.
                ILVSLib.Datastores.DatastoreSpecBase dsSpec = exnServices.ExnDataStores.Proj;
                if (dsSpec != null && !string.IsNullOrEmpty(dsSpec.ServerName) && string.IsNullOrEmpty(dsSpec.DBName)) return false;

                return true; 
            }
        }

        /// <summary>
        /// Product subclasses override these defaults; the base enables WBS items for rebar and
        /// leaves the caption and new-WBS id unset.
        /// </summary>
        public virtual bool RebarEnableWBSItem { get { return true; } }
        public virtual string RebarSelectWBSMsg { get { return "SelectWBSItem"; } }
        public virtual string RebarElmntWBSCaption { get { return null; } }
        public virtual Guid RebarElmntNewWBSId { get { return Guid.Empty; } }
        /// <summary>
        /// Flags combined with bitwise OR select which project panels are shown; subclasses can
        /// return a different set.
        /// </summary>
        public virtual ProjectPanel Panels
        {
            get { return ProjectPanel.WBSItemList | ProjectPanel.View | ProjectPanel.Views | ProjectPanel.MessageLog | ProjectPanel.Measurements | ProjectPanel.MeasurementView; }
        }

        #endregion

        #region Protected and Private Members

        /// <summary>
        /// Passed to every project action and to ProjectUI.Create so they work under the same
        /// operation id.
        /// </summary>
        private Guid m_OperationId;

        /// <summary>
        /// Passed unchanged to ProjectUI.Create when a project opens.
        /// </summary>
        private ProjectUISpec m_ProjectUiSpec = ProjectUISpec.None;

        /// <summary>
        /// When true, SetButtonsVisibility returns at once. This class only initializes it to
        /// false; subclasses can set it.
        /// </summary>
        protected bool ButtonVisibilitySet = false;

        /// <summary>
        /// Written only through SetProj, from OnOpenProject and CloseProject.
        /// </summary>
        private IProjectDomainExt m_Proj = null;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="mainFrm">Reference to the main window.</param>
        /// <param name="uiSpec">Operations on objects.</param>
        public MainFrmOperations(Guid operationId, IMainFrm mainFrm, ProjectUISpec uiSpec)
        {
            MainFrm          = mainFrm;
            m_ProjectUiSpec = uiSpec;
            m_OperationId    = operationId;

            // Register clients to notification manager.
            ILVSLib.Notifications.NotificationsManager.AddNotificationClient(this);
        }
        /// <summary>Checks if views container has focus as a whole</summary>
        private bool IsDocsContainerFocused()
        {
            // Reports false when no project UI exists, so the tab font changes on activation are
            // skipped without a project.
            if (Proj != null && Proj.ProjUI != null) return Proj.ProjUI.DocsContainer.ContainsFocus;
            return false;
        }
        /// <summary>Sets bold font on the selected tab</summary>
        public void DoOnActivate()
        {
            // Only the selected tab is changed, and only when focus is inside the documents
            // container.
            if (IsDocsContainerFocused()) 
                SetDocsContainerPageFocus(Proj.ProjUI.DocsContainer.SelectedTabPage, true);
        }
        /// <summary>Sets regular font on the selected tab</summary>
        public void DoOnDeactivate()
        {
            if (IsDocsContainerFocused())
                SetDocsContainerPageFocus(Proj.ProjUI.DocsContainer.SelectedTabPage, false);
        }
        /// <summary>Sets project upon open.</summary>
        private void SetProj(IProjectDomainExt proj)
        {
            m_Proj = proj;
        }
        /// <summary>
        /// Matches names case-insensitively against the name BarMngr gives the item. Returns null
        /// when the form has no bar items or no name matches.
        /// </summary>
        public BarItem GetBarItem(BarMngrItem item)
        {
            if (MainFrm.BarItems != null)
            {
                foreach (BarItem barItem in MainFrm.BarItems)
                    if (String.Compare(barItem.Name, BarMngr.ItemName(item), true) == 0) return barItem;
            }
            return null;
        }

        /// <summary>
        /// A group stays visible only if at least one of its linked items has Visibility Always,
        /// and a page stays visible only if at least one of its groups does. For example, a page
        /// whose groups hold only hidden items is hidden as a whole. A group with no links is
        /// hidden.
        /// </summary>
        private void SetPagesGroupsVisibility()
        {
            // Assumes MainFrm is an EvveLinRBFrm; any other form makes the cast null and the loop
            // throws.
            foreach (RibbonPage page in (MainFrm as EvveLinRBFrm).rbn.Pages)
            {
                // Starts true and is cleared by the first always-visible item found on this page.
                bool allGroupsVisible = true;
                foreach (RibbonPageGroup pgGroup in page.Groups)
                {
                    // Despite its name, true here means no visible item has been found yet in this
                    // group.
                    bool isContainerVisible = true;
                    foreach (BarItemLink link in pgGroup.ItemLinks)
                    {
                        if (link.Item.Visibility == BarItemVisibility.Always)
                        {
                            isContainerVisible = false;
                            allGroupsVisible = false;
                            break;
                        }
                    }
                    // Inverted because isContainerVisible records the absence of visible items.
                    pgGroup.Visible = !isContainerVisible;
                }
                page.Visible = !allGroupsVisible;
            }
        }

        /// <summary>
        /// Empty hook in the base class; product subclasses override it.
        /// </summary>
        public virtual void PrepareButtons(object sender, BarManager bm)
        {
        }
        /// <summary>
        /// Sets each ribbon item's visibility from license features, application flags and product
        /// type, then hides empty groups and pages. SetButtons calls it before computing enabled
        /// states.
        /// </summary>
        public virtual void SetButtonsVisibility()
        {
            if (ButtonVisibilitySet) return;

            // Exit is shown only when the application is not stand-alone and exiting is enabled.
            BarMngr.SetBarItemVisibility(BarMngrItem.Exit, !ilLIB.AppFlags.IsStandAlone && ilLIB.AppFlags.EnableExit);

            BarMngr.SetBarItemVisibility(BarMngrItem.HydrostaticCurves, LicenseController.FeatureSupported(LicenseController.CustomMeasurements));
            BarMngr.SetBarItemVisibility(BarMngrItem.Stability, LicenseController.FeatureSupported(LicenseController.CustomMeasurements));
            BarMngr.SetBarItemVisibility(BarMngrItem.Others, LicenseController.FeatureSupported(LicenseController.CustomMeasurements));

            // Database and project-management items appear only in stand-alone mode, and each also
            // honors its own hide or disable flag.
            BarMngr.SetBarItemVisibility(BarMngrItem.DBLogin, !AppSpec.Flags.HideDBOps && ilLIB.AppFlags.IsStandAlone);
            BarMngr.SetBarItemVisibility(BarMngrItem.NewProject, !AppSpec.Flags.HideNewProject && ilLIB.AppFlags.IsStandAlone && !ilLIB.AppFlags.DisableNewProject);
            BarMngr.SetBarItemVisibility(BarMngrItem.DeleteProject, !ilLIB.AppFlags.DisableDeleteProject && ilLIB.AppFlags.IsStandAlone);
            BarMngr.SetBarItemVisibility(BarMngrItem.OpenProject, !AppSpec.Flags.HideOpenProject && ilLIB.AppFlags.IsStandAlone);
            BarMngr.SetBarItemVisibility(BarMngrItem.EditUsers, !ilLIB.AppFlags.DisableUsersEdit && ilLIB.AppFlags.UserIsAdmin);
            BarMngr.SetBarItemVisibility(BarMngrItem.CreateDownloadUserLogin, !ilLIB.AppFlags.DisableUsersEdit);
            // Import and export are hidden for a single-user datastore. This reads
            // ExnDataStores.Proj without a null check.
            BarMngr.SetBarItemVisibility(BarMngrItem.ImportProject, !exnServices.ExnDataStores.Proj.IsSingleUser && !ilLIB.AppFlags.DisableImportProject);
            BarMngr.SetBarItemVisibility(BarMngrItem.ExportProject, !exnServices.ExnDataStores.Proj.IsSingleUser && !ilLIB.AppFlags.DisableExportProject);
            BarMngr.SetBarItemVisibility(BarMngrItem.About, ilLIB.AppFlags.ShowAboutForm);

            BarMngr.SetBarItemVisibility(BarMngrItem.EditProjectInfo, !AppSpec.Flags.HideEditProjectInfo);
            BarMngr.SetBarItemVisibility(BarMngrItem.SelectLanguage, !AppSpec.Flags.HideSelectLanguage);

            // This is the product flag. The isMuM value further down asks instead whether the MUM
            // module is available in the license, so the two can differ.
            bool isMuMProduct = LicenseController.LicCtrl.IsMuMProduct;
            BarMngr.SetBarItemVisibility(BarMngrItem.EditWPs, LicenseController.FeatureSupported(LicenseController.WPs) && !AppSpec.Flags.HideWPsEdit && !isMuMProduct);
            BarMngr.SetBarItemVisibility(BarMngrItem.ImportUpdateWPs, LicenseController.FeatureSupported(LicenseController.WPs));
            BarMngr.SetBarItemVisibility(BarMngrItem.ViewIfc, isMuMProduct);

            BarMngr.SetBarItemVisibility(BarMngrItem.DataImport, isMuMProduct);
            BarMngr.SetBarItemVisibility(BarMngrItem.ColaBatchDataImport, isMuMProduct);
            BarMngr.SetBarItemVisibility(BarMngrItem.BatchDataImport, isMuMProduct);

            BarMngr.SetBarItemVisibility(BarMngrItem.GraphicalReports, ilLIB.ExtensionServicesExtEnabled("NU_elktrExtId", "NU_9B4194A9-1632-48A6-B434-D422DBA81CC9") && ilLIB.AppFlags.UserIsAdmin);

            BarMngr.SetBarItemVisibility(BarMngrItem.UsersHelp, !AppSpec.Flags.HideHelp);
            BarMngr.SetBarItemVisibility(BarMngrItem.UsersManual, !AppSpec.Flags.HideManual);

            // Report and export items tied to the MUM module follow module availability, not the
            // product type.
            bool isMuM = LicenseController.LicCtrl.ModuleIsAvailable(Activatar.lncModules.lncModMUM);
            BarMngr.SetBarItemVisibility(BarMngrItem.ExportReport2dmeTitleBlock,isMuM);
            BarMngr.SetBarItemVisibility(BarMngrItem.DoBiq, isMuM);
            BarMngr.SetBarItemVisibility(BarMngrItem.ExportReport2dmeAll, isMuM);
            BarMngr.SetBarItemVisibility(BarMngrItem.BaseOnActualUnits, isMuM);
            // Must come after BaseOnActualUnits is set on the line above, because it reads the
            // visibility just assigned. BaseOnGenerics is read as it currently stands.
            BarMngr.SetBarItemVisibility(BarMngrItem.CliprTogDataVis, BarMngr.IsVisible(BarMngrItem.BaseOnGenerics) || BarMngr.IsVisible(BarMngrItem.BaseOnActualUnits));
            BarMngr.SetBarItemVisibility(BarMngrItem.Report2dmeSepNW, !isMuM);
            BarMngr.SetBarItemVisibility(BarMngrItem.Report2dmeSave, isMuM);
            BarMngr.SetBarItemVisibility(BarMngrItem.Report2dmeSaveAs, isMuM);
            // These items are always hidden by the base class; a subclass can show them in an
            // override.
            BarMngr.SetBarItemVisibility(BarMngrItem.Report2dmeExcelFinalDocs, false);
            BarMngr.SetBarItemVisibility(BarMngrItem.Report2dmeSepNW2, false);
            BarMngr.SetBarItemVisibility(BarMngrItem.Report2dmeExcelTemplate, false);
            BarMngr.SetBarItemVisibility(BarMngrItem.ExportReportComparisonMuM, false);
            BarMngr.SetBarItemVisibility(BarMngrItem.AceExternalImport, false);

            // The module switch buttons appear only when more than one module is licensed. With a
            // single module, both are hidden.
            int modsAvailable = LicenseController.LicCtrl.ModulesAvailable(LicenseController.appCodeExn);
            BarMngr.SetBarItemVisibility(BarMngrItem.ShowPrimaryModule, modsAvailable > 1);
            BarMngr.SetBarItemVisibility(BarMngrItem.ShowSecondaryModule, modsAvailable > 1);

            // Shown only in developer mode.
            BarMngr.SetBarItemVisibility(BarMngrItem.ModuleSpecificTests, ilLIB.DevMode);

            // Runs last because it reads the item visibilities set above.
            SetPagesGroupsVisibility();
        }
        /// <summary>
        /// Refreshes visibility, then enabled state. While a drawing command is active, only
        /// visible items in the AppGeneral category stay enabled. Otherwise every visible item is
        /// first enabled, and the rules below then narrow that.
        /// </summary>
        public virtual void SetButtons()
        {
            // With no bar items there is nothing to update, so visibility is not refreshed either.
            if (MainFrm.BarItems == null) return;

            SetButtonsVisibility();
            foreach (BarItem barItem in MainFrm.BarItems)
                if (barItem.Visibility == BarItemVisibility.Always) barItem.Enabled = !IsDrawing
                    || barItem.Category.Name == BarMngrCateg.AppGeneral.ToString();

            // Exit is handled separately so it is blocked during drawing even though it may be in
            // the AppGeneral category.
            BarMngr.SetBarItemEnabled(BarMngrItem.Exit, !IsDrawing);

            // Reached only when not drawing, so every visible item was just set to enabled. The
            // loops below can only disable items.
            if (!IsDrawing)
            {
                // DXBars SET ENABLED STATE
                foreach (BarMngrCateg categ in Enum.GetValues(typeof(BarMngrCateg)))
                {
                    // APInput items require a signed-in user and Project items require an open
                    // project. Items in other categories keep the enabled state set above.
                    foreach (BarItem barItem in MainFrm.BarItems)
                        if (barItem.Visibility == BarItemVisibility.Always && barItem.Category.ToString()
                            == categ.ToString())
                            if (categ.ToString() == BarMngrCateg.APInput.ToString()) barItem.Enabled = UserIsLogged;
                            else if (categ.ToString() == BarMngrCateg.Project.ToString()) barItem.Enabled = m_Proj != null;
                }

                // Reads NewProject's enabled state as computed above, so this must follow the
                // category loop. When the database name is missing, DBDefined makes all four
                // project database operations disabled together.
                bool dbOpsEnabled = BarMngr.IsEnabled(BarMngrItem.NewProject) && DBDefined;
                BarMngr.SetBarItemEnabled(BarMngrItem.NewProject, dbOpsEnabled);
                BarMngr.SetBarItemEnabled(BarMngrItem.OpenProject, dbOpsEnabled);
                BarMngr.SetBarItemEnabled(BarMngrItem.DeleteProject, dbOpsEnabled);
                BarMngr.SetBarItemEnabled(BarMngrItem.ImportProject, dbOpsEnabled);

                // Data import needs a project that has ProjType 1 or an empty WBS.
                BarMngr.SetBarItemEnabled(BarMngrItem.DataImport, m_Proj != null && (m_Proj.ProjType == 1 || m_Proj.EmptyWBS));
                // Must follow the DataImport line because it copies that item's enabled state.
                BarMngr.SetBarItemEnabled(BarMngrItem.ColaBatchDataImport, BarMngr.IsEnabled(BarMngrItem.DataImport));
                BarMngr.SetBarItemEnabled(BarMngrItem.ViewIfc, m_Proj != null && m_Proj.ProjType == 0);

                // Module-specific items are updated only when a project UI has an active module;
                // otherwise they keep their previous state.
                if (Proj != null && Proj.ProjUI != null && Proj.ProjUI.ActiveModule != null)
                {
                    BarMngr.SetBarItemEnabled(BarMngrItem.AmpSettingDIN, Proj.ProjUI.ActiveModule.ModuleSpec == Activatar.lncModules.lncModAMPHYM);
                    BarMngr.SetBarItemEnabled(BarMngrItem.Report2dmeSaveAs, Proj.ProjUI.ActiveModule.ModuleSpec == Activatar.lncModules.lncModMUM);
                }
            }
        }
        /// <summary>
        /// Writes the datastore choice into the application settings and saves them.
        /// </summary>
        private void StoreConnection(HostServices.DatastoreSpec dsSpec)
        {
            // In advanced mode it builds a SQL Server connection string. Windows authentication
            // uses a trusted connection. Otherwise the user id and the password are included, with
            // the password passed through ilStandardLIB.Encrypt before it is stored.
            if (dsSpec.AppMode == HostServices.ApplicationMode.eAdvanced)
            {
                if (dsSpec.SQLServerAuthentication == ILVSLib.Datastores.SQLServerAuthenticationMode.eWindows)
                    ilAppSettings.AppSettings.ConnectionString = string.Format("Data Source={0};Initial catalog={1};Trusted_Connection=True",
                        dsSpec.ServerName, dsSpec.DBName);
                else
                    ilAppSettings.AppSettings.ConnectionString = string.Format("Data Source={0};Initial catalog={1};User Id={2};Password={3}",
                        dsSpec.ServerName, dsSpec.DBName, dsSpec.ServerUserId, ILStandardLIB.ilStandardLIB.Encrypt(dsSpec.ServerPassword,
                        ilLIB.pswrdEncryptionKey));

                // Datastore is set to 1 for advanced mode and to 2 for any other mode.
                ilAppSettings.AppSettings.Datastore = 1;
            }
            else
                ilAppSettings.AppSettings.Datastore = 2;

            // Save runs in both branches, so the Datastore value always persists.
            ilAppSettings.AppSettings.Save();
        }

        /// <summary>
        /// Switches to a new datastore only when it differs from the current one. In both cases it
        /// ends by refreshing the buttons and the caption.
        /// </summary>
        public void InitSpec(HostServices.DatastoreSpec dsSpec)
        {
            // A null spec is ignored entirely, with no button or caption refresh.
            if (dsSpec == null) return;

            if (!dsSpec.IsSame(exnServices.ExnDataStores.Proj))
            {
                  // A temporary service set built only from the new spec tests the connection
                  // before any global state is changed.
                  HostServices.ExnDataStores dataStoreDef = new HostServices.ExnDataStores { Proj = dsSpec };
                  HostServices.Services lclSvcs           = new HostServices.Services( dataStoreDef );
                  Cursor currCursor = Cursor.Current;
                try
                {
                  Cursor.Current  = Cursors.WaitCursor;
                  // An invalid connection returns here. The finally block still restores the
                  // cursor, and nothing is initialized, stored or refreshed.
                  if ( !lclSvcs.ProjectsHostServices.ConnectionIsValid() ) { return; }
                }
                finally
                {
                    Cursor.Current = currCursor;
                }

                // A non-empty result string is the error text and is reported through
                // MessageException.
                string result = exnLib.exnServices.Initialize(dsSpec, true);
                if (result != "") ilLIB.MessageException(result);

                // The connection is saved only after the services have been initialized with the
                // new spec.
                StoreConnection(dsSpec);

                // Login
                ilLIB.AppFlags.UserGID = new Guid().ToString();
                // UserGID is reset before a fresh sign-in against the new datastore.
                // Application.Exit returns to its caller, so the button and caption refresh below
                // still run after a failed sign-in.
                if (!(UserIsLogged = SignInFrm.SignIn(MainFrm))) Application.Exit();
            }

            // Also reached when the spec matches the current datastore, so calling InitSpec with
            // an unchanged spec just refreshes the UI.
            SetButtons();

            MainFrm.SetFormCaption(PrepareFormCaption(""));
        }
        /// <summary>Create New Project</summary>
        public bool NewProject()
        {
            // If the current project refuses to close, for example during a drawing command,
            // nothing is created.
            if (!CloseProject()) return false;

            // The library is loaded before the action runs.
            InitLibrary();

            NewProjectActionParameters actParams = new NewProjectActionParameters()
            {
                dsSpec = exnServices.ExnDataStores.Proj
            };
            exnLib.exnBaseAction action = new exnProjectUI.NewProjectAction(m_OperationId);
            // On failure, the buttons are reset to the no-project state with an empty project id.
            if (!action.PerformAction(actParams))
            {
                ILVSLib.Notify.SetButtons(Guid.Empty);
                return false;
            }

            // Only success is returned. m_Proj is set only by OnOpenProject, which
            // HandleNotification runs for a NewProject or OpenProject notification.
            return true;
        }
        /// <summary>Open Project</summary>
        public bool OpenProject(string filename, string projSpec = null) {
            // Closes the current project first, as NewProject does.
            if (!CloseProject()) return false;

            InitLibrary();

            // An empty or null filename asks the action to let the user pick a project.
            OpenProjectActionParameters actParams = new OpenProjectActionParameters() {
                SelectProject = string.IsNullOrEmpty(filename)
            };

            actParams.ProjSpec = projSpec;
            actParams.dsSpec = exnServices.ExnDataStores.Proj;
            // The filename is written onto the spec from ExnDataStores.Proj before the action
            // receives it.
            actParams.dsSpec.Filename = filename;
            exnLib.exnBaseAction action = new exnProjectUI.OpenProjectAction(m_OperationId);
            
            // Failure resets the buttons to the no-project state.
            if (!action.PerformAction(actParams))
            {
                ILVSLib.Notify.SetButtons(Guid.Empty);
                return false;
            }

            return true;
        }
        /// <summary>
        /// Order matters. SetProj runs first so InitProject builds the caption from this project.
        /// The project UI is created after that, so IsDrawing and the document pages exist only
        /// from then on.
        /// </summary>
        protected virtual void OnOpenProject(IProjectDomainExt proj)
        {
            SetProj(proj);

            Cursor currCursor = Cursor.Current;
            try
            {
                Cursor.Current = Cursors.WaitCursor;

                // Sets the caption and hides the form picture while a project is open.
                InitProject();

                ///** Instantiate Project UI */
                Proj.ProjUI = exnProjectUI.ProjectUI.Create(m_OperationId, Proj, m_ProjectUiSpec);

                // Sent again after the project UI exists, so listeners can enable items that
                // depend on it.
                ILVSLib.Notify.SetButtons(Proj.ProjGID);
            }
            finally
            {
                Cursor.Current = currCursor;
            }
        }
        /// <summary>
        /// Signs the user in once the main form has loaded. When AppSpec hides the Open Project
        /// command, it then opens a project directly without a selection dialog.
        /// </summary>
        public void AfterLoad()
        {
            // Exits when sign-in fails, and returns so that no project is opened for a user who
            // did not sign in.
            if (!(UserIsLogged = SignInFrm.SignIn(MainFrm))) { Application.Exit(); return; }
            else
            {
                // An empty project id is sent when no project is open.
                ILVSLib.Notify.SetButtons(Proj == null? Guid.Empty : Proj.ProjGID);
                MainFrm.SetFormCaption(PrepareFormCaption(""));
            }

            /// Load first project.
            if (AppSpec.Flags.HideOpenProject)
            {
                // SelectProject false skips the project picker, and the current datastore spec is
                // used as it stands.
                OpenProjectActionParameters actParams = new OpenProjectActionParameters() { SelectProject = false };
                actParams.dsSpec = exnServices.ExnDataStores.Proj;

                exnLib.exnBaseAction action = new exnProjectUI.OpenProjectAction(m_OperationId);
                // If that automatic open fails, the main form is closed without setting a dialog
                // result.
                if (!action.PerformAction(actParams)) CloseMainFrm(false);
            }
        }
        /// <summary>
        /// Returns false and leaves everything as it was if CloseProjectAction refuses. Otherwise
        /// it clears the project, resets the buttons, removes the temporary path and clears the
        /// current module.
        /// </summary>
        public bool CloseProject()
        {
            // Proj may be null here; CloseProjectAction receives it either way.
            CloseProjectActionParameters actParams = new CloseProjectActionParameters() { Proj = Proj };

            exnLib.exnBaseAction action = new exnProject.CloseProjectAction(m_OperationId, null);
            if (!action.PerformAction(actParams)) return false;

            // m_Proj is cleared only after the action succeeds, so a refused close keeps the
            // project open.
            SetProj(null);

            ILVSLib.Notify.SetButtons(Guid.Empty);

            DeleteTempPath();
            // Requires Init to have set m_MainFrmActions.
            m_MainFrmActions.SetCurrentModule(null);
            return true;
        }
        /// <summary>
        /// Empty hooks in the base class; product subclasses supply the behavior.
        /// </summary>
        public virtual void DeleteTempPath()
        {
        }
        public virtual void SetEventHandlers()
        {
        }
        public virtual void ImportUpdateWBS(bool isImport)
        {
        }
        /// <summary>
        /// The base class reports that it did not handle an illegal login.
        /// </summary>
        public virtual bool HandleIllegalLogin()
        {
            return false;
        }
        /// <summary>Loads the library data.</summary>
        public void InitLibrary()
        {
            // The previous cursor is restored in finally even if the library read throws.
            Cursor currCursor = Cursor.Current;
            try
            {
                  Cursor.Current = Cursors.WaitCursor;

                  // Reading UnitAliases is the only work done inside the wait-cursor block.
                  System.Data.DataTable aliases = exnServices.Lib.UnitAliases;
            }
            finally
            {
                Cursor.Current = currCursor;
            }
        }
        /// <summary>
        /// Sets application icon and app bg image
        /// </summary>
        /// <param name="backgroundImage">Background PictureEdit control</param>
        /// <param name="icon">Application icon</param>
        public System.Drawing.Icon SetBackgroundAndIcon(PictureEdit backgroundImage, System.Drawing.Icon icon)
        {
            // The image is cleared first, so the AMP branch, which sets no new image, leaves the
            // background empty as well as hidden.
            backgroundImage.Image = null;
            // The incoming icon is replaced in every branch, so callers must use the returned
            // icon.
            if (LicenseController.LicCtrl.IsAMPProduct)
            {
                icon = (Icon)ILStandardLIB.ilStandardLIB.RsrcMngr.GetObject("KM");
                backgroundImage.Visible = false;
            }
            else if (LicenseController.LicCtrl.IsMuMProduct)
            {
                icon = (Icon)ILStandardLIB.ilStandardLIB.RsrcMngr.GetObject("QTOBooster");
                backgroundImage.Image = (Bitmap)ILStandardLIB.ilStandardLIB.RsrcMngr.GetObject("QTOBooster_SplashScreen");
            }
            else
            {
                icon = (Icon)ILStandardLIB.ilStandardLIB.RsrcMngr.GetObject("Extraxion");
                // Only the non-AMP, non-MuM product picks its splash image by license mode:
                // Intermediate, then NFR, then the default image.
                if (LicenseController.LicCtrl.IsLicenseMode(LicenseMode.Intermediate))
                    backgroundImage.Image = (Bitmap)ILStandardLIB.ilStandardLIB.RsrcMngr.GetObject("Extraxion_SplashScreen_IN");
                else if (LicenseController.LicCtrl.IsLicenseMode(LicenseMode.NFR))
                    backgroundImage.Image = (Bitmap)ILStandardLIB.ilStandardLIB.RsrcMngr.GetObject("Extraxion_SplashScreen_NFR");
                else
                    backgroundImage.Image = (Bitmap)ILStandardLIB.ilStandardLIB.RsrcMngr.GetObject("Extraxion_SplashScreen");
            }

            // Fills the form and shows the image centered at its own size, clipped rather than
            // scaled.
            backgroundImage.Dock = System.Windows.Forms.DockStyle.Fill;
            backgroundImage.Properties.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Clip;
            backgroundImage.Properties.PictureAlignment = System.Drawing.ContentAlignment.MiddleCenter;

            // This is the same icon chosen above for the product, not the argument passed in.
            return icon;
        }
        /// <summary>
        /// Helper function to format form caption
        /// </summary>
        /// <param name="projectName">Project title.</param>
        /// <returns>Adjusted caption</returns>
        private string AdjustFormCaption(string projectName, string txt)
        {
          // Details are appended to txt in a fixed order: server and database, then user, then
          // project.
          string formCaption = txt;

            // Adds the localized "Database" label with server and database, for example "
            // (Database=srv:db)".
            if (ilLIB.AppFlags.ShowServerName)
                formCaption = formCaption + string.Format(" ({0}={1}:{2})",
                    ILStandardLIB.ilStandardLIB.RsrcMngr.GetStrRsrc("Database"),
                    (exnServices.ExnDataStores.Proj).ServerName,
                    (exnServices.ExnDataStores.Proj).DBName);

          // The GUID's single quotes are doubled before it goes into the SQL literal. The user id
          // is shown only when exactly one user row matches.
          if (ilLIB.AppFlags.UserGID != string.Empty)
          {
            // Retrieve username.
            System.Data.DataTable usrTbl = exnServices.InstanceServices.AppMngmntHostServices.LoadUsers("User",
              string.Format("Select * From alcAMUsers Where UserGID = '{0}'", ilLIB.AppFlags.UserGID.Replace("'", "''")));
            // No match or several matches leave the caption without a user part.
            if (usrTbl != null && usrTbl.Rows.Count == 1)
              formCaption += string.Format(" ({0}={1})",
                ILStandardLIB.ilStandardLIB.RsrcMngr.GetStrRsrc("User"),
                usrTbl.Rows[0]["UserId"].ToString());
          }

          // A configured project code wins over the project name. For example, with txt "App" and
          // name "Bridge", an empty code gives "App (Bridge)" and code "B1" gives "App (B1)". When
          // both are empty, nothing is added.
          if (!string.IsNullOrEmpty(projectName) ||
                    !string.IsNullOrEmpty(exnLib.AppSpec.Flags.ProjectCode))
            formCaption += string.Format(" ({0})",
                string.IsNullOrEmpty(exnLib.AppSpec.Flags.ProjectCode) ? projectName
                    : exnLib.AppSpec.Flags.ProjectCode);
            return formCaption;
        }
        /// <summary>
        /// Helper function to format form caption
        /// </summary>
        /// <param name="projectName">Project title.</param>
        /// <returns>Adjusted caption</returns>
        public string PrepareFormCaption(string projectName)
        {
            // Builds the base caption by product. Only the AMP SASS product, the MuM product and
            // the fallback product get the database, user and project details from
            // AdjustFormCaption.
            string formCaption = "";

            // Other AMP products show just the resource caption.
            if (LicenseController.LicCtrl.IsAMPProduct)
            {
                formCaption = ILStandardLIB.ilStandardLIB.RsrcMngr.rsrcGet(exnLibExt.RsrcMainFrmName, tr_en_FormCaption);

                if (LicenseController.LicCtrl.IsAMPSASSProduct)
                    formCaption = AdjustFormCaption(projectName, formCaption);
            }
            else if (LicenseController.LicCtrl.IsMuMProduct)
            {
                // The MuM caption starts from the {APP} placeholder resolved by the resource
                // manager.
                formCaption = ILStandardLIB.ilStandardLIB.RsrcMngr.AdjustResourceString("{APP}");
                    
                formCaption = AdjustFormCaption(projectName, formCaption);
            }
            else if (ilLIB.AppFlags.AppTitleId > 0)
                formCaption = ILStandardLIB.ilStandardLIB.RsrcMngr.rsrcGetMessage("AppTitle" + ilLIB.AppFlags.AppTitleId.ToString());
            else
            {
                // Fallback caption: product title and version, plus a localized trial label for
                // trial licenses. An AppTitleId above zero takes precedence over this and adds no
                // details.
                formCaption = string.Format("{0} {1}", LicenseController.ProductTitle, "6.2.500.21");

                if (LicenseController.LicCtrl.IsTrial)
                    formCaption += string.Format(" ({0})", ILStandardLIB.ilStandardLIB.RsrcMngr.GetStrRsrc("TrialVersionLabel"));
                
                formCaption = AdjustFormCaption(projectName, formCaption);
            }

            // Developer mode appends the process bitness, for example " (64bit)".
            if (ilLIB.DevMode)
                formCaption += string.Format(" ({0}bit)", ILStandardLIB.ilStandardLIB.Is64BitMode ? "64" : "32");

            return formCaption;
        }
        /// <param name="pg"></param>
        /// <param name="isActive"></param>
        public void SetDocsContainerPageFocus(XtraTabPage pg, bool isActive)
        {
            // A null page is ignored.
            if (pg == null)
                return;

            // Assumes an open project with an active module. DoOnActivate and DoOnDeactivate check
            // only Proj and ProjUI before calling this.
            if (Proj.ProjUI.ActiveModule.IsDocking) return;

            if (isActive)
            {
                // A new Font is built from the current header font with only the style changed, so
                // family and size are kept.
                pg.Appearance.Header.Font = new System.Drawing.Font(pg.Appearance.Header.Font, System.Drawing.FontStyle.Bold);
                // The page's control is activated only when it is the single child and implements
                // IMainCtrl.
                if (pg.Controls.Count == 1 && pg.Controls[0] is IMainCtrl)
                    (pg.Controls[0] as IMainCtrl).DoActivate();
            }
            else pg.Appearance.Header.Font = new System.Drawing.Font(pg.Appearance.Header.Font, System.Drawing.FontStyle.Regular);
        }
        /// <summary>
        /// Refreshes the caption from the project title in the first ProjectData row. This requires
        /// at least one row whenever a project is open.
        /// </summary>
        private void SetProjData()
        {
            string projectName = "";
            // With no project, the caption is built from an empty name.
            if (Proj != null)
                projectName = Proj.ProjectData.Rows[0]["ProjTitle"].ToString();
            MainFrm.SetFormCaption(PrepareFormCaption(projectName));
        }
        /// <summary>
        /// The form picture is hidden only when a project is open. The caption and the button
        /// notification are refreshed either way.
        /// </summary>
        public void InitProject()
        {
            if (Proj != null)
                MainFrm.SetFormPicture(false);

            /// Set project data
            SetProjData(); 

            /// Send notification.
            ILVSLib.Notify.SetButtons(Proj == null ? Guid.Empty : Proj.ProjGID);
        }
        /// <summary>
        /// Asks whether the open project may close. It returns true when there is none, refuses
        /// while a drawing command is active, and otherwise announces CloseProjectStart before
        /// returning true.
        /// </summary>
        public bool OnProjectClosing()
        {
            if (Proj == null) return true;

            // The user is told to finish the measurement command first, and closing is refused.
            if (IsDrawing)
            {
                ilLIB.MsgBoxRsrc("TerminateMeasurementCommandBeforeExecutingCommand", false);
                return false;
            }

            // Listeners are notified only after the drawing check passes, so a refused close sends
            // nothing.
            ILVSLib.Notifications.NotificationsManager.SendNotification(
              new ILVSLib.ProjectDomainNotificationMessage(ILVSLib.ProjectDomainNotificationCode.CloseProjectStart,
                Proj.ProjGID, null));

            return true;
        }
        /// <summary>
        /// Decides whether the main form may close. Any exception during the cleanup is reported
        /// and the user is asked to confirm exiting.
        /// </summary>
        public bool ClosingMainForm(bool sendMessage)
        {
            bool closing = true;
            try
            {
                // A refusal from OnProjectClosing keeps the form open and skips all cleanup.
                if (!OnProjectClosing())
                    closing = false;
                else
                {
                    // The CloseApplication message is optional so that a caller reacting to that
                    // same message can pass false.
                    if (sendMessage)
                        ILVSLib.Notifications.NotificationsManager.SendNotification(new ILVSLib.HostAppNotificationMessage(ILVSLib.HostAppNotificationCode.CloseApplication, this));

                    // An exception from closing the document pages, or from anything else in this
                    // try block, goes to the catch below.
                    if (Proj != null)
                        Proj.ProjUI.CloseDocPages();

                    exnLibExt.ClearDBXRefs("");
                }
            }
            catch (Exception ex)
            {
                ilLIB.HandleExceptions(ex, true, true);
                // No is the default button, so just pressing Enter keeps the application open;
                // only an explicit Yes lets it close despite the error.
                if (DevExpress.XtraEditors.XtraMessageBox.Show(
                    ILStandardLIB.ilStandardLIB.RsrcMngr.GetStrRsrc("ConfirmExit"),
                    ILStandardLIB.ilStandardLIB.RsrcMngr.GetStrRsrc("ConfirmExit"),
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
                    closing = false;
            }
            return closing;
        }

        /// <summary>
        /// Tears down the project's views, then resets the caption and picture to the no-project
        /// state. It does not clear m_Proj.
        /// </summary>
        private bool CloseProjectView()
        {
            if (!OnProjectClosing())
                return false;

            if (Proj != null && Proj.ProjUI != null) Proj.ProjUI.CloseDocPages();
            // Pending window messages are processed between closing the pages and telling the UI
            // the project closed.
            Application.DoEvents();
            if (Proj != null && Proj.ProjUI != null) Proj.ProjUI.OnCloseProject();

            // The caption is rebuilt without a project name.
            MainFrm.SetFormCaption(PrepareFormCaption(""));

            /// Set background and icon.
            MainFrm.SetFormPicture(ilLIB.AppFlags.IsStandAlone);

            return true;
        }
        /// <summary>
        /// With setDialogResult, closing depends on the form having been shown modally, where
        /// assigning DialogResult ends ShowDialog with OK. Otherwise the form is closed directly.
        /// </summary>
        public void CloseMainFrm(bool setDialogResult)
        {
            if (setDialogResult) m_Form.DialogResult = System.Windows.Forms.DialogResult.OK;
            else m_Form.Close();
        }
        /// <param name="mdl"></param>
        public void SetCurrentModule(string mdl)
        {
            // Requires Init to have set m_MainFrmActions.
            m_MainFrmActions.SetCurrentModule(mdl);
        }
        /// <summary>
        /// Removes every link under the BaseOnActualUnits and BaseOnGenerics submenus when the
        /// measurement library or the license changes.
        /// </summary>
        private void ClearLibRelatedObjects()
        {
            BarItem mlItm = GetBarItem(BarMngrItem.BaseOnActualUnits);
            // An item that is missing from the bar is skipped.
            if (mlItm != null) (mlItm as BarSubItem).ItemLinks.Clear();

            mlItm = GetBarItem(BarMngrItem.BaseOnGenerics);
            if (mlItm != null) (mlItm as BarSubItem).ItemLinks.Clear();
        }
        /// <summary>
        /// Routes notification codes to the handlers in this class. It returns true for every
        /// message except CloseProjectView, whose result reports whether the views closed. Types
        /// and codes not listed are ignored.
        /// </summary>
        public bool HandleNotification(ILVSLib.INotificationMessage message)
        {
            if (message is ILVSLib.ApplicationNotificationMessage)
            {
                ILVSLib.ApplicationNotificationMessage msg = message as ILVSLib.ApplicationNotificationMessage;
                switch (msg.Code)
                {
                    case ILVSLib.ApplicationNotificationCode.CloseProjectView:
                        // Returns false when OnProjectClosing refuses, for example during drawing.
                        return CloseProjectView();
                    case ILVSLib.ApplicationNotificationCode.OpenProject:
                    case ILVSLib.ApplicationNotificationCode.NewProject:
                        // New and opened projects follow the same path, with the project carried
                        // in msg.Data.
                        OnOpenProject(msg.Data as IProjectDomainExt);
                        break;
                    case ILVSLib.ApplicationNotificationCode.ProjectDataModified:
                        SetProjData();
                        break;
                    case ILVSLib.ApplicationNotificationCode.UpdateButtons:
                        SetButtons();
                        break;
                    case ILVSLib.ApplicationNotificationCode.CloseApplication:
                        CloseMainFrm(true);
                        break;
                    case ILVSLib.ApplicationNotificationCode.MeasurementLibChanged:
                        ClearLibRelatedObjects();
                        break;
                }
            }
            else if (message is ILVSLib.LibraryNotificationMessage)
            {
                // Only a license change matters among library messages.
                switch ((message as ILVSLib.LibraryNotificationMessage).Code)
                {
                    case ILVSLib.LibraryNotificationCode.RegLicChanged:
                        ClearLibRelatedObjects();
                        break;
                }
            }
            else if (message is ILVSLib.ProjectDomainNotificationMessage)
            {
                switch ((message as ILVSLib.ProjectDomainNotificationMessage).Code)
                {
                    case ILVSLib.ProjectDomainNotificationCode.HandleNotification:
                        // A ProjMediator is constructed only when the message data is a project.
                        if ((message as ILVSLib.ProjectDomainNotificationMessage).Data is IProjectDomainExt)
                            new ProjMediator((message as ILVSLib.ProjectDomainNotificationMessage).Data as IProjectDomainExt);
                        break;
                }
            }
            // Every handled message, and any message that is ignored, reports true.
            return true;
        }

        #endregion
    }
}
