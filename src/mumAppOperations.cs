/*
 * Main-frame operations variant that adds a project datastore chooser and tendering export. The
 * New and Open buttons rebuild their submenus every time they open. The menu lists local files,
 * recent files when opening, and configured SQL servers. Each entry's Tag holds ";"-separated
 * tokens that the shared click handler parses into a DatastoreSpec. It also overrides WBS import
 * and button visibility, and falls back to a local datastore on an illegal login.
 */
using mum;
using DevExpress.XtraBars;
using ILVSLib;
using ILVSLib.Datastores;
using ILVSLib.Notifications;
using exnLib;
using Licensing;
using System;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Collections.Generic;
using ILStandardLIB;
using System.IO;
using HostServices;
using exnAppInterfaces;

namespace evveLin
{
    public class mumAppOperations : MainFrmOperations
    {
        /// <summary>
        /// Item id of the added export button. bb_ItemClick dispatches on it.
        /// </summary>
        private const int ExportTenderingId = 1001;

        public mumAppOperations(Guid operationId, IMainFrm mainFrm, ProjectUISpec uiSpec)
            : base(operationId, mainFrm, uiSpec) { }

        #region ===================================================== mumUtils =====================================================

        /// <summary>
        /// Base cleanup runs first, then the mum-specific temporary path is removed.
        /// </summary>
        public override void DeleteTempPath()
        {
            base.DeleteTempPath();
            mumUtils.DeleteTempPath();
        }

        #endregion ================================================== mumUtils ==================================================

        public override void SetButtonsVisibility()
        {
            // Returns at once after the first completed pass, so the overrides below are applied
            // only once. They are applied after the base settings so that they win over them.
            if (ButtonVisibilitySet)
                return;
            base.SetButtonsVisibility();
            BarMngr.SetBarItemVisibility(BarMngrItem.bbiGetProjectsServer, true);
            BarMngr.SetBarItemVisibility(BarMngrItem.bbiNewProject, true);
            BarMngr.SetBarItemVisibility(BarMngrItem.bbiOpenProject, true);
            BarMngr.SetBarItemVisibility(BarMngrItem.bbiViewsUpdateFromResultsServer, true);
            BarMngr.SetBarItemVisibility(BarMngrItem.bbiViewsSaveChangesToResultsServer, true);
            BarMngr.SetBarItemVisibility(BarMngrItem.bbiMAATest, true);

            BarMngr.SetBarItemVisibility(BarMngrItem.bbiProject_WorkPackages_MeasurementsEntryForm, false);
            BarMngr.SetBarItemVisibility(BarMngrItem.bbiViewsRefreshAssociatedResults, false);
            BarMngr.SetBarItemVisibility(BarMngrItem.bbiViewsAssociateToViewPodItemResults, false);
            BarMngr.SetBarItemVisibility(BarMngrItem.bbiInitWPs, false);
            BarMngr.SetBarItemVisibility(BarMngrItem.bbiMeasurementsExportCIF, false);
        }

        #region ================================================= Project servers ============================================

        /// <summary>
        /// Returns the added BarItemLink.
        /// </summary>
        private BarItemLink AddBarItemToSubItem(BarSubItem bsi, string caption, string tag)
        {
            // Each entry is a new button wired to the same click handler. Its Tag carries the
            // OpCode, Server and UseCaption parameters that the handler parses. The link is
            // returned so the caller can set BeginGroup.
            BarButtonItem bbiGetProjectsServer = new BarButtonItem(MainFrm.BarManager, caption);
            bbiGetProjectsServer.ItemClick += new ItemClickEventHandler(bbiGetProjectsServer_ItemClick);
            bbiGetProjectsServer.Category = bsi.Category;
            bbiGetProjectsServer.Tag = tag;
            return bsi.AddItem(bbiGetProjectsServer);
        }

