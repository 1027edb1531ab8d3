/*
 * Holds the name and description entered for a new profile, plus a bindable list of profile
 * validations that is read at construction with one of them preselected.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using MobileScan.Helpers;
using MobileScan.Interfaces;
using MobileScan.Models;

namespace MobileScan.ViewModels
{
    public class AddProfileDialogModel
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public ObservableCollection<IProfileValidation> ProfileValidations { get; set; }

        public IProfileValidation SelectedItem { get; set; }

        public AddProfileDialogModel()
        {
            ProfileValidations = new ObservableCollection<IProfileValidation>(ProfileValidationHandler.ReadProfileValidations());
            // Preselects the first validation read, or null when none are returned.
            SelectedItem = ProfileValidations.FirstOrDefault();
        }
    }
}
