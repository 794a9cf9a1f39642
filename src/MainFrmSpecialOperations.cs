/*
 * Lifecycle logic for the main form, attached to it from outside. OnCreate sets the caption and
 * icon, announces program start and subscribes to Load, KeyDown and FormClosing. Load restores
 * layout and controls, then starts the library and project, then queues AfterLoad. Closing asks
 * the main-frame operations for permission first. Only then does it save the layout, close the
 * project and release the global main-form reference. The shared state is the main-frame
 * operations object; both the form and the project are reached through it.
 */
using System;
using DevExpress.XtraEditors;
using System.Windows.Forms;
using exnLib;
using ILVSLib;
using ILVSLib.Notifications;
using Activatar;
using Licensing;
using ILStandardLIB;

namespace evveLin
{
    public class MainFrmSpecialOperations : IMainFrmSpecialOperations
    {
        protected IMainFrmOperations m_MainFrmOps;
        /// <summary>
        /// Both accessors read through m_MainFrmOps on every use. m_Form is null when the main
        /// frame is not a Form.
        /// </summary>
        private IMainFrm m_MainFrm { get { return m_MainFrmOps.MainFrm; } }
        protected Form m_Form { get { return m_MainFrm as Form; } }
        /// <summary>
        /// Guards the Load handler so that its initialisation runs at most once per instance.
        /// </summary>
        protected bool m_SkipLoad = false;

        public MainFrmSpecialOperations(IMainFrmOperations mainFrmOps)
        {
            this.m_MainFrmOps = mainFrmOps;
        }

        public virtual void OnCreate()
        {
            m_MainFrm.SetFormCaption(m_MainFrmOps.PrepareFormCaption(""));
            m_MainFrm.SetFormIcon(m_MainFrmOps.SetBackgroundAndIcon(m_MainFrm.PictureEdit, m_Form.Icon));
            NotificationsManager.SendNotification(new HostAppNotificationMessage(HostAppNotificationCode.ProgramStarted, this));
            m_Form.FormClosing += new FormClosingEventHandler(EvveLinFrm_FormClosing);
            m_Form.Load += new EventHandler(EvveLinFrm_Load);
            m_Form.KeyDown += new KeyEventHandler(EvveLinFrm_KeyDown);
        }

        void EvveLinFrm_Load(object sender, EventArgs e)
        {
            // If Load fires again, it does nothing. Library and project initialisation must not
            // repeat.
            if (m_SkipLoad)
                return;
            m_SkipLoad = true;
            InitForm();
            exnLibExt.ClearDBXRefs("");
            m_MainFrm.SetFormPicture(ilLIB.AppFlags.IsStandAlone);
            m_MainFrmOps.InitLibrary();
            m_MainFrmOps.InitProject();
            // BeginInvoke queues AfterLoad on the form's message loop. It therefore runs after
            // this Load handler, and the rest of form loading, has returned.
            m_Form.BeginInvoke(new MethodInvoker(m_MainFrmOps.AfterLoad));
        }

        protected virtual void SetupForm()
        {
            // Maximises the window when the layout saved under "Extraxion" cannot be restored, or
            // when the main frame reports it was not restored from the registry.
            if (!ilLIB.RestoreControlLayout(m_Form, "Extraxion") || !m_MainFrm.LayoutRestoredFromRegistry)
                m_Form.WindowState = FormWindowState.Maximized;
        }

        protected virtual void InitForm()
        {
            SetupForm();
            m_MainFrm.PrepareControls(m_MainFrm.BarManager, null, exnLibExt.RsrcMainFrmName, true);
        }

        private void EvveLinFrm_Activated(object sender, EventArgs e)
        {
        }

        private void EvveLinFrm_Deactivate(object sender, EventArgs e)
        {
        }

        void EvveLinFrm_KeyDown(object sender, KeyEventArgs e)
        {
            // Keys reach the active document only when a project and a document control both
            // exist. e.Handled takes the document's answer, so unhandled keys continue to the
            // form.
            if (m_MainFrmOps.Proj != null)
                e.Handled = m_MainFrmOps.Proj.ProjUI.ActiveDocumentCtrl != null && m_MainFrmOps.Proj.ProjUI.DoDocEvent(e);
        }

        private void EvveLinFrm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Passing false to ClosingMainForm asks whether the close may go ahead. A false answer
            // cancels the close and leaves the project open.
            e.Cancel = !m_MainFrmOps.ClosingMainForm(false);
            if (!e.Cancel)
            {
                CloseEvveLinFrm(true);
                // The notification client is removed only on a confirmed close; a cancelled close keeps it.
                NotificationsManager.RemoveNotificationClient(m_MainFrmOps as INotificationClient);
            }
        }

        protected virtual void CloseEvveLinFrm(bool saveLayout)
        {
            // Saves under the same "Extraxion" name that SetupForm restores from.
            if (saveLayout)
                ilLIB.SaveControlLayout(m_Form, "Extraxion", null);
            m_MainFrmOps.CloseProject();
            // The global main-form reference is cleared only if it still points at this form.
            if (ilLIB.MainForm == m_Form)
                ilLIB.MainForm = null;
        }

        public virtual void ExitApp()
        {
            // A standalone instance closes its form. A hosted instance sets DialogResult.OK, which
            // ends a modal ShowDialog, but only when the WPs feature is licensed and enabled. In
            // any other hosted case nothing happens.
            if (ilLIB.AppFlags.IsStandAlone)
                m_Form.Close();
            else if (!ilLIB.AppFlags.IsStandAlone && LicenseController.FeatureSupported(LicenseController.WPs) && ilLIB.AppFlags.EnableWPs)
                m_Form.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Empty hooks for subclasses. The child frame calls them when the host reports a docking
        /// or a size change.
        /// </summary>
        public virtual void OnClientDocked(string message) { }
        public virtual void HostFrmSizeChanged(string message) { }
    }
}