        private void bbiProject__mum_GetItemData(object sender, EventArgs e)
        {
            BarSubItem bsi = sender as BarSubItem;
            // The submenu is cleared and rebuilt on every open. This picks up changes to recent
            // files and configured servers.
            bsi.ItemLinks.Clear();
            // OpCode 1 marks the New submenu and 2 marks Open. The first entry's Tag is then
            // "OpCode=1;Server=Local" or "OpCode=2;Server=Local".
            int OpCode = BarMngr.IsBarItem(bsi, BarMngrItem.bbiNewProject) ? 1 : 2;
            string op = string.Format("OpCode={0}", OpCode);
            AddBarItemToSubItem(bsi, ILStandardLIB.ilStandardLIB.RsrcMngr.GetStrRsrc("SDFFiles"), op + ";Server=Local");
            // bbiProjectCreate should open a new SDF
            // bbiProjectOpen must load a list of recently used SDFs
            if (OpCode == 2)
            {
                // Recent paths are stored as one "|"-joined string. Empty pieces and files that no
                // longer exist are skipped.
                string[] recentSDFs = ilAppSettings.AppSettings.RecentProjectFiles.Split("|".ToCharArray());
                foreach (string recentSDF in recentSDFs)
                {
                    if (!string.IsNullOrEmpty(recentSDF) && File.Exists(recentSDF))
                        AddBarItemToSubItem(bsi, recentSDF, op + ";Server=Local;UseCaption=1");
                }
            }
            // Only the first server entry starts a group. This puts a separator between the file
            // entries and the server entries.
            bool beginGroup = true;
            foreach (mumServer sqlServer in mumServers.MumServers)
            {
                AddBarItemToSubItem(bsi, sqlServer.ServerName, op).BeginGroup = beginGroup;
                beginGroup = false;
            }
            return;
        }

        private void bbiGetProjectsServer_ItemClick(object sender, ItemClickEventArgs e)
        {
            // The current project must close first. If closing is refused, nothing else happens,
            // and no notification is sent either.
            if (!CloseProject())
                return;
            BarItem bb = e.Item;
            
            // A Tag without a usable OpCode reads as 0. The click then stops here, after the
            // project has already been closed.
            int op = ilLIB.ToInt(ilLIB.ReadToken("OpCode", bb.Tag.ToString(), ";"), 0);
            if (op == 0)
                return;

            string mode = ilLIB.ReadToken("Server", bb.Tag.ToString(), ";");

            // If the mode is Remote, the id is the Server
            DatastoreSpec dsSpec = new DatastoreSpec();
            // Server entries carry only the OpCode token, so their mode is not "Local" and they
            // resolve to ApplicationMode.Server.
            dsSpec.AppMode = string.Compare(mode, "Local", true) == 0 ? ApplicationMode.Local : ApplicationMode.Server;
            if (dsSpec.AppMode == ApplicationMode.Server)
            {
                // The server is found by the menu caption, which is its ServerName. Windows
                // authentication uses no stored credentials. Any other authentication value
                // switches to SQL Server login with the configured user and password.
                mumServer sqlServer = mumServers.GetServer(bb.Caption);
                dsSpec.ServerName = sqlServer.ServerName;
                dsSpec.DBName = "QTOBoosterDB";
                if (string.Compare(sqlServer.Authentication, "Windows", true) == 0)
                    dsSpec.SQLServerAuthentication = SQLServerAuthenticationMode.Windows;
                else
                {
                    dsSpec.SQLServerAuthentication = SQLServerAuthenticationMode.SQL_Server;
                    dsSpec.ServerUserId = sqlServer.User;
                    dsSpec.ServerPassword = sqlServer.Password;
                }
            }
            InitSpec(dsSpec);
            // The project is created or opened only if the datastore mode after InitSpec matches
            // the mode of the current project datastore. Otherwise the click ends here without
            // opening anything.
            if (dsSpec.AppMode == exnServices.ExnAppServices.ExnDataStores.Proj.AppMode)
            {
                // Recent-file entries pass their caption as the file to open. Other Open entries
                // pass null.
                bool rc = op == 1 ? NewProject() : OpenProject((ilLIB.ReadToken("UseCaption", bb.Tag.ToString(), ";") == "1") ? bb.Caption : null, null);

                if (rc && dsSpec.AppMode == ApplicationMode.Local)
                {
                    // After a successful local new or open, the main filename is added to the
                    // "|"-separated recent list with a limit of 5, and the setting is saved at
                    // once.
                    ilAppSettings.AppSettings.RecentProjectFiles = ILStandardLIB.ilStandardLIB.AddToList(ilAppSettings.AppSettings.RecentProjectFiles,
                        "|", 5, Proj.Services.ProjectsHostServices.dsSpec.GetMainFilename());
                    ilAppSettings.AppSettings.Save();
                }
            }

            // Sent after every click that gets past the OpCode check, whether or not a project was
            // opened.
            NotificationsManager.SendNotification(new ApplicationNotificationMessage(ApplicationNotificationCode.LegalActionDone, null));
        }
        #endregion --------------------------------------------- Project Servers ----------------------------------------------

        #region <<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<< SetEventHandlers <<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<

        public override void SetEventHandlers()
        {
            base.SetEventHandlers();
            // Both the New and Open menus share one builder. It tells them apart with
            // BarMngr.IsBarItem.
            BarMngr.SetBarItemGetData(BarMngrItem.bbiNewProject, bbiProject__mum_GetItemData);
            BarMngr.SetBarItemGetData(BarMngrItem.bbiOpenProject, bbiProject__mum_GetItemData);
        }

