using System;
using HostServices;

namespace exnMsrmntsBase
{
    /// <summary>The parameters of measurement drawings, kept in a store as name/value pairs.</summary>
    public class TemplateParams
    {
        public static TemplateParams GetParams(Services services) { throw new NotImplementedException(); }
        public void SaveParams(Services services) { throw new NotImplementedException(); }
    }

    public class MeasurementDrngParamsFrm : ILVSLib.ilForm
    {
        public MeasurementDrngParamsFrm(Guid operationId, TemplateParams prms, bool readOnly) { throw new NotImplementedException(); }
    }
}
