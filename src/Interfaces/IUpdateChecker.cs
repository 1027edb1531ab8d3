/*
 * Update-check contract; manualCheck defaults to false when callers omit it.
 */
namespace MobileScan.Interfaces
{
    public interface IUpdateChecker
    {
        void Check(bool manualCheck = false);
    }
}
