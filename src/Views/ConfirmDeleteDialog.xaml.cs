/*
 * Code-behind with no logic: the constructor just builds the XAML-defined content.
 */
using System.Windows.Controls;

namespace MobileScan.Views
{
    public partial class ConfirmDeleteDialog : UserControl
    {
        public ConfirmDeleteDialog()
        {
            InitializeComponent();
        }
    }
}
