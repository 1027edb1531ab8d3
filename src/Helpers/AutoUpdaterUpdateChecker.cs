/*
 * Starts an AutoUpdater.NET check against a fixed update feed. A manual check reports errors and
 * makes the update mandatory, while a background check stays silent on errors.
 */
using AutoUpdaterDotNET;
using MobileScan.Interfaces;

namespace MobileScan.Helpers
{
    public class AutoUpdaterUpdateChecker : IUpdateChecker
    {
        public void Check(bool manualCheck = false)
        {
            AutoUpdater.ShowRemindLaterButton = false;
            AutoUpdater.RunUpdateAsAdmin = false;
            AutoUpdater.ReportErrors = manualCheck;
            AutoUpdater.Mandatory = manualCheck;
            AutoUpdater.Start("https://updates.example/desktopapps/vendor/mobilescan/AutoUpdate.xml");
        }
    }
}
