/*
 * Raises PropertyChanged for data binding; CallerMemberName fills in the calling property's name,
 * so setters can call OnPropertyChanged() with no argument.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace MobileScan.ViewModels
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Does nothing when no handler is attached.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
