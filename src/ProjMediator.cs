/*
 * Project-level mediator that fans actions out to a fixed, ordered set of module interfaces. The
 * constructor registers itself on the project and builds the interface array. License checks leave
 * null slots for modules that are not available. Exec either picks one interface by the action
 * id's hundreds band, or broadcasts the action to every slot that is present. CloseProject closes
 * each interface and empties its slot.
 */
using System;
using exnLib;
using exnMediatorLib;
using exnMsrmnts2d;
using exnMsrmnts2dUI;
using exnMsrmntsBase;
using exnMsrmntsBaseUI;
using exnMsrmntsIfc;
using exnMsrmntsIfcUI;
using exnMsrmntsRebars;
using exnMsrmntsRebarsUI;
using exnDrawings;
using exnProject;
using exnWBS;
using ILVSLib;
using Licensing;
using exnProjectUI;
using Activatar;
using exnExport;

namespace evveLin
{
    public class ProjMediator : exnMediatorLib.MediatorBase, IProjectMediator
    {
        IProjectDomainExt m_Proj;

        public ProjMediator(IProjectDomainExt proj)
        {
            m_Proj = proj;
            // The mediator links itself onto the project before the modules are built, so each
            // interface constructor receives a project that already points back here.
            m_Proj.ProjMediator = this;
            InitalizeModules();
        }

        private void InitalizeModules()
        {
            // The position of each entry is its action band: slot i serves action ids i*100 to
            // i*100+99. There are 13 slots, from MsrmntsBaseIntfc at 0 to ProjExportsIntfc at 12.
            // Reordering them re-routes actions. Unlicensed modules stay as null placeholders so
            // that later indexes do not shift.
            m_Intfcs = new MediatorIntfc[] 
            { 
                new MsrmntsBaseIntfc(this, m_Proj)
                , LicenseController.LicCtrl.ModuleIsAvailable(lncModules.Msrmnts2d) ? new Msrmnts2dIntfc(this, m_Proj) : null
                , LicenseController.LicCtrl.ModuleIsAvailable(lncModules.MsrmntsRebars) ? new MsrmntsRebarsIntfc(this, m_Proj) : null
                , new WBSIntfc(this, m_Proj)
                , new ProjectIntfc(this, m_Proj)
                , new DrawingsIntfc(this, m_Proj)
                , new ProjectUIIntfc(this, m_Proj)
                , new MsrmntsBaseUIIntfc(this, m_Proj)
                , LicenseController.LicCtrl.ModuleIsAvailable(lncModules.Msrmnts2d) ? new Msrmnts2dUIIntf(this, m_Proj) : null
                , LicenseController.LicCtrl.ModuleIsAvailable(lncModules.MsrmntsRebars) ? new MsrmntsRebarsUIIntfc(this, m_Proj) : null
                , LicenseController.LicCtrl.ModuleIsAvailable(lncModules.MsrmntsIFC) ? new MsrmntsIfcUIIntfc(this, m_Proj) : null
                , LicenseController.LicCtrl.ModuleIsAvailable(lncModules.MsrmntsIFC) ? new MsrmntsIfcIntfc(this, m_Proj) : null
                , new ProjExportsIntfc(this, m_Proj)

            };
        }

        /// <summary>
        /// Calls all interface classes, each responsible for executing the action if it can.
        /// Turn on/off callAll when using of an Interface is implemented.
        /// <param name="callAll">according to the actionId:
        ///                                           = true, all interfaces will get called
        ///                                           = false, if the action is implemented the right interface is called</param>
        /// </summary>
        public object Exec(ProjMdtrActions actionId, object prms, bool callAll = false)
        {
            //Execute on the required Intfc 
            if (!callAll)
            {
                // Example: action id 305 gives i = 3, which selects WBSIntfc. An unlicensed slot,
                // or one emptied by CloseProject, makes Exec return null without any call.
                int i = (int)actionId / 100;
                if (i < m_Intfcs.Length)
                {
                    if (m_Intfcs[i] != null)
                        return m_Intfcs[i].IntfcExec(actionId, prms);
                }
                else
                    ilLIB.ThrowExceptionSNH("Action not implemented");
            }
            //Excute on all Intfc
            else
            {
                // In broadcast mode, the results of the individual interfaces are thrown away, and
                // the caller always gets null.
                foreach (MediatorIntfc mI in m_Intfcs)
                    if (mI != null)
                        mI.IntfcExec(actionId, prms);
            }
            return null;
        }

        public void CloseProject()
        {
            // A null array returns immediately, before the loop.
            if (m_Intfcs == null)
                return;
            for (int i = 0; i < m_Intfcs.Length; i++)
                if (m_Intfcs[i] != null)
                {
                    m_Intfcs[i].Close();
                    // The slot is set to null once closed. Repeated calls skip it, and later Exec
                    // calls on its band return null.
                    m_Intfcs[i] = null;
                }
        }

    }
}
