/*
 * Turns the main window's DevExpress bar buttons and drop-down menus into application actions by
 * looking up, through reflection, a public method of MainFrmActions whose name equals the bar
 * item's Name. The constructor hooks ItemClick on every existing bar item and GetItemData on four
 * drop-down sub-items. Those drop-downs fill themselves the first time they open and attach their
 * own click handlers. Most handlers forward to the current project's mediator, to the main-form
 * operations, or to library action objects. Some open modal dialogs that change settings, the
 * library datastore, the database spec or the license.
 */
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using exnAppInterfaces;
using exnDrawings;
using exnLib;
using exnLibrary;
using exnMediatorLib;
using exnWBS;
using HostServices;
using ILStandardLIB;
using ILVSLib;
using Licensing;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using Form = System.Windows.Forms.Form;
using ExnAppServices = exnLib.exnServices.ExnAppServices;

using exnMsrmntsBase;
using exnMsrmnts2d;
using exnMsrmntsIfc;
using exnMsrmntsRebars;
using exnMsrmntsBaseUI;
using exnExport;

namespace evveLin
{
    public class MainFrmActions : IMainFrmActions
    {
        /// <summary>
        /// Passed unchanged into every ProjectUIActionPrms and into the dialogs that take an
        /// operation id, so they all work under the same operation.
        /// </summary>
        Guid m_OperationId;

        /// <summary>
        /// Expression-bodied, so each access reads MainOps.MainFrmOperations again and always sees
        /// the current operations object, not the one present at construction.
        /// </summary>
        IMainFrmOperations m_MainFrmOps => MainOps.MainFrmOperations;

        /// <summary>
        /// Also re-read on every access, so handlers act on whichever project is open when they
        /// run. bbiMeasurementDrngParams checks it for null.
        /// </summary>
        IProjectDomainExt m_Proj => m_MainFrmOps.Proj;

        IMainFrm m_MainFrm;

        /// <summary>
        /// Init runs after both fields are set because it reads m_MainFrm.BarManager and the bar
        /// items through m_MainFrmOps.
        /// </summary>
        public MainFrmActions(Guid operationId, IMainFrm mainFrm)
        {
            m_OperationId = operationId;
            m_MainFrm = mainFrm;
            Init();
        }

        /// <summary>
        /// Hooks GetItemData only when the item exists and is a BarSubItem. Any other result of
        /// GetBarItem is ignored without notice.
        /// </summary>
        private void SetBarSubItemGetData(BarMngrItem item)
        {
            BarSubItem bi = m_MainFrmOps.GetBarItem(item) as BarSubItem;

            if (bi != null)
                bi.GetItemData += GetItemData;
        }
        /// <summary>
        /// Subscribes only items already in BarManager.Items at this moment. Items added later,
        /// such as drop-down entries, get their click handler passed directly to
        /// BarMngr.FillDropDown.
        /// </summary>
        private void Init()
        {
            if (m_MainFrm.BarManager == null)
                return;

            foreach (DevExpress.XtraBars.BarItem i in m_MainFrm.BarManager.Items)
                i.ItemClick += new ItemClickEventHandler(ItemClick);

            SetBarSubItemGetData(BarMngrItem.TablesSpecs2d);
            SetBarSubItemGetData(BarMngrItem.RebarsTablesSpecs);
            SetBarSubItemGetData(BarMngrItem.ModuleSelect);
            SetBarSubItemGetData(BarMngrItem.AppStyleSelect);

            DevExpress.XtraBars.BarItem exitItem = m_MainFrmOps.GetBarItem(BarMngrItem.File_Exit);

            // Without an exit item the caption setup below is skipped. The click hooks above are
            // already in place.
            if (exitItem == null)
                return;

            // The caption depends on both the licensed WPs feature and the EnableWPs flag. If
            // either is missing, the same button is labelled as saving measurements, and it keeps
            // its default paint style.
            if (LicenseController.FeatureSupported(LicenseController.WPs) && ilLIB.AppFlags.EnableWPs)
            {
                exitItem.Caption = ilStandardLIB.RsrcMngr.GetStrRsrc("Exit");
                exitItem.PaintStyle = BarItemPaintStyle.CaptionGlyph;
            }
            else
                exitItem.Caption = ilStandardLIB.RsrcMngr.GetStrRsrc("SaveMeasurements");

            exitItem.Hint = exitItem.Caption;
        }