        #endregion >>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>> SetEventHandlers >>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>

        #region ========================================================== Methods ==========================================================

        public override void ImportUpdateWBS(bool isImport)
        {
            // rc < 0 when errors happen
            int rc = -1;
            // rc stays -1 if Execute throws. The finally block still sends the End notification,
            // so Begin and End always come in pairs before the exception propagates.
            try
            {
                NotificationsManager.SendNotification(new ProjectViewNotificationMessage(ProjectViewNotificationCode.BeginXmlMumOperation, Proj.ProjGID, null));
                mumImportWBS import = new mumImportWBS(Proj);
                rc = import.Execute(isImport);
            }
            finally
            {
                NotificationsManager.SendNotification(new ProjectViewNotificationMessage(ProjectViewNotificationCode.EndXmlMumOperation, Proj.ProjGID, null));
            }
            // Errors return before the buttons are refreshed.
            if (rc < 0) // Errors.. 
                return;
            // A zero result means the import changed nothing, so a NothingToDo notification is
            // sent instead of reopening the project.
            if (rc == 0)
                NotificationsManager.SendNotification(new ProjectDomainNotificationMessage(ProjectDomainNotificationCode.NothingToDo, Proj.ProjGID, null));
            else
            {
                // A positive result reopens the project to load the changes. A local datastore
                // reopens by filename, and a server datastore by project GID.
                OpenProject(null,
                    Proj.Services.ProjectsHostServices.dsSpec.AppMode == ApplicationMode.Local ? Proj.Services.ProjectsHostServices.dsSpec.Filename : Proj.ProjGID.ToString());
            }
            Notify.SetButtons(Proj.ProjGID);
        }

        /// <summary>
        /// Re-initialises the services with a local datastore. A non-empty error string is reported
        /// through MessageException. The Datastore setting is then saved, and true is returned in
        /// every case that gets this far.
        /// </summary>
        public override bool HandleIllegalLogin()
        {
            DatastoreSpec dsSpec = new DatastoreSpec();
            dsSpec.AppMode = ApplicationMode.Local;
            string rc = exnServices.Initialize(dsSpec, true);
            if (rc != "")
                ilLIB.MessageException(rc);
            ilAppSettings.AppSettings.Datastore = 2;
            ilAppSettings.AppSettings.Save();
            return true;
        }

        #endregion ------------------------------------------------------ Methods ---------------------------------------------------------
        #region <<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<... Other New Buttons ...>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>

        /// <summary>
        /// Registers the tendering export button, routes its clicks to bb_ItemClick, and links it
        /// into the Tools bar under the bbiExportA__WBS submenu.
        /// </summary>
        public override void PrepareButtons(object sender, BarManager bm)
        {
            BarButton[] buttons = new BarButton[]
            {
                new BarButton { Id = ExportTenderingId, Name = "bbiExportTendering", Category = BarMngrCateg.savPluginsIFCMeasurements.ToString() },
            };
            BarButton.AddToBarManager(bm, buttons, bb_ItemClick);

            List<ButtonLink> buttonLinks = new List<ButtonLink>
            {
                new ButtonLink(ExportTenderingId, true),
            };
            ButtonLink.AddToBar(bm.Bars["Tools"], buttonLinks, bm.Items["bbiExportA__WBS"] as BarSubItem);
            // The button exists for all users but is visible only for the MuM product license.
            bm.Items["bbiExportTendering"].Visibility = LicenseController.LicCtrl.IsMuMProduct ? BarItemVisibility.Always : BarItemVisibility.Never;
        }

        private void bb_ItemClick(object sender, ItemClickEventArgs e)
        {
            int itemId = e.Item.Id;
            // Only the tendering id is handled. Other ids routed here are ignored.
            switch (itemId)
            {
                case ExportTenderingId:
                    ExportTendering();
                    break;
            }
        }

        private void ExportTendering()
        {
            // The current cursor is saved so that the finally block can restore it even if the
            // analysis or export throws.
            Cursor cr = Cursor.Current;
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                // Passing true to AnalyseWBSItems runs the analysis over all rebars, which the
                // tendering export needs. The analysis result is then handed straight to
                // mumExport.
                exnMsrmnts2d.Msrmnts2dAnalysisV2 analysis = new exnMsrmnts2d.Msrmnts2dAnalysisV2(Proj);
                // Closures and Tendering must have all the rebars
                analysis.AnalyseWBSItems(true);
                mumExport export = new mumExport(Proj);
                export.Execute(analysis);
            }
            finally
            {
                Cursor.Current = cr;
            }
        }
        #endregion >>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>> Other New Buttons >>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>
    }
}
