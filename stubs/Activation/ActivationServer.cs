// Stand-in for the vendor's activation (licence) server, which is not served, written for evveLin.
// It ALWAYS refuses: every request returns false with no licence data. No key, file, setting,
// flag or date changes that, so the program always runs unlicensed.
namespace Activation
{
    public static class ActivationServer
    {
        /// <summary>Asks the activation server for a licence. Always refused.</summary>
        public static bool RequestLicense(string productCode, out string licenseData)
        {
            licenseData = null;
            return false;
        }
    }
}