        /// <summary>
        /// Dispatches by name: an item named "bbiOpenProject" runs the public method
        /// bbiOpenProject(sender, e). Type.GetMethod(string) finds public methods only, so private
        /// handlers such as bbiWPsEdit_ItemClick are reached through public wrappers.
        /// </summary>
        public void ItemClick(System.Object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Sub-items only open menus. Their content comes from GetItemData, so a click on them
            // must not be dispatched.
            if (e.Item is DevExpress.XtraBars.BarSubItem)
                return;

            System.Reflection.MethodInfo methodInfo = typeof(MainFrmActions).GetMethod(e.Item.Name);

            if (methodInfo != null)
                methodInfo.Invoke(this, new object[] { sender, e });
            else
                if (!string.IsNullOrEmpty(e.Item.Name) && ilLIB.DevMode)
                    MessageBox.Show("ItemClick event not found " + e.Item.Name + ". Check if not public");
        }

        public void bbiTest(System.Object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            ilLIB.ClearMem();
        }
        public void bbiNewProject(System.Object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            m_MainFrmOps.NewProject();
        }
        public void bbiOpenProject(System.Object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            m_MainFrmOps.OpenProject();
        }
        public void bbiImport__Project(System.Object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            GlobalCtrl.Ctrl.Exec(AppMdtrActions.ExecExnProjectImport, null);
        }
        public void bbiExport__Project(System.Object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            ProjectUIActionPrms aPrms = new ProjectUIActionPrms() { ActionId = ProjectUIAction.Export, OperationId = m_OperationId, Proj = m_Proj };

            m_Proj.MdtrExec(ProjMdtrActions.MdtrActsProjectUI, aPrms);
        }
        public void bbiEdit__ProjectInfo(System.Object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            ProjectUIActionPrms aPrms = new ProjectUIActionPrms() { ActionId = ProjectUIAction.EditProjectInfo, OperationId = m_OperationId, Proj = m_Proj };

            m_Proj.MdtrExec(ProjMdtrActions.MdtrActsProjectUI, aPrms);
        }
        public void bbiDeleteX__Project(System.Object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            GlobalCtrl.Ctrl.Exec(AppMdtrActions.DeleteAllProjects, null);
        }
        public void bbiRefresh__Project(System.Object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            Notifications.NotificationsManager.SendNotification(new ProjectDomainNotificationMessage(ProjectDomainNotificationCode.RefreshAll, m_Proj.ProjGID));
        }

        public void bbiFolderDrawing__DrawingsManagement(System.Object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            m_Proj.MdtrExec(ProjMdtrActions.MdtrActsShowDrawings, null);
        }

        public void bbiList__MeasurementCategs(System.Object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            ProjectUIActionPrms aPrms = new ProjectUIActionPrms() { ActionId = ProjectUIAction.Categs, OperationId = m_OperationId, Proj = m_Proj };

            m_Proj.MdtrExec(ProjMdtrActions.MdtrActsProjectUI, aPrms);
        }
        public void bbiProjectMeasurementParameters(System.Object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            ProjectUIActionPrms aPrms = new ProjectUIActionPrms() { ActionId = ProjectUIAction.ProjectDFPs, OperationId = m_OperationId, Proj = m_Proj };

            m_Proj.MdtrExec(ProjMdtrActions.MdtrActsProjectUI, aPrms);
        }
        /// <summary>
        /// isRebars picks the calculation mode: true gives Rebars, false gives Mdls3d. IsRecalc is
        /// always true for these buttons.
        /// </summary>
        void bbiRecalculate_ItemClick(System.Object sender, DevExpress.XtraBars.ItemClickEventArgs e, bool isRebars)
        {
            m_Proj.MdtrExec(exnLib.ProjMdtrActions.MdtrActsCalcMsrmnts, new exnMediatorLib.CalcMsrmntsPrms() { CalcMode = isRebars ? MsrmntsCalcMode.Rebars : MsrmntsCalcMode.Mdls3d, IsRecalc = true });
        }

