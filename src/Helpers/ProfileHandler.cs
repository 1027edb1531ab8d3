/*
 * Loads, saves and resets the list of scan profiles, which is kept as one JSON string under
 * JsonProfiles in the application settings. Reading falls back to a built-in default list when
 * nothing is stored, when the JSON fails to parse or when it parses to null. The defaults are
 * built from validation entries that ProfileValidationHandler reads and are looked up by name.
 * Saving or resetting rebuilds the tray icon menu afterwards with a new update checker.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using MobileScan.Interfaces;
using MobileScan.Models;
using MobileScan.Properties;
using Newtonsoft.Json;
using System.Windows;

namespace MobileScan.Helpers
{
    public static class ProfileHandler
    {
        public static List<Profile> ReadProfiles()
        {
            // The defaults are only a starting value; they survive only when the stored string is
            // null, empty or whitespace.
            var list = new List<Profile>(GetDefaultProfiles());

            var json = (string)Settings.Default["JsonProfiles"];
            if (!string.IsNullOrWhiteSpace(json))
            {
                try
                {
                    // A stored list replaces the defaults completely, so a default that was
                    // removed from it does not come back.
                    list = JsonConvert.DeserializeObject<List<Profile>>(json);
                }
                catch
                {
                    list = new List<Profile>(GetDefaultProfiles());
                }
            }

            // DeserializeObject returns null for the JSON literal null, which is caught here and
            // yields the defaults.
            return list ?? new List<Profile>(GetDefaultProfiles());
        }

        public static void WriteProfiles(List<Profile> list)
        {
            var json = JsonConvert.SerializeObject(list);
            Settings.Default["JsonProfiles"] = json;
            Settings.Default.Save();
            // This casts Application.Current to App, so it only works inside the running
            // application; the tray icon is then set up again with a new AutoUpdaterUpdateChecker.
            NotifyIconHelper.InitializeSystemTrayIcon(((App)Application.Current).NotifyIcon, new AutoUpdaterUpdateChecker());
        }

        public static List<Profile> GetDefaultProfiles()
        {
            // Each lookup reads the validations from settings again. If the stored validation list
            // has no entry with one of these three names, FirstOrDefault gives null and the Id
            // accesses below throw NullReferenceException.
            var swissPaymentValidation = ProfileValidationHandler.GetProfileValidations().FirstOrDefault(f => f.Name == "SwissPaymentsCode");
            var noValidation = ProfileValidationHandler.GetProfileValidations().FirstOrDefault(f => f.Name == "No Validation");
            var regexValidation = ProfileValidationHandler.GetProfileValidations().FirstOrDefault(f => f.Name == "REGEX");

            var defaults = new List<Profile>();

            // New Guids are drawn on every call, so two calls give defaults with different Ids.
            // Each profile's field definitions come from the runtime type of its matched
            // validation object.
            var defProfile1 = new Profile
            {
                Id = System.Guid.NewGuid(),
                Name = "ObviFen Programme",
                Description = "ObviFen AG Programme",
                IsCustom = true,
                IsDefault = true,
                IsEnabled = true,
                Regex = "",
                ValidationId = noValidation.Id,
                Value = "{F2}{Pause:10}{F10}{Pause:10}{{Full}}{ENTER}",
                Definitions = new ObservableCollection<FieldDefinition>(FieldDefinition.GetDefaultFieldDefinitions(noValidation.GetType()))
            };

             var defProfile1a = new Profile
            {
                Id = System.Guid.NewGuid(),
                Name = "ObviFen AG / Fibu | ESR",
                Description = "ObviFen AG Finanzbuchhaltung",
                IsCustom = true,
                IsDefault = false,
                IsEnabled = true,
                Regex = @"((01|03|11|21|23)[0-9]{11}>([0-9]{16}|[0-9]{27})\+ [0-9]{9}>|^((?!(01|03|07|11|21|23|04|14|31|33))[0-9]{9}>)$|(04|14|31|33)[0-9]{1}>([0-9]{16}|[0-9]{27})\+ [0-9]{9}>|([0-9]{27})\+ 07[0-9]{7}>)",
                ValidationId = regexValidation.Id,
                Value = "{F10}{Pause:10}{{Full}}{ENTER}",
                Definitions = new ObservableCollection<FieldDefinition>(FieldDefinition.GetDefaultFieldDefinitions(regexValidation.GetType()))
            };
            var defProfile1b = new Profile
            {
                Id = System.Guid.NewGuid(),
                Name = "ObviFen AG / Fibu | QR-Code",
                Description = "ObviFen AG Finanzbuchhaltung",
                IsCustom = true,
                IsDefault = false,
                IsEnabled = true,
                Regex =@"",
                ValidationId = swissPaymentValidation.Id,
                Value = "{F10}{Pause:10}{{Full}}{ENTER}",
                Definitions = new ObservableCollection<FieldDefinition>(FieldDefinition.GetDefaultFieldDefinitions(swissPaymentValidation.GetType()))
            };

            var defProfile2 = new Profile
            {
                Id = System.Guid.NewGuid(),
                Name = "ObviFen AG / PdStar | ESR",
                Description = "ObviFen AG FarmStar Auftrag",
                IsCustom = true,
                IsDefault = false,
                IsEnabled = true,
                Regex = @"((01|03|11|21|23)[0-9]{11}>([0-9]{16}|[0-9]{27})\+ [0-9]{9}>|^((?!(01|03|07|11|21|23|04|14|31|33))[0-9]{9}>)$|(04|14|31|33)[0-9]{1}>([0-9]{16}|[0-9]{27})\+ [0-9]{9}>|([0-9]{27})\+ 07[0-9]{7}>)",
                ValidationId = regexValidation.Id,
                Value = "{F10}{Pause:10}{F2}{Pause:10}{{Full}}{ENTER}",
                Definitions = new ObservableCollection<FieldDefinition>(FieldDefinition.GetDefaultFieldDefinitions(regexValidation.GetType()))
            };

            var defProfile2a = new Profile
            {
                Id = System.Guid.NewGuid(),
                Name = "ObviFen AG / PdStar | QR-Code",
                Description = "ObviFen AG Finanzbuchhaltung",
                IsCustom = true,
                IsDefault = false,
                IsEnabled = true,
                Regex = @"",
                ValidationId = swissPaymentValidation.Id,
                Value = "{F10}{Pause:10}{F2}{Pause:10}{{Full}}{ENTER}",
                Definitions = new ObservableCollection<FieldDefinition>(FieldDefinition.GetDefaultFieldDefinitions(swissPaymentValidation.GetType()))
            };

            var defProfile3 = new Profile
            {
                Id = System.Guid.NewGuid(),
                Name = "Crealogix Paymaker",
                Description = "Crealogix Zahlungssoftware",
                IsCustom = true,
                IsDefault = false,
                IsEnabled = true,
                Regex = "",
                ValidationId = noValidation.Id,
                Value = "{F8}{Pause:10}{{Full}}{ENTER}",
                Definitions = new ObservableCollection<FieldDefinition>(FieldDefinition.GetDefaultFieldDefinitions(noValidation.GetType()))
            };

            // This is the one default with IsCustom false, and its Value holds only {{Full}}, with
            // none of the other brace entries.
            var defProfile4 = new Profile
            {
                Id = System.Guid.NewGuid(),
                Name = "Keine Validation",
                Description = "Keine Validation",
                IsCustom = false,
                IsDefault = false,
                IsEnabled = true,
                Regex = "",
                ValidationId = noValidation.Id,
                Value = "{{Full}}",
                Definitions = new ObservableCollection<FieldDefinition>(FieldDefinition.GetDefaultFieldDefinitions(noValidation.GetType()))
            };

            // The returned list holds these three profiles in this order, and the first is the one
            // flagged IsDefault.
            defaults.Add(defProfile1);
            defaults.Add(defProfile3);
            defaults.Add(defProfile4);

            return defaults;
        }

        public static void ResetProfiles()
        {
            // Follows the same steps as WriteProfiles with a fresh default list, so stored
            // profiles are replaced with new Ids and the tray menu is rebuilt.
            var list = GetDefaultProfiles();
            var json = JsonConvert.SerializeObject(list);
            Settings.Default["JsonProfiles"] = json;
            Settings.Default.Save();
            NotifyIconHelper.InitializeSystemTrayIcon(((App)Application.Current).NotifyIcon, new AutoUpdaterUpdateChecker());
        }
    }
}
