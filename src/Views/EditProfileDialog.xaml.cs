using System.Windows;
using MobileScan.ViewModels;

namespace MobileScan.Views
{
    public partial class EditProfileDialog : Window
    {
        public EditProfileDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Closes with true only when the key syntax and every placeholder are valid.
        /// </summary>
        private void OkAction(object sender, RoutedEventArgs e)
        {
            var vm = (EditProfileDialogModel)DataContext;
            var result = vm.ValidateInput();
            result.Merge(vm.ValidateFieldDefinition());

            if (result.Success)
            {
                DialogResult = true;
            }
            else
            {
                MessageBox.Show(result.PrintErrors(), "Fehler");
            }
        }
    }
}
