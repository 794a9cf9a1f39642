using System;
using System.Windows.Forms;
using HostServices;
using ILVSLib;

namespace evveLin
{
    /// <summary>Chooses the program's language.</summary>
    public class SelectLangFrm : ilForm
    {
        public SelectLangFrm(Guid operationId, string lang) { LangSelected = lang; }
        public string LangSelected { get; private set; }
    }
}
