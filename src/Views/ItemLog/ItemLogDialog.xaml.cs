/*
 * Only InitializeComponent runs here; this code adds no behavior of its own.
 */
using System.Windows.Controls;

namespace MobileScan.Views.ItemLog
{
    public partial class ItemLogDialog : UserControl
    {
        public ItemLogDialog()
        {
            InitializeComponent();
        }
    }
}