        public void bbiCalculate(System.Object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            bbiRecalculate_ItemClick(sender, e, false);
        }
        /// <summary>
        /// Passes false exactly like bbiCalculate, so it requests the same Mdls3d recalculation.
        /// </summary>
        public void bbiRecalc2d(System.Object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            bbiRecalculate_ItemClick(sender, e, false);
        }
        public void bbiRecalcRebars(System.Object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            bbiRecalculate_ItemClick(sender, e, true);
        }
        void bbiWPsEdit_ItemClick(System.Object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            ProjectUIActionPrms aPrms = new ProjectUIActionPrms() { ActionId = ProjectUIAction.EditWBS, OperationId = m_OperationId, Proj = m_Proj };

            m_Proj.MdtrExec(ProjMdtrActions.MdtrActsProjectUI, aPrms);
        }
        /// <summary>
        /// bbiWBSEdit and bbiWBSEdit__MuM both open the same EditWBS project UI action.
        /// </summary>
        public void bbiWBSEdit(System.Object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            bbiWPsEdit_ItemClick(sender, e);
        }
        public void bbiWbsXls__ExportWBS(System.Object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            m_Proj.MdtrExec(exnLib.ProjMdtrActions.MdtrActsExportWBS, new ProjExportPrms());
        }
        public void bbiWBSEdit__MuM(System.Object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            bbiWPsEdit_ItemClick(sender, e);
        }
        /// <summary>
        /// Both WBS import buttons call ImportUpdateWBS. This one passes true and the refresh
        /// button passes false.
        /// </summary>
        public void bbiImport__MuMWBS(System.Object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            m_MainFrmOps.ImportUpdateWBS(true);
        }
        public void bbiRefresh__MuMWBS(System.Object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            m_MainFrmOps.ImportUpdateWBS(false);
        }

        //QTO Booster help Support
        public void bbiQtoElearning(object sender, EventArgs e)
        {
            Process.Start("https://learning.vendor.example");
        }

        public void bbiQtoDownload(object sender, EventArgs e)
        {
            Process.Start("https://download.vendor.example/qto-booster/QTO_Booster_v6.html");
        }

        public void bbiLIBMeasurementsParams(System.Object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            LibParamsAction aP = new LibParamsAction();

            aP.PerformAction();
        }
        public void bbiLIBMeasurements(System.Object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            LibCustomMeasurementsAction aP = new LibCustomMeasurementsAction();

            aP.PerformAction();
        }
        public void bbiUnitAliases(System.Object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            LibUnitAliasesAction aP = new LibUnitAliasesAction();

            aP.PerformAction();
        }
        public void bbiLibShapes(System.Object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            LibShapesAction aP = new LibShapesAction();

            aP.PerformAction();
        }
        public void bbiRebarSizes(System.Object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            LibRebarSizesAction aP = new LibRebarSizesAction();

            aP.PerformAction();
        }
        public void bbiRebarData(System.Object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            LibRebarDataAction aP = new LibRebarDataAction();

            aP.PerformAction();
        }

        /// <summary>
        /// Builds the library item list from the given DataSet (null for clear and export, the
        /// loaded file for import) and lets the user tick items. Returns the whole list, selected
        /// and unselected alike, if the dialog ends with OK and at least one item is marked
        /// Selected. It returns null when the dialog is cancelled or nothing is ticked, and callers
        /// treat null as "do nothing".
        /// </summary>
        private List<LibItem> GetLibItems(DataSet items)
        {
            LibItems libItems = new LibItems(items, false);

            using (SelLibItemsFrm dlg = new SelLibItemsFrm(libItems.Items))
            {
                if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    foreach (LibItem li in libItems.Items)
                        if (li.Selected)
                            return libItems.Items.ToList();
                }
            }
            return null;
        }

