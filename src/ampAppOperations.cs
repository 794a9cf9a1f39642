/*
 * Main-frame operations variant whose panel and rebar WBS settings depend on a WBS group looked up
 * once from the host's data.
 */
using System;
using DevExpress.XtraBars;
using Activatar;
using ILVSLib;
using exnLib;
using HostServices;
using System.Data;
using ampIntfc;

namespace evveLin
{
    public class ampAppOperations : MainFrmOperations
    {
        /// <summary>
        /// Starts at NullGuid to mean "not looked up yet".
        /// </summary>
        private Guid m_WBSGroupId = ILStandardLIB.ilStandardLIB.NullGuid;

        public override bool RebarEnableWBSItem { get { return RebarElmntNewWBSId == Guid.Empty; } }
        public override string RebarElmntWBSCaption { get { return "RebarElmntWBSGroupCaption"; } }
        public override string RebarSelectWBSMsg { get { return "SelectWBSGroup"; } }
        public override Guid RebarElmntNewWBSId
        {
            get
            {
                // The lookup runs while the field still equals NullGuid. Guid.Empty is stored
                // first and stays the result unless the lookup succeeds.
                if (m_WBSGroupId == ILStandardLIB.ilStandardLIB.NullGuid)
                {
                    m_WBSGroupId = Guid.Empty;

                    // Reads the GroupId token from the interface parameters, which are split on
                    // ";". For example, "GroupId=42" gives 42. A missing or non-numeric token
                    // gives 0, which skips the query.
                    int amp_id = ilLIB.s2i(ILStandardLIB.ilStandardLIB.ReadToken("GroupId", exnAppInterfaces.AppInterfaceBase.Intfc.Param, ";"), 0);
                    if (amp_id > 0)
                    {
                        DataTable table = Proj.Services.ProjectsHostServices.DataOp(new ampDataOpParams { OpCode = ampDataOpCode.GetAMP2WBSRel, AMPId = amp_id });
                        // Only a single matching relation row is accepted. Zero rows or several
                        // rows leave the result at Guid.Empty.
                        if (table.Rows.Count == 1)
                            m_WBSGroupId = new Guid(table.Rows[0]["WPGID"].ToString());
                    }
                }
                return m_WBSGroupId;
            }
        }
        /// <summary>
        /// With no group resolved the building panel is shown. Otherwise the rebar panel is shown.
        /// </summary>
        public override ProjectPanel Panels { get { return RebarElmntNewWBSId == Guid.Empty ? ProjectPanel.BuildingPanel : ProjectPanel.RebarPanel; } }

        public ampAppOperations(Guid operationId, IMainFrm mainFrm, ProjectUISpec uiSpec)
            : base(operationId, mainFrm, uiSpec) { }
    }
}
