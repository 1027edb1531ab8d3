/*
 * Carries the same values as the add model plus Id, IsCustom and Editable. All are
 * auto-properties, so these setters raise no change notification themselves.
 */
using System;
using MobileScan.Interfaces;

namespace MobileScan.ViewModels.ProfileValidation
{
    public class EditFieldDefinitionDialogModel : BaseViewModel
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int FilterZahl { get; set; }
        public string FilterValue { get; set; }
        public bool IsCustom { get; set; }
        public bool Editable { get; set; }
        public IProfileValidation SelectedItem { get; set; }
    }
}
