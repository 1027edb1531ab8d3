/*
 * Code-behind that only calls InitializeComponent to build the control from its XAML.
 */
using System.Windows.Controls;

namespace MobileScan.Views.ProfileValidation
{
    public partial class AddFieldDefinitionDialog : UserControl
    {
        public AddFieldDefinitionDialog()
        {
            InitializeComponent();
        }
    }
}
