using System;
using System.Windows.Forms;
using HostServices;
using ILVSLib;

namespace evveLin
{
    /// <summary>The users of the store: list, new, edit, delete.</summary>
    public class UsersFrm : ilForm
    {
    }
}
