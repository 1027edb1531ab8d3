/*
 * Loads the stored scans from ItemLogHandler into a bindable collection when constructed, and
 * reloads them after clearing, so the view shows what the handler holds.
 */
using System.Collections.ObjectModel;
using MobileScan.Helpers;

namespace MobileScan.ViewModels.ItemLogViewModels
{
    /// <summary>
    /// The stored scans and the command that clears them.
    /// </summary>
    public class ItemLogViewModel : BaseViewModel
    {
        private ObservableCollection<Models.ItemLog.ItemLog> _itemLogs;

        public ObservableCollection<Models.ItemLog.ItemLog> ItemLogs
        {
            get => _itemLogs;
            set
            {
                // Skips notification only when the same collection instance is set again; a new
                // collection with the same items still notifies.
                if (Equals(_itemLogs, value)) return;
                _itemLogs = value;
                OnPropertyChanged();
            }
        }

        public RelayCommand ClearCommand { get; }

        public ItemLogViewModel()
        {
            ClearCommand = new RelayCommand(ClearAction);
            ReadItemLogs();
        }

        private void ClearAction()
        {
            ItemLogHandler.ClearItemLog();
            // Reading again replaces the collection with a new instance, so the setter notifies
            // and the view rebinds.
            ReadItemLogs();
        }

        private void ReadItemLogs()
        {
            ItemLogs = new ObservableCollection<Models.ItemLog.ItemLog>(ItemLogHandler.ReadItemLog());
        }
    }
}
