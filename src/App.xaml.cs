using System;
using System.Windows;
using System.Windows.Forms;
using Microsoft.Win32;
using MobileScan.Helpers;
using MobileScan.Interfaces;
using MobileScan.Views;
using Application = System.Windows.Application;

namespace MobileScan
{
    /// <summary>
    /// The tray program: reads the config, builds the tray icon and the settings window and
    /// starts the receiver.
    /// </summary>
    public partial class App : Application
    {
        private const int DemoDays = 30;
        private ASender _sender;

        public NotifyIcon NotifyIcon { get; set; }

        public SettingsWindow SettingsWindow { get; set; }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            var config = ConfigHandler.ReadConfig();
            var firstStartup = config.FirstStartup;
            if (firstStartup)
            {
                // The demo period begins now; writing the config also keeps the keys just minted.
                config.FirstStartup = false;
                config.FirstStartupDate = DateTime.Now;
                ConfigHandler.WriteConfig(config);
            }

            LogHelper.StartLog();

            NotifyIcon = new NotifyIcon();
            var updateChecker = new AutoUpdaterUpdateChecker();
            NotifyIconHelper.InitializeSystemTrayIcon(NotifyIcon, updateChecker);

            SettingsWindow = new SettingsWindow();
            InitializeSocket("");
            updateChecker.Check();

            // On the first start the pairing code is shown, so the phone can be connected.
            if (firstStartup)
            {
                SettingsWindow.Show();
            }
        }

        /// <summary>
        /// Starts the receiver with the saved config, or hands the new config to the running one.
        /// </summary>
        public void InitializeSocket(string oldGroupSecret)
        {
            var config = ConfigHandler.ReadConfig();
            var isLicensedOrDemo = IsLicensedOrDemo(config);

            if (_sender == null)
            {
                _sender = config.UseWebService
                    ? (ASender)new SignalRSender(config, NotifyIcon, isLicensedOrDemo, oldGroupSecret)
                    : new TCPSender(config, NotifyIcon, isLicensedOrDemo);
            }

            _sender.Config = config;
            _sender.IsLicensedOrDemo = isLicensedOrDemo;
            if (_sender is SignalRSender signalRSender)
            {
                signalRSender.GroupSecret = oldGroupSecret;
            }

            _sender.Connect();
        }

        /// <summary>
        /// Licensed when the stored licensee decrypts, else a demo for 30 days from the first start.
        /// </summary>
        private static bool IsLicensedOrDemo(Config.Config config)
        {
            try
            {
                var key = Registry.CurrentUser.OpenSubKey(@"Software\ObviFen\MobileScan")?.GetValue("Lizenznehmer");
                if (key != null)
                {
                    SettingsEncryption.Decrypt(key.ToString());
                    return true;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex.ToString());
            }

            return DateTime.Now < config.FirstStartupDate.AddDays(DemoDays);
        }
    }
}
