/*
 * Code-behind for the settings panel, whose click handlers switch advanced settings, choose the
 * default profile, save settings and move, minimize or close the hosting window. The window
 * handlers climb the logical tree from Parent to the nearest Window or SettingsWindow. Profile and
 * config changes are written straight through ProfileHandler and ConfigHandler.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MobileScan.Helpers;
using MobileScan.Models;
using MobileScan.ViewModels;

namespace MobileScan.Views
{
    public partial class SettingsView : UserControl
    {
        /// <summary>
        /// Click counter for SecretAction; starting at 1 makes the fifth click the first one that
        /// reaches a multiple of 5.
        /// </summary>
        public int Count { get; set; } = 1;

        public SettingsView()
        {
            InitializeComponent(); 
        }

        private void SecretAction(object sender, MouseButtonEventArgs e)
        {
            // Fires on every fifth click: clicks 5, 10 and 15 see Count 5, 10 and 15, and the
            // clicks in between only increment.
            if (Count % 5 == 0)
            {
                var viewmodel = (SettingsViewModel) ((Button) sender).DataContext;
                viewmodel.ActivateSecretSettings();
                // The config is written right after the change, so the switch persists without a
                // separate save.
                ConfigHandler.WriteConfig(viewmodel.Config);
                // The message reflects AdvancedSettings as it stands after ActivateSecretSettings
                // has run.
                var message = viewmodel.Config.AdvancedSettings ? "aktiviert" : "deaktiviert";
                MessageBox.Show("Erweiterte Einstellungen "+message+"!");
            }

            Count++;
        }

        /// <summary>
        /// Marks the clicked profile of the shown list as the only default, stores the list and
        /// shows it again.
        /// </summary>
        private void SelectDefaultProfile(object sender, MouseButtonEventArgs e)
        {
            var profile = (Profile) ((Grid) sender).DataContext;
            var viewmodel = (SettingsViewModel) DataContext;
            var profiles = viewmodel.Profiles.ToList();
            foreach (var p in profiles)
            {
                // Profiles are matched by Id, so every profile sharing the clicked Id becomes
                // default and all others are cleared.
                p.IsDefault = p.Id == profile.Id;
            }

            ProfileHandler.WriteProfiles(profiles);
            // Replaces the collection with the stored profiles rather than keeping the edited
            // copies, so the list shows what was written.
            viewmodel.Profiles = new ObservableCollection<Profile>(ProfileHandler.ReadProfiles());
        }


        #region Top-Task methods

        private void UIElement_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Find Current Window
            DependencyObject current = Parent;
            // If no Window ancestor exists, the walk reaches null and GetParent throws, so this
            // handler needs the panel to be hosted in a Window.
            while (!(current is Window))
                current = LogicalTreeHelper.GetParent(current);

            // Drag Window with panel
            ((Window) current).DragMove();
        }

        private void InfoAction(object sender, RoutedEventArgs e)
        {
            // Open Info-Page in default browser
            System.Diagnostics.Process.Start("https://mobilescan.example");
        }


        private void MinimizeAction(object sender, RoutedEventArgs e)
        {
            // Find Current Window
            DependencyObject current = Parent;
            while (!(current is Window))
                current = LogicalTreeHelper.GetParent(current);

            // Minimize Current Window
            ((Window) current).WindowState = WindowState.Minimized;
        }


        private void CloseAction(object sender, RoutedEventArgs e)
        {
            // Find Current Window
            DependencyObject current = Parent;
            while (!(current is Window))
                current = LogicalTreeHelper.GetParent(current);

            // Close Current Window
            ((Window) current).Close();
        }

        #endregion

        private void ClickOnStarToSaveSettings(object sender, RoutedEventArgs e)
        {
            // Find Current Window
            DependencyObject current = Parent;
            // The cast chain needs the SettingsWindow's DataContext to be a SettingsWindowModel;
            // saving goes through its SettingsViewModel, not through this control's own
            // DataContext.
            while (!(current is SettingsWindow))
                current = LogicalTreeHelper.GetParent(current);
            // Save settings
            var win = (SettingsWindow) current;
            ((SettingsWindowModel) win.DataContext).SettingsViewModel.SaveSettingsAction();
        }

        private void SaveSettingsOnChange(object sender, RoutedEventArgs e)
        {
            // Find Current Window
            DependencyObject current = Parent;
            while (!(current is SettingsWindow))
                current = LogicalTreeHelper.GetParent(current);
            // Save settings
            var win = (SettingsWindow) current;
            ((SettingsWindowModel) win.DataContext).SettingsViewModel.SaveSettingsAction();
        }
    }
}
