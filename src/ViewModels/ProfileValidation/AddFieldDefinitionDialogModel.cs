/*
 * Plain auto-properties for Name, Description, FilterZahl, FilterValue and a selected
 * IProfileValidation; none of these setters notifies anything.
 */
using MobileScan.Interfaces;

namespace MobileScan.ViewModels.ProfileValidation
{
    public class AddFieldDefinitionDialogModel : BaseViewModel
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public int FilterZahl { get; set; }
        public string FilterValue { get; set; }
        public IProfileValidation SelectedItem { get; set; }
    }
}
