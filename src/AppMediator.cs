/*
 * Routes application-level mediator actions to the modules that carry them out. MdtrExec returns
 * whatever the module call produces. Any action that has no case in the switch gets null back.
 */
using System;
using exnLib;
using exnMsrmnts2d;
using exnMsrmnts2dUI;
using exnMsrmntsBase;
using exnMsrmntsBaseUI;
using exnMsrmntsIfc;
using exnMsrmntsRebars;
using exnMsrmntsRebarsUI;
using exnDrawings;
using exnProject;
using exnProjectUI;
using exnWBS;
using Activatar;
using ILVSLib;

namespace evveLin
{
    public class AppMediator : exnMediatorLib.MediatorBase, IAppMediator
    {
        public AppMediator()
        {
            InitalizeModules();
        }

        private void InitalizeModules() { }

        /// <summary>
        /// The import action returns null whether or not it succeeds. Callers learn about success
        /// only through the resource message box.
        /// </summary>
        public object MdtrExec(AppMdtrActions ActionId, object prms)
        {
            switch (ActionId)
            {
                case AppMdtrActions.ShowFormulas:
                    return Msrmnt2d.GetInstanceResParams();
                case AppMdtrActions.DeleteAllProjects:
                    return exnProjectUI.ProjectUIIntfc.DeleteProjectAction();
                case AppMdtrActions.ExecExnProjectImport:
                    // Runs the import with an empty Guid and a null argument against the project
                    // data store from ExnAppServices. The message is shown only when PerformAction
                    // reports success.
                    ImportProjectAction importProjectAction = new exnProjectUI.ImportProjectAction(Guid.Empty, null);
                    if (importProjectAction.PerformAction(exnServices.ExnAppServices.ExnDataStores.Proj))
                        ilLIB.MsgBoxRsrc("ProjectImportCompleted", false);
                    break;
            }
            return null;
        }
    }
}
