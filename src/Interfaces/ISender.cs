/*
 * Sender contract with a settable licensed-or-demo flag plus Connect.
 */
namespace MobileScan.Interfaces
{
    public interface ISender
    {
        bool IsLicensedOrDemo { get; set; }

        void Connect();
    }
}
