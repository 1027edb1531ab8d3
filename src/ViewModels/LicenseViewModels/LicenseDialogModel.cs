/*
 * Holds one settable string, Lizenz, on top of BaseViewModel.
 */
namespace MobileScan.ViewModels.LicenseViewModels
{
    public class LicenseDialogModel : BaseViewModel
    {
        public string Lizenz { get; set; }
    }
}
