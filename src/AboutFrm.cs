using System;
using System.Windows.Forms;
using HostServices;
using ILVSLib;

namespace evveLin
{
    /// <summary>Title, version and licence state; "Activate" asks for the licence.</summary>
    public class AboutFrm : ilForm
    {
        public bool ActivateProduct { get; private set; }
    }

    /// <summary>The About form of the stand-alone amp programs: the store they work on.</summary>
    public class ampSAAboutFrm : ilForm
    {
        public ampSAAboutFrm(DatastoreSpec dsSpec) { }
    }
}
