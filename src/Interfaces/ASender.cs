using System.Windows.Forms;
using MobileScan.Helpers;
using MobileScan.Models;
using ObviFen.MobileScan.CommonComponents.Helpers;

namespace MobileScan.Interfaces
{
    /// <summary>
    /// Base of the receivers: holds the config and the tray icon, and types a built result.
    /// </summary>
    public abstract class ASender : ISender
    {
        protected ASender(Config.Config config, NotifyIcon icon, bool isLicensedOrDemo)
        {
            Config = config;
            Icon = icon;
            IsLicensedOrDemo = isLicensedOrDemo;
        }

        public Config.Config Config { get; set; }

        public NotifyIcon Icon { get; set; }

        public abstract bool IsLicensedOrDemo { get; set; }

        public abstract void Connect();

        /// <summary>
        /// Types a successful result on the UI thread (clipboard and SendKeys need it), or shows
        /// the errors of a failed one.
        /// </summary>
        protected void SenderLogic(Result<string> result, Profile profile)
        {
            if (result.Success)
            {
                System.Windows.Application.Current.Dispatcher.Invoke(() => new Output.Sender(Config).Send(result.Value, profile));
            }
            else
            {
                NotifyIconHelper.ShowMessage(Icon, "Fehler", result.PrintErrors());
            }
        }
    }
}
