/*
 * A UserControl whose constructor loads the markup and adds nothing else.
 */
using System.Windows.Controls;

namespace MobileScan.Views.License
{
    public partial class LicenseDialog : UserControl
    {
        public LicenseDialog()
        {
            InitializeComponent();
        }
    }
}
