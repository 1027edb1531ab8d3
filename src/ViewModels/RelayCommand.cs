using System;

namespace MobileScan.ViewModels
{
    /// <summary>
    /// A command that is always executable and runs the given action, ignoring the parameter.
    /// </summary>
    public class RelayCommand : RelayCommandParams
    {
        public RelayCommand(Action execute) : base(parameter => execute())
        {
        }
    }
}
