/*
 * Main-frame operations variant that keeps all MainFrmOperations behaviour and only reports the
 * measurements panel as its project panel.
 */
using System;
using DevExpress.XtraBars;
using Activatar;
using ILVSLib;
using exnLib;
using HostServices;
using ILStandardLIB;
using ampIntfc;
using exnAppInterfaces;

namespace evveLin
{
    public class aceAppOperations : MainFrmOperations
    {
        public override ProjectPanel Panels { get { return ProjectPanel.MeasurementsPanel; } }

        public aceAppOperations(Guid operationId, IMainFrm mainFrm, ProjectUISpec uiSpec)
            : base(operationId, mainFrm, uiSpec) { }
    }
}