        public void bbiLibraryClear(System.Object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            List<LibItem> selectedItems = GetLibItems(null);

            if (selectedItems != null)
            {
                // Answering No stops before anything is cleared. Only Yes reaches LibDataClear.
                if (XtraMessageBox.Show(ilStandardLIB.RsrcMngr.GetStrRsrc("ClearTables"), ilStandardLIB.RsrcMngr.GetStrRsrc("ConfirmDelete"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.No)
                    return;

                LibDataClear ldi = new LibDataClear();

                ldi.Clear(ExnAppServices.Lib.LibDatastore, selectedItems);

                ilLIB.MsgBoxRsrc("ClearTablesHasBeenCompleted");
            }
        }

        public void bbiLibraryExport(System.Object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            List<LibItem> selectedItems = GetLibItems(null);

            if (selectedItems != null)
            {
                LibDataExport ldi = new LibDataExport();

                // Export can return null, and in that case no save dialog is shown.
                DataSet ds = ldi.Export(ExnAppServices.ExnDataStores.Lib, selectedItems);

                if (ds != null)
                {
                    string fileName = ilLIB.GetFileToSave("XML (*.xml)|*.xml");

                    if (!string.IsNullOrEmpty(fileName))
                    {
                        // WriteSchema stores the table schema along with the data, so
                        // bbiLibraryImport's ReadXml can rebuild the same tables and column types
                        // from the file alone.
                        ds.WriteXml(fileName, XmlWriteMode.WriteSchema);

                        ilLIB.MsgBoxRsrc("ExportHasBeenFinished");
                    }
                }
            }
        }

        public void bbiLibraryImport(System.Object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            string fileName = ilLIB.GetFileToOpen("XML (*.xml)|*.xml");

            // Only an empty string counts as a cancelled file dialog here.
            if (fileName == "")
                return;

            DataSet ds = new DataSet();

            ds.ReadXml(fileName);

            // The user picks items from the tables found in the file, not from the current
            // library.
            List<LibItem> selectedItems = GetLibItems(ds);

            if (selectedItems != null)
            {
                LibDataImport ldi = new LibDataImport();

                ldi.Import(ExnAppServices.ExnDataStores.Lib, selectedItems, ds);

                // Tells listeners that library collections changed, so views built from the old
                // data reload after the import.
                Notifications.NotificationsManager.SendNotification(new LibraryNotificationMessage(LibraryNotificationCode.RefreshCollections, null));

                ilLIB.MsgBoxRsrc("ImportHasBeenFinished");
            }
        }

        public void bbiMeasurementDrngParams(System.Object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // With no open project, the parameters are read from and saved to the application-wide
            // services instead of the project's.
            HostServices.Services srvcs = m_Proj == null ? ExnAppServices.InstanceServices : m_Proj.Services;
            TemplateParams drngParams = TemplateParams.GetParams(srvcs);

            using (exnMsrmntsBase.MeasurementDrngParamsFrm dlg = new exnMsrmntsBase.MeasurementDrngParamsFrm(m_OperationId, drngParams, false))
            {
                // Parameters are saved only on OK. The finally block puts the default cursor back
                // even if SaveParams throws.
                if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    try
                    {
                        Cursor.Current = Cursors.WaitCursor;

                        drngParams.SaveParams(srvcs);
                    }
                    finally
                    {
                        Cursor.Current = Cursors.Default;
                    }
                }
            }
        }

        public void bbiSpecifyDB(System.Object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // The project must close first. If CloseProject returns false, the datastore is left
            // as it is.
            if (!m_MainFrmOps.CloseProject())
                return;

            DatastoreSpec spec = null;

            ExtensionOpResult res = ilLIB.ExtensionServicesCall(extCall.extServSelectDataStore, null);

            // A failed extension call aborts. A successful call that returns no DatastoreSpec
            // falls through to the built-in SQL Server dialog.
            if (!res.Res)
                return;

            spec = res.Value as DatastoreSpec;

            if (spec == null)
            {
                // The flag passed is the negation of IsSingleUser on the current project
                // datastore.
                using (SQLServerDBSpecFrm dbSpecFrm = new SQLServerDBSpecFrm(!ExnAppServices.ExnDataStores.Proj.IsSingleUser))
                {
                    if (dbSpecFrm.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                        return;

                    spec = dbSpecFrm.GetDatastoreSpec();
                }
            }

            // InitSpec runs before the DSpecSelected notification, so listeners see the new spec
            // already applied.
            m_MainFrmOps.InitSpec(spec);

            Notifications.NotificationsManager.SendNotification(new ApplicationNotificationMessage(ApplicationNotificationCode.DSpecSelected, null));
        }

        public void bbiUsers(System.Object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            using (UsersFrm uf = new UsersFrm())
            {
                uf.ShowDialog();
            }
        }

        public void bbiUserEdit(System.Object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            using (UserInfoFrm uif = new UserInfoFrm(ilLIB.AppFlags.UserGID))
            {
                uif.ShowDialog();
            }
        }

        public void bbiUserGroups(System.Object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            ilLIB.ExtensionServicesCall(extCall.extServUserGroups, null);

            // Buttons are refreshed with Guid.Empty after the user-groups call, whatever its
            // result.
            Notify.SetButtons(Guid.Empty);
        }

        public void bbiSelectLanguage(System.Object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            using (SelectLangFrm slf = new SelectLangFrm(m_OperationId, ilAppSettings.AppSettings.Lang))
            {
                if (slf.ShowDialog() == DialogResult.OK)
                {
                    // The chosen language is written to the saved settings, and then the in-memory
                    // value is put back. The running session keeps its language, and the new one
                    // takes effect from the saved settings. For example, if the session runs in
                    // "en" and "de" is picked, "de" is saved and Lang returns to "en".
                    string langTemp = ilAppSettings.AppSettings.Lang;

                    ilAppSettings.AppSettings.Lang = slf.LangSelected;
                    ilAppSettings.AppSettings.Save();

                    ilAppSettings.AppSettings.Lang = langTemp;

                    ilLIB.MsgBoxRsrc("LanguageChange");
                }
            }
        }

        /// <summary>
        /// Resolves a localized document path. The file name comes from the string resource named
        /// by fileCode.
        /// </summary>
        private string DocNamePath(string fileCode)
        {
            string fileName = ilStandardLIB.RsrcMngr.GetStrRsrc(fileCode);
            string AssemblyDocFolder = "";
            DriveInfo[] drives = DriveInfo.GetDrives();
            string folderPath = "ExtrAXIONHELP\\Documentation";

            foreach (DriveInfo d in drives)
            {
                if (d.DriveType == DriveType.Fixed && Directory.Exists(string.Format("{0}{1}", d.Name, folderPath)))
                {
                    AssemblyDocFolder = string.Format("{0}{1}\\{2}\\{3}", d.Name, folderPath, ilLIB.LanguageTwoLetters, fileName);

                    // If the language file is missing, the "en" path is used without checking that
                    // it exists. The loop still stops at this drive.
                    if (!File.Exists(AssemblyDocFolder))
                        AssemblyDocFolder = string.Format("{0}{1}\\{2}\\{3}", d.Name, folderPath, "en", fileName);

                    break;
                }
            }

            // Used only when no fixed drive has the help folder. It applies the same
            // language-then-"en" fallback under the executable's Documentation folder, so a path
            // is always returned even when no file exists there.
            if (AssemblyDocFolder == "")
            {
                AssemblyDocFolder = string.Format("{0}\\Documentation\\{1}\\{2}", ilStandardLIB.ExecutingAssemblyFolder, ilLIB.LanguageTwoLetters, fileName);

                if (!File.Exists(AssemblyDocFolder))
                    AssemblyDocFolder = string.Format("{0}\\Documentation\\{1}\\{2}", ilStandardLIB.ExecutingAssemblyFolder, "en", fileName);
            }

            return AssemblyDocFolder;
        }

        public void bbiHelp(System.Object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            Help.ShowHelp(ilLIB.MainForm, DocNamePath("HelpManual"));
        }

        public void bbiManual(System.Object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            ilLIB.OpenFile(DocNamePath("UserManual"));
        }

        public void bbiExportExnLog(System.Object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (ilLIB.ExportLog())
                ilLIB.MsgBoxRsrc("LogFileExported");
        }

        public void bbiAbout(System.Object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Two application names get the simpler about dialog, which has no product-activation
            // path.
            if (ilStandardLIB.ApplicationName == "ampSAExtraxion" || ilStandardLIB.ApplicationName == "ampSASSExtraxion")
            {
                using (ampSAAboutFrm saf = new ampSAAboutFrm(ExnAppServices.ExnDataStores.Proj))
                {
                    saf.ShowDialog();
                }
            }
            else
            {
                using (AboutFrm af = new AboutFrm())
                {
                    af.ShowDialog();

                    // Activation is attempted only after the project closes. The application exits
                    // only when GetLicense succeeds. Otherwise it keeps running with no project
                    // open.
                    if (af.ActivateProduct)
                    {
                        if (m_MainFrmOps.CloseProject())
                        {
                            LicenseController.Init();

                            if (LicenseController.LicCtrl.GetLicense())
                            {
                                ilLIB.MsgBoxRsrc("AppWillCloseAfterProductActivation");

                                Application.Exit();
                            }
                        }
                    }
                }
            }
        }

        public void bbiExit(System.Object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            m_MainFrmOps.MainFrmSpecialOperations.ExitApp();
        }

        /// <summary>
        /// Passes the clicked item's Tag to the action. For drop-down entries this comes from the
        /// "Tag=" part that FillTablesSpec builds. For the add item it is whatever Tag that bar
        /// item carries.
        /// </summary>
        public void bbiRebarTableSpec(System.Object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            LibRebarsTableSpecAction aP = new LibRebarsTableSpecAction();

            aP.PerformAction(e.Item.Tag);
        }
        public void bbiAddRebarTableSpec(System.Object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            bbiRebarTableSpec(sender, e);
        }
        public void bbiMsrmnt2dTableSpec(System.Object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            LibMsrmnts2dTableSpecAction aP = new LibMsrmnts2dTableSpecAction();

            aP.PerformAction(e.Item.Tag);
        }
        public void bbiAddMsrmnt2dTableSpec(System.Object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            bbiMsrmnt2dTableSpec(sender, e);
        }

        public void bbiSetSkin(System.Object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // The Tag holds a skin name from the list built in bbiAppearance.
            ilForm.SetSkin(e.Item.Tag.ToString());
        }

        public void bbiSetModule(System.Object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            SetCurrentModule(e.Item.Tag.ToString());
        }

        /// <summary>
        /// Same name-based dispatch as ItemClick, for drop-down sub-items about to open. Unlike
        /// ItemClick, a missing handler is always reported, not only in dev mode.
        /// </summary>
        public void GetItemData(System.Object sender, EventArgs e)
        {
            System.Reflection.MethodInfo methodInfo = typeof(MainFrmActions).GetMethod((sender as DevExpress.XtraBars.BarItem).Name);

            if (methodInfo != null)
                methodInfo.Invoke(this, new object[] { sender, e });
            else
                MessageBox.Show("GetItemData event not found " + (sender as DevExpress.XtraBars.BarItem).Name + ". Check if not public");
        }
        /// <summary>
        /// Fills a table-spec drop-down only while it is empty. Once it has links, later openings
        /// return at once, so specs added to the library afterwards are not picked up here while
        /// those links remain.
        /// </summary>
        void FillTablesSpec(System.Object sender, bool is2d)
        {
            BarSubItem bi = sender as BarSubItem;

            if (bi.ItemLinks.Count > 0)
                return;

            bi.ItemLinks.Clear();

            IEnumerable<string> itemNames = null;

            // Each library row becomes a "Tag=<DSId>;Caption=<DSDescription>" string, the format
            // that BarMngr.FillDropDown takes.
            if (is2d)
                itemNames = exnLib.exnServices.ExnAppServices.Lib.Msrmnt2dTablesSpecs.AsEnumerable().Select(d => string.Format("Tag={0};Caption={1}", d["DSId"].ToString(), d["DSDescription"].ToString()));
            else
                itemNames = exnLib.exnServices.ExnAppServices.Lib.RebarTablesSpecs.AsEnumerable().Select(d => string.Format("Tag={0};Caption={1}", d["DSId"].ToString(), d["DSDescription"].ToString()));

            List<string> ITEMNAMES = new List<string>(itemNames);

            DevExpress.XtraBars.BarItem addItem = is2d ? m_MainFrmOps.GetBarItem(BarMngrItem.Add2dTablesSpecs) : m_MainFrmOps.GetBarItem(BarMngrItem.AddRebarTableSpecs);

            // If the add item is missing, the menu is left empty, so the next opening tries again.
            if (addItem == null)
                return;

            if (ITEMNAMES.Count > 0)
            {
                if (is2d)
                    BarMngr.FillDropDown(bi, ITEMNAMES, bbiMsrmnt2dTableSpec);
                else
                    BarMngr.FillDropDown(bi, ITEMNAMES, bbiRebarTableSpec);

                // The group separator goes on the first spec link before the add item is inserted
                // in front of it. The add item ends up at the top with a divider under it. With no
                // specs, the menu holds only the add item.
                bi.ItemLinks[0].BeginGroup = true;

                bi.InsertItem(bi.ItemLinks[0], addItem);
            }
            else
                bi.AddItem(addItem);
        }
        public void bbiRebarTablesSpec(System.Object sender, EventArgs e)
        {
            FillTablesSpec(sender, false);
        }
        public void bbiMsrmnt2dTablesSpec(System.Object sender, EventArgs e)
        {
            FillTablesSpec(sender, true);
        }
        /// <summary>
        /// Fills the skin list once, like the other drop-downs. Each tag is a fixed skin name that
        /// bbiSetSkin passes on, and each caption is a localized resource message.
        /// </summary>
        public void bbiAppearance(System.Object sender, EventArgs e)
        {
            BarSubItem bi = sender as BarSubItem;

            if (bi.ItemLinks.Count > 0)
                return;

            bi.ItemLinks.Clear();

            List<string> ITEMNAMES = new List<string>() { "Tag=DevExpress Style;Caption=" + ilStandardLIB.RsrcMngr.rsrcGetMessage("StyleGray"),
            "Tag=Office 2019 Dark Gray;Caption=" + ilStandardLIB.RsrcMngr.rsrcGetMessage("StyleDarkGray"),
            "Tag=Office 2019 Black;Caption=" + ilStandardLIB.RsrcMngr.rsrcGetMessage("StyleBlack"),
            "Tag=Office 2019 Colorful;Caption=" + ilStandardLIB.RsrcMngr.rsrcGetMessage("StyleColorful"),
            "Tag=Basic;Caption=" + ilStandardLIB.RsrcMngr.rsrcGetMessage("StyleBasic")};

            BarMngr.FillDropDown(bi, ITEMNAMES, bbiSetSkin);
        }
        /// <summary>
        /// Lists only the modules the license allows. Each tag is the enum value's name, and its
        /// caption is the resource "&lt;name&gt;.Text" from the main-form resources, the same key
        /// that SetCurrentModule uses for the status caption.
        /// </summary>
        public void bbiModule__Select(System.Object sender, EventArgs e)
        {
            BarSubItem bi = sender as BarSubItem;

            if (bi.ItemLinks.Count > 0)
                return;

            bi.ItemLinks.Clear();

            List<string> ITEMNAMES = new List<string>();

            if (LicenseController.LicCtrl.ModuleIsAvailable(Activatar.lncModules.exnModuleMsrmnts2d))
                ITEMNAMES.Add("Tag=" + Activatar.lncModules.exnModuleMsrmnts2d.ToString() + ";Caption=" +
                    ilStandardLIB.RsrcMngr.rsrcGet(exnLibExt.RsrcMainFrmName, Activatar.lncModules.exnModuleMsrmnts2d.ToString() + ".Text"));

            if (LicenseController.LicCtrl.ModuleIsAvailable(Activatar.lncModules.exnModuleMsrmnts3d))
                ITEMNAMES.Add("Tag=" + Activatar.lncModules.exnModuleMsrmnts3d.ToString() + ";Caption=" +
                    ilStandardLIB.RsrcMngr.rsrcGet(exnLibExt.RsrcMainFrmName, Activatar.lncModules.exnModuleMsrmnts3d.ToString() + ".Text"));

            if (LicenseController.LicCtrl.ModuleIsAvailable(Activatar.lncModules.exnModuleRebars))
                ITEMNAMES.Add("Tag=" + Activatar.lncModules.exnModuleRebars.ToString() + ";Caption=" +
                    ilStandardLIB.RsrcMngr.rsrcGet(exnLibExt.RsrcMainFrmName, Activatar.lncModules.exnModuleRebars.ToString() + ".Text"));

            BarMngr.FillDropDown(bi, ITEMNAMES, bbiSetModule);
        }
        public void SetCurrentModule(string mdl)
        {
            DevExpress.XtraBars.BarStaticItem bsi = m_MainFrmOps.GetBarItem(BarMngrItem.BarCurrentModule) as DevExpress.XtraBars.BarStaticItem;

            // A null or empty module clears the status caption and skips module selection.
            bsi.Caption = string.IsNullOrEmpty(mdl) ? null : ilStandardLIB.RsrcMngr.rsrcGet(exnLibExt.RsrcMainFrmName, mdl + ".Text");

            if (!string.IsNullOrEmpty(mdl))
            {
                // A name that matches none of the three modules leaves exnModuleNone, and that
                // value is still passed to SelectModule.
                Activatar.lncModules module = Activatar.lncModules.exnModuleNone;

                if (mdl == Activatar.lncModules.exnModuleMsrmnts2d.ToString())
                    module = Activatar.lncModules.exnModuleMsrmnts2d;
                else if (mdl == Activatar.lncModules.exnModuleMsrmnts3d.ToString())
                    module = Activatar.lncModules.exnModuleMsrmnts3d;
                else if (mdl == Activatar.lncModules.exnModuleRebars.ToString())
                    module = Activatar.lncModules.exnModuleRebars;

                m_Proj.ProjUI.SelectModule(module);
            }
        }
    }
}
