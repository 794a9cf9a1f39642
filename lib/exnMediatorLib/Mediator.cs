using System;
using exnLib;

namespace exnMediatorLib
{
    /// <summary>A mediator: its interfaces, one slot per hundred of action codes.</summary>
    public class MediatorBase
    {
        protected MediatorIntfc[] m_Intfcs;
    }

    /// <summary>One module's part of a project mediator.</summary>
    public class MediatorIntfc
    {
        protected readonly IProjectMediator m_Mediator;
        protected readonly IProjectDomainExt m_Proj;

        public MediatorIntfc(IProjectMediator mediator, IProjectDomainExt proj)
        {
            m_Mediator = mediator;
            m_Proj = proj;
        }

        /// <summary>Runs an action the module owns; null for actions it does not own.</summary>
        public virtual object IntfcExec(ProjMdtrActions actionId, object prms) { return null; }

        public virtual void Close() { }
    }

    public class CalcMsrmntsPrms
    {
        public MsrmntsCalcMode CalcMode { get; set; }
        /// <summary>Recomputes every measurement, else only those without a quantity.</summary>
        public bool IsRecalc { get; set; }
    }
}
