/*
 * Wraps one SettingsViewModel, created fresh with each SettingsWindowModel instance.
 */
namespace MobileScan.ViewModels
{
    public class SettingsWindowModel : BaseViewModel
    {
        public SettingsViewModel SettingsViewModel { get; set; } = new SettingsViewModel();
    }
}
