// Stands in for AutoUpdater of the package Autoupdater.NET.Official; written from MobileScan's calls.
using System;
using System.Diagnostics;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;

namespace AutoUpdaterDotNET
{
    public static class AutoUpdater
    {
        private const string Caption = "Aktualisierung";

        // Kept for the callers; this stand-in has no remind-later button and starts no installer.
        public static bool ShowRemindLaterButton;
        public static bool RunUpdateAsAdmin;

        public static bool ReportErrors;
        public static bool Mandatory;

        /// <summary>
        /// Reads item/version and item/url from the XML at appCastUrl in the background and
        /// offers the download when that version is newer than the entry assembly's.
        /// </summary>
        public static void Start(string appCastUrl)
        {
            var reportErrors = ReportErrors;
            var mandatory = Mandatory;
            Task.Run(() => Check(appCastUrl, reportErrors, mandatory));
        }

        private static void Check(string appCastUrl, bool reportErrors, bool mandatory)
        {
            try
            {
                var doc = new XmlDocument();
                using (var client = new WebClient())
                {
                    doc.LoadXml(client.DownloadString(appCastUrl));
                }
                // AutoUpdater.NET also reads further item entries such as changelog and mandatory;
                // this stub reads only version and url, and a missing node ends in the catch
                // below.
                var latest = new Version(doc.SelectSingleNode("item/version").InnerText.Trim());
                var url = doc.SelectSingleNode("item/url").InnerText.Trim();
                var installed = Assembly.GetEntryAssembly().GetName().Version;

                if (latest <= installed)
                {
                    if (reportErrors)
                    {
                        MessageBox.Show($"Sie verwenden die neueste Version ({installed}).", Caption,
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    return;
                }

                // Unlike AutoUpdater.NET, which downloads the update itself, this stub only hands
                // the url to Process.Start.
                if (mandatory)
                {
                    MessageBox.Show($"Version {latest} ist verfügbar (installiert: {installed}). Die Aktualisierung ist erforderlich, der Download wird jetzt geöffnet.",
                        Caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    Process.Start(url);
                }
                else if (MessageBox.Show($"Version {latest} ist verfügbar (installiert: {installed}). Möchten Sie den Download jetzt öffnen?",
                    Caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    Process.Start(url);
                }
            }
            catch (Exception ex)
            {
                if (reportErrors)
                {
                    MessageBox.Show($"Die Suche nach Aktualisierungen ist fehlgeschlagen:\n{ex.Message}", Caption,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }
    }
}
