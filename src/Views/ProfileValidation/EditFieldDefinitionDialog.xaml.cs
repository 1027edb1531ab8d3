/*
 * The constructor builds the XAML content; no handlers or state live in this code.
 */
using System.Windows.Controls;

namespace MobileScan.Views.ProfileValidation
{
    public partial class EditFieldDefinitionDialog : UserControl
    {
        public EditFieldDefinitionDialog()
        {
            InitializeComponent();
        }
    }
}
