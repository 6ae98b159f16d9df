// Stand-in for Syncfusion's licence check (Syncfusion.Licensing), which NuGet does not serve.
// It holds no valid key and accepts none: the controls run unlicensed and say so once.
using System;

namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        static bool _noticeShown;

        // No key is valid here, so registering one leaves the controls unlicensed.
        public static void RegisterLicense(string licenseKey)
        {
        }

        // Called by each control as it is created: without a valid licence the notice is written
        // once, and the control works on.
        public static void CheckLicense()
        {
            if (_noticeShown)
                return;
            _noticeShown = true;
            Console.Error.WriteLine("Syncfusion: no valid licence key is registered; the controls run unlicensed.");
        }
    }
}
