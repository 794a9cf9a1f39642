/*
 * Child frame used when the application runs inside a host window. It talks to the host through
 * numbered messages sent with AppSpec.ExnServiceSendMessage. Outgoing messages report caption
 * changes and client closing. Incoming close, dock and resize messages go either to the main-frame
 * close logic or to the special-operations hooks.
 */
using System;
using System.Windows.Forms;
using exnLib;
using exnDrawings;
using HostServices;

namespace evveLin
{
    public class EvveLinRBChildFrm : EvveLinRBFrm
    {
        private const int TitleBarChangedMsg = 1;
        private const int HostSizeChangedMsg = 2;
        private const int CloseMsg = 3;
        private const int DragDoneMsg = 6;
        private const int ClientClosingMsg = 8;

        /// <summary>
        /// Set once a host-requested close is accepted, so later caption changes are no longer sent
        /// to the host.
        /// </summary>
        bool m_IsClosing = false;

        private System.ComponentModel.IContainer components = null;

        public EvveLinRBChildFrm()
        {
            InitializeComponent();
        }

        public EvveLinRBChildFrm(Guid operationId, ProjectUISpec uiSpec)
            : base(operationId, uiSpec)
        {
            InitializeComponent();
        }

        public override void SetFormCaption(string caption)
        {
            base.SetFormCaption(caption);
            // The caption is always applied locally. It is forwarded to the host only while the
            // frame is not shutting down.
            if (!m_IsClosing)
                AppSpec.ExnServiceSendMessage(TitleBarChangedMsg, Text);
        }

        /// <summary>
        /// Message ids other than close, drag-done and host-size-changed are ignored, including the
        /// ids this frame only sends.
        /// </summary>
        public override void HandleClientMessage(int msgId, string message)
        {
            switch (msgId)
            {
                case CloseMsg:
                    // Passing true to ClosingMainForm asks whether closing may go ahead. If it
                    // refuses, the host's close request is dropped and the application keeps
                    // running.
                    if (!m_MainFrmOps.ClosingMainForm(true))
                        return;
                    m_IsClosing = true;
                    Application.Exit();
                    break;
                case DragDoneMsg:
                    m_MainFrmOps.MainFrmSpecialOperations.OnClientDocked(message);
                    break;
                case HostSizeChangedMsg:
                    m_MainFrmOps.MainFrmSpecialOperations.HostFrmSizeChanged(message);
                    break;
            }
        }

        /// <summary>
        /// Tells the host that this client is closing. It sends no payload.
        /// </summary>
        private void EvveLinRBChildFrm_FormClosing(object sender, FormClosingEventArgs e)
        {
            AppSpec.ExnServiceSendMessage(ClientClosingMsg, null);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this.rbn)).BeginInit();
            this.SuspendLayout();
            // 
            // ttcCommon
            // 
            this.ttcCommon.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
            this.ttcCommon.Appearance.Options.UseFont = true;
            // 
            // rbn
            // 
            this.rbn.ExpandCollapseItem.Id = 0;
            this.rbn.SearchEditItem.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
            this.rbn.SearchEditItem.EditWidth = 150;
            this.rbn.SearchEditItem.Id = -5000;
            this.rbn.SearchEditItem.ImageOptions.AllowGlyphSkinning = DevExpress.Utils.DefaultBoolean.True;
            this.rbn.Size = new System.Drawing.Size(1179, 143);
            // 
            // EvveLinRBChildFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(1179, 699);
            this.Name = "EvveLinRBChildFrm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.EvveLinRBChildFrm_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.rbn)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
