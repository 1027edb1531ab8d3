/*
 * A UserControl whose code only loads its XAML via InitializeComponent.
 */
using System.Windows.Controls;

namespace MobileScan.Views
{
    public partial class AddProfileDialog : UserControl
    {
        public AddProfileDialog()
        {
            InitializeComponent();
        }
    }
}
