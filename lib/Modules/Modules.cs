using System;
using System.Data;
using System.Windows.Forms;
using exnLib;
using exnMediatorLib;
using HostServices;

namespace exnMsrmntsBase
{
    public class MsrmntsBaseIntfc : MediatorIntfc
    {
        public MsrmntsBaseIntfc(IProjectMediator mediator, IProjectDomainExt proj) : base(mediator, proj) { }
    }
}

namespace exnMsrmntsBaseUI
{
    public class MsrmntsBaseUIIntfc : MediatorIntfc
    {
        public MsrmntsBaseUIIntfc(IProjectMediator mediator, IProjectDomainExt proj) : base(mediator, proj) { }
    }
}

namespace exnMsrmnts2d
{
    public class Msrmnts2dIntfc : MediatorIntfc
    {
        public Msrmnts2dIntfc(IProjectMediator mediator, IProjectDomainExt proj) : base(mediator, proj) { }
    }

    public static class Msrmnt2d
    {
        /// <summary>The library's Params table.</summary>
        public static DataTable GetInstanceResParams() { throw new NotImplementedException(); }
    }

    public class Msrmnts2dAnalysisV2
    {
        public Msrmnts2dAnalysisV2(IProjectDomainExt proj) { }
        public void AnalyseWBSItems(bool withRebars) { throw new NotImplementedException(); }
    }
}

namespace exnMsrmnts2dUI
{
    public class Msrmnts2dUIIntf : MediatorIntfc
    {
        public Msrmnts2dUIIntf(IProjectMediator mediator, IProjectDomainExt proj) : base(mediator, proj) { }
    }
}

namespace exnMsrmntsRebars
{
    public class MsrmntsRebarsIntfc : MediatorIntfc
    {
        public MsrmntsRebarsIntfc(IProjectMediator mediator, IProjectDomainExt proj) : base(mediator, proj) { }
    }
}

namespace exnMsrmntsRebarsUI
{
    public class MsrmntsRebarsUIIntfc : MediatorIntfc
    {
        public MsrmntsRebarsUIIntfc(IProjectMediator mediator, IProjectDomainExt proj) : base(mediator, proj) { }
    }
}

namespace exnMsrmntsIfc
{
    public class MsrmntsIfcIntfc : MediatorIntfc
    {
        public MsrmntsIfcIntfc(IProjectMediator mediator, IProjectDomainExt proj) : base(mediator, proj) { }
    }
}

namespace exnMsrmntsIfcUI
{
    public class MsrmntsIfcUIIntfc : MediatorIntfc
    {
        public MsrmntsIfcUIIntfc(IProjectMediator mediator, IProjectDomainExt proj) : base(mediator, proj) { }
    }
}

namespace exnDrawings
{
    public class DrawingsIntfc : MediatorIntfc
    {
        public DrawingsIntfc(IProjectMediator mediator, IProjectDomainExt proj) : base(mediator, proj) { }
    }
}

namespace exnWBS
{
    public class WBSIntfc : MediatorIntfc
    {
        public WBSIntfc(IProjectMediator mediator, IProjectDomainExt proj) : base(mediator, proj) { }
    }
}

namespace exnExport
{
    public class ProjExportPrms { }

    public class ProjExportsIntfc : MediatorIntfc
    {
        public ProjExportsIntfc(IProjectMediator mediator, IProjectDomainExt proj) : base(mediator, proj) { }
    }
}
