/*
 * Activates a license through the IxsaTixClient service and stores the returned license values on
 * the machine. GetLizenzStrings sends the license key together with the MAC address of the first
 * active network interface, the fixed program name and the running assembly's version. A nonblank
 * Fehler in the reply becomes an error alert. Any other reply becomes a success alert, and its
 * three values are written to the current user's registry. Each step adds its alerts to one
 * Result, so the caller sees every problem at once.
 */
using ObviFen.MobileScan.CommonComponents.Helpers;
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using Microsoft.Win32;

namespace MobileScan.Helpers
{
    public class LicenseHelper
    {
        private MobileScan.IxsaTix.IxsaTixClient Client { get; set; }
        public string ZenveLinProgrammBez { get; set; }

        public LicenseHelper()
        {
            Client = new MobileScan.IxsaTix.IxsaTixClient();
            // This value goes to the service as ProgrammBez on every activation request.
            ZenveLinProgrammBez = "EvnoTo";
        }
        
        public Result CheckServiceStatus()
        {
            var result = new Result();
            return result;
        }
        public Result<MobileScan.IxsaTix.LizenzStrings> GetLizenzStrings(string lizenz)
        {
            var result = new Result<MobileScan.IxsaTix.LizenzStrings>();
            var para = new MobileScan.IxsaTix.LizenzStrings();
            // A missing MAC address only adds an error alert through Merge; the request is still
            // sent with whatever Value holds.
            var macAdressResult = GetMacAddress();
            result.Merge(macAdressResult);
            para.LizKey = lizenz;
            para.MacAddress = macAdressResult.Value;
            para.ProgrammBez = ZenveLinProgrammBez;
            para.Version = Assembly.GetExecutingAssembly().GetName().Version.ToString();

            var lizenzStrings = this.Client.GetLizenzStrings(para);
            // Only a blank Fehler counts as success, and only then is anything written to the
            // registry.
            if (!string.IsNullOrWhiteSpace(lizenzStrings.Fehler))
            {
                result.AddAlert(new Alert("Lizenzaktivierung", lizenzStrings.Fehler, LevelEnum.Error));
            }
            else
            {
                result.AddAlert(new Alert("Lizenzaktivierung", "Die Lizenz wurde erfolgreich aktiviert", LevelEnum.Valid));

                // The values are stored under HKCU\Software\ObviFen\MobileScan after passing
                // through SettingsEncryption.Crypt.
                var subkey = Registry.CurrentUser.OpenSubKey("Software", true).CreateSubKey("ObviFen").CreateSubKey("MobileScan");
                var uid = SettingsEncryption.Crypt(lizenzStrings.UID);
                var licString = SettingsEncryption.Crypt(lizenzStrings.LizStringA);
                var liznehm = SettingsEncryption.Crypt(lizenzStrings.Lizenznehmer);
                subkey.SetValue("UID", uid);
                subkey.SetValue("LizStringA", licString);
                subkey.SetValue("Lizenznehmer", liznehm);



            }
            return result;
        }

        /// <summary>
        /// Takes the first interface whose status is Up, in the order GetAllNetworkInterfaces
        /// returns them. PhysicalAddress.ToString gives the bytes as hex digits with no separators,
        /// for example 001122AABBCC. The value is null only when no interface is up.
        /// </summary>
        private Result<string> GetMacAddress()
        {
            var result = new Result<string>();
            var mac = (from nic in NetworkInterface.GetAllNetworkInterfaces()
                       where nic.OperationalStatus == OperationalStatus.Up

                       select nic.GetPhysicalAddress().ToString()).FirstOrDefault();

            if (mac == null)
            {
                result.AddAlert(new Alert("Mac Address", "There was a problem finding the mac address", LevelEnum.Error));
            }
            else
            {
                result.Value = mac;
            }
            return result;
        }
    }
}
