using LicenseServer;
using System.ServiceModel;
using Microsoft.Win32;
using MobileScan.Helpers;
using Xunit;

namespace MobileScan.Tests
{
    /// <summary>
    /// Mono's WCF finds the contract named in App.config by scanning the types of the loaded
    /// assemblies, and the program's assembly can't be scanned under Mono (its WPF types don't
    /// load). This name, found in the test assembly first, lets the lookup pass; the client still
    /// talks through the program's IIxsaTix.
    /// </summary>
    [ServiceContract(ConfigurationName = "IxsaTix.IIxsaTix")]
    internal interface IIxsaTixConfigurationName
    {
        [OperationContract]
        void GetLizenzStrings();
    }

    public class LicenseTests
    {
        [Fact]
        public void ActivationIsRefusedByTheLicenseServerAndStoresNothing()
        {
            var listener = IxsaTixServer.Start("http://127.0.0.1:8733/");
            try
            {
                var result = new LicenseHelper().GetLizenzStrings("ABCD-EFGH-1234");

                Assert.False(result.Success);
                Assert.Contains(IxsaTixServer.Refusal, result.PrintErrors());
                var key = Registry.CurrentUser.OpenSubKey(@"Software\ObviFen\MobileScan");
                foreach (var name in new[] { "UID", "LizStringA", "Lizenznehmer" })
                {
                    Assert.Null(key?.GetValue(name));
                }
            }
            finally
            {
                listener.Close();
            }
        }
    }
}
