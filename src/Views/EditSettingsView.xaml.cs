/*
 * A window whose OK handler sets DialogResult to true, which closes it and makes ShowDialog return
 * true.
 */
using System.Windows;

namespace MobileScan.Views
{
    public partial class EditSettingsView : Window
    {
        public EditSettingsView()
        {
            InitializeComponent();
        }

        private void OkAction(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
