/*
 * Backs a profile editing dialog by holding a profile's settings and its collection of field
 * definitions, each as a property that raises change notification only when the new value differs
 * from the stored one. The constructor wires the commands. The add, edit and delete actions each
 * open a MaterialDesign dialog on the "Root2Dialog" host and await its boolean result before they
 * touch Definitions. Editing copies a definition into a separate dialog model and writes the
 * values back only on a true result, so cancelling leaves the original as it was. Two validators
 * inspect Value, one for unknown {{name}} placeholders and one for the key-sequence grammar, and
 * both report problems as alerts in a returned Result instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows;
using MaterialDesignThemes.Wpf;
using MobileScan.Helpers;
using MobileScan.Interfaces;
using MobileScan.Models;
using MobileScan.ViewModels.ProfileValidation;
using MobileScan.Views;
using MobileScan.Views.ProfileValidation;
using ObviFen.MobileScan.CommonComponents.Helpers;

namespace MobileScan.ViewModels
{
    /// <summary>
    /// Definitions is not assigned in the constructor, so a caller must set it before
    /// ValidateFieldDefinition or any definition command runs, because those call FirstOrDefault,
    /// Add or Remove on it.
    /// </summary>
    public class EditProfileDialogModel : BaseViewModel
    {
        private Guid _id;
        private string _name;
        private string _description;
        private string _value;
        private bool _isEnabled;
        private bool _isCustom;
        private string _regex;
        private string _delemiter;
        private int _delay;
        private bool _changed;
        /// <summary>
        /// Add and delete change this collection in place, while edit changes FieldDefinition
        /// objects inside it, so the collection reference itself stays the same through all three.
        /// </summary>
        private ObservableCollection<FieldDefinition> _definitions;
        /// <summary>
        /// Handed on to the add and edit dialog models so those dialogs work against the same
        /// validation item as this dialog.
        /// </summary>
        private IProfileValidation _selectedItem;
        private RelayCommandParams _editDefinitionCommand;
        private RelayCommandParams _deleteDefinitionCommand;
        private RelayCommand _addDefinitionCommand;
        private RelayCommand _closeCommand;

        /// <summary>
        ///     Gets or sets the  id.
        /// </summary>
        /// <value>The id.</value>
        public Guid Id
        {
            get => _id;
            set
            {
                if (_id == value) return;
                _id = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        ///     Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get => _name;
            set
            {
                // string.Equals is ordinal and case-sensitive, and two nulls compare equal, so
                // changing "abc" to "ABC" raises a notification but setting null over null does
                // not.
                if (string.Equals(_name, value)) return;
                _name = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        ///     Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description
        {
            get => _description;
            set
            {
                if (string.Equals(_description, value)) return;
                _description = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        ///     Gets or sets the keys.
        /// </summary>
        /// <value>The keys.</value>
        public string Value
        {
            get => _value;
            set
            {
                if (string.Equals(_value, value)) return;
                _value = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        ///     Gets or sets a value indicating whether this instance is enabled.
        /// </summary>
        /// <value><c>true</c> if this instance is enabled; otherwise, <c>false</c>.</value>
        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                if (_isEnabled == value) return;
                _isEnabled = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        ///     Gets or sets a value indicating whether this instance is custom.
        /// </summary>
        /// <value><c>true</c> if this instance is custom; otherwise, <c>false</c>.</value>
        public bool IsCustom
        {
            get => _isCustom;
            set
            {
                if (_isCustom == value) return;
                _isCustom = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        ///     Gets or sets the regex.
        /// </summary>
        /// <value>The regex.</value>
        public string Regex
        {
            get => _regex;
            set
            {
                if (string.Equals(_regex, value)) return;
                _regex = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        ///     Gets or sets the delemiter.
        /// </summary>
        /// <value>The delemiter.</value>
        public string Delemiter
        {
            get => _delemiter;
            set
            {
                if (string.Equals(_delemiter, value)) return;
                _delemiter = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        ///     Gets or sets the delay.
        /// </summary>
        /// <value>The delay.</value>
        public int Delay
        {
            get => _delay;
            set
            {
                if (_delay == value) return;
                _delay = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        ///     Gets or sets the field definitions.
        /// </summary>
        /// <value>The definitions.</value>
        public ObservableCollection<FieldDefinition> Definitions
        {
            get => _definitions;
            set
            {
                // ObservableCollection does not override Equals, so this is a reference check:
                // assigning a different collection with the same items still raises a
                // notification.
                if (Equals(Definitions, value)) return;
                _definitions = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        ///     Gets or sets a value indicating whether this instance is changed.
        /// </summary>
        /// <value><c>true</c> if changed; otherwise, <c>false</c>.</value>
        public bool Changed
        {
            get => _changed;
            set
            {
                if (_changed == value) return;
                _changed = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        ///     Gets or sets the selected item.
        /// </summary>
        /// <value>The selected item.</value>
        public IProfileValidation SelectedItem
        {
            get => _selectedItem;
            set
            {
                if (Equals(_selectedItem, value)) return;
                _selectedItem = value;
                OnPropertyChanged();
            }
        }

        // Commands
        /// <summary>
        ///     Gets or sets the edit definition command.
        /// </summary>
        /// <value>The edit definition command.</value>
        public RelayCommandParams EditDefinitionCommand
        {
            get => _editDefinitionCommand;
            set
            {
                if (Equals(_editDefinitionCommand, value)) return;
                _editDefinitionCommand = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        ///     Gets or sets the delete definition command.
        /// </summary>
        /// <value>The delete definition command.</value>
        public RelayCommandParams DeleteDefinitionCommand
        {
            get => _deleteDefinitionCommand;
            set
            {
                if (Equals(_deleteDefinitionCommand, value)) return;
                _deleteDefinitionCommand = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        ///     Gets or sets the add definition command.
        /// </summary>
        /// <value>The add definition command.</value>
        public RelayCommand AddDefinitionCommand
        {
            get => _addDefinitionCommand;
            set
            {
                if (Equals(_addDefinitionCommand, value)) return;
                _addDefinitionCommand = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        ///     Gets or sets the close command.
        /// </summary>
        /// <value>The close command.</value>
        public RelayCommand CloseCommand
        {
            get => _closeCommand;
            set
            {
                if (Equals(_closeCommand, value)) return;
                _closeCommand = value;
                OnPropertyChanged();
            }
        }


        /// <summary>
        ///     Initializes a new instance of the <see cref="EditProfileDialogModel" /> class.
        /// </summary>
        public EditProfileDialogModel()
        {
            
            // Both parameterised commands expect the command parameter to be a boxed Guid naming a
            // definition, because their actions cast it to Guid.
            EditDefinitionCommand = new RelayCommandParams(EditDefinitionAction);
            DeleteDefinitionCommand = new RelayCommandParams(DeleteDefinitionAction);
            AddDefinitionCommand = new RelayCommand(AddDefinitionAction);
            CloseCommand = new RelayCommand(CloseAction);
        }

        private void CloseAction()
        {
        }

        public Result ValidateFieldDefinition()
        {
            var result = new Result();
            //Check, if definitions exists
            MatchCollection matches = System.Text.RegularExpressions.Regex.Matches(Value ?? string.Empty, @"(\{\{.*?\}\})");
            if (matches.Count > 0)
            {
                var vars = new List<string>();
                foreach (Match match in matches)
                {
                    // Trim strips every leading and trailing brace, so "{{Serial}}" becomes
                    // "Serial". The name lookup is exact and case-sensitive.
                    string fieldName = match.Groups[0].Value.Trim('{', '}');
                    if (Definitions.FirstOrDefault(k => k.Name == fieldName) == null)
                    {
                        //Not found
                        vars.Add(fieldName);
                    }

                }

                // A name is added once for each occurrence, so an unknown placeholder used twice
                // appears twice in the message.
                if (vars.Any())
                {
                    // All unknown names go into one alert, joined with commas, for example "(X,
                    // Y)".
                    result.AddAlert(new Alert("Fehler", "Eingabe ist nicht valid. (" + string.Join(", ", vars) + ")", LevelEnum.Alert));
                }


            }

            return result;
        }
        public Result ValidateInput()
        {
            var result = new Result();
            // The pattern checks the string against .NET SendKeys-style syntax and is anchored at
            // both ends, so the whole string must be a run of tokens; an empty string passes. A
            // token is a braced key name in upper case with an optional space and a 1 to 3 digit
            // count ("{TAB 3}"), "{Pause:250}", any single character other than + ^ % ~ ( ) [ ] {
            // }, a "{{name}}" placeholder, or 1 to 3 distinct modifiers before a single token or a
            // parenthesised group ("^c", "+(ab)", "^%{DEL}"). The negative lookahead with \4
            // rejects a repeated modifier, so "++a" fails. "{tab}" also fails, because the key
            // names are case-sensitive.
            Match match = System.Text.RegularExpressions.Regex.Match(Value ?? string.Empty, @"^(\{(BKSP|BREAK|CAPSLOCK|DELETE|DEL|DOWN|END|ENTER|ESC|HELP|HOME|INSERT|INS|LEFT|NUMLOCK|PGDN|PGUP|PRTSC|RIGHT|SCROLLLOCK|TAB|UP|F1|F2|F3|F4|F5|F6|F7|F8|F9|F10|F11|F12|F13|F14|F15|F16|F17|F18|F19|F20|F21|F22|F23|F24|\+|\^|\%|\~|\(|\)|\[|\]|\{|\}|\{)( [0-9]{1,3})?\}|\{Pause[:=]?[0-9]{1,3}\}|[^\+\^\%\~\(\)\[\]\{\}]|\{\{[^\{\}]+\}\}|(?![\+\^\%]*?([\+\^\%])[\+\^\%]*?\4)[\+\^\%]{1,3}(\((\{(BKSP|BREAK|CAPSLOCK|DELETE|DEL|DOWN|END|ENTER|ESC|HELP|HOME|INSERT|INS|LEFT|NUMLOCK|PGDN|PGUP|PRTSC|RIGHT|SCROLLLOCK|TAB|UP|F1|F2|F3|F4|F5|F6|F7|F8|F9|F10|F11|F12|F13|F14|F15|F16|F17|F18|F19|F20|F21|F22|F23|F24|\+|\^|\%|\~|\(|\)|\[|\]|\{|\}|\{)( [0-9]{1,3})?\}|[^\+\^\%\~\(\)\[\]\{\}]|\{\{[^\{\}]+\}\})+\)|\{(BKSP|BREAK|CAPSLOCK|DELETE|DEL|DOWN|END|ENTER|ESC|HELP|HOME|INSERT|INS|LEFT|NUMLOCK|PGDN|PGUP|PRTSC|RIGHT|SCROLLLOCK|TAB|UP|F1|F2|F3|F4|F5|F6|F7|F8|F9|F10|F11|F12|F13|F14|F15|F16|F17|F18|F19|F20|F21|F22|F23|F24|\+|\^|\%|\~|\(|\)|\[|\]|\{|\}|\{)( [0-9]{1,3})?\}|[^\+\^\%\~\(\)\[\]\{\}]|\{\{[^\{\}]+\}\}))*$");


            if (!match.Success)
            {
                result.AddAlert(new Alert("Fehler", "Eingabe ist nicht valid. (SendKeys)", LevelEnum.Alert));
            }

            return result;
        }


        /// <summary>
        /// The id must match an existing definition; otherwise def is null and the object
        /// initializer throws when it reads def.Id.
        /// </summary>
        private async void EditDefinitionAction(object id)
        {
            var editFieldDefinitionDialog = new EditFieldDefinitionDialog();
            var def = Definitions.FirstOrDefault(k => k.Id == (Guid)id);
            var defContext = new EditFieldDefinitionDialogModel
            {
                Id = def.Id,
                Name = def.Name,
                Description = def.Description,
                FilterZahl = def.FilterZahl,
                FilterValue = def.FilterValue,
                IsCustom = def.IsCustom,
                Editable = def.Editable,
                SelectedItem = SelectedItem
            };

            editFieldDefinitionDialog.DataContext = defContext;

            // The awaited object is cast to bool, so the dialog has to close with a boolean
            // parameter; true means accept.
            var result = await DialogHost.Show(editFieldDefinitionDialog, "Root2Dialog", ClosingEventHandler);
            if ((bool)result)
            {
                // Every field, Id included, is copied back from the dialog model onto the existing
                // instance, so the entry keeps its place in Definitions.
                def.Id = defContext.Id;
                def.Name = defContext.Name;
                def.Description = defContext.Description;
                def.FilterZahl = defContext.FilterZahl;
                def.FilterValue = defContext.FilterValue;
                def.IsCustom = defContext.IsCustom;
                def.Editable = defContext.Editable;
            }
        }
        private async void DeleteDefinitionAction(object id)
        {
            var dialog = new ConfirmDeleteDialog();
            object result;
            try
            {
                // Any exception raised while showing the confirmation dialog is treated the same
                // as a declined confirmation, so nothing is removed.
                result = await DialogHost.Show(dialog, "Root2Dialog", ClosingEventHandler);
            }
            catch (Exception)
            {
                result = false;
            }

            if ((bool)result)
            {
                // If no definition has this id, FirstOrDefault returns null and Remove(null) finds
                // nothing, so the collection stays unchanged.
                Definitions.Remove(Definitions.FirstOrDefault(k => k.Id == (Guid)id));
            }
        }
        private async void AddDefinitionAction()
        {
            // These values seed the add dialog: a FilterZahl of 1 and an empty FilterValue.
            var defContext = new AddFieldDefinitionDialogModel
            {
                SelectedItem = SelectedItem,
                FilterZahl = 1,
                FilterValue = ""
            };

            var view = new AddFieldDefinitionDialog
            {
                DataContext = defContext
            };

            var result = await DialogHost.Show(view, "Root2Dialog", ClosingEventHandler);
            if ((bool)result)
            {
                // This reads back through the view's DataContext, which is the defContext assigned
                // above.
                var res = (AddFieldDefinitionDialogModel)view.DataContext;

                // New definitions always get a fresh Guid and are always marked custom and
                // editable, while edited definitions keep whatever flags the edit dialog returns.
                var definition = new FieldDefinition
                {
                    Id = Guid.NewGuid(),
                    Name = res.Name,
                    Description = res.Description,
                    IsCustom = true,
                    Editable = true,
                    FilterZahl = res.FilterZahl,
                    FilterValue = res.FilterValue
                };
                Definitions.Add(definition);
            }
        }


        /// <summary>
        /// All three dialogs register this handler, and it only writes to the console, so it never
        /// cancels a close.
        /// </summary>
        private void ClosingEventHandler(object sender, DialogClosingEventArgs eventArgs)
        {
            Console.WriteLine("You can intercept the closing event, and cancel here.");
        }
    }
}
