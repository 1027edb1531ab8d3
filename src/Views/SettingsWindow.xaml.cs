using System.ComponentModel;
using System.Windows;
using MobileScan.ViewModels;

namespace MobileScan.Views
{
    public partial class SettingsWindow : Window
    {
        public SettingsWindow()
        {
            InitializeComponent();
            DataContext = new SettingsWindowModel();
        }

        /// <summary>
        /// Closing only hides the window, so the tray can show it again.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
        }
    }
}
