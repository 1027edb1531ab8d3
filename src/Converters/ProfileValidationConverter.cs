/*
 * Reads IProfileValidation values from JSON by checking the "Name" property, creating the matching
 * concrete class and letting the serializer fill in its properties. Writing is turned off through
 * CanWrite, so default serialization is used. If reading fails, a German dialog offers to reset
 * the stored validations through ProfileValidationHandler. Agreeing resets them and ends the
 * process. Declining lets the method return whatever target holds.
 */
using MobileScan.Helpers;
using MobileScan.Interfaces;
using MobileScan.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Windows;

namespace MobileScan.Converters
{
    public class ProfileValidationConverter : JsonConverter
    {
        /// <summary>
        /// With CanWrite false, Json.NET does not call WriteJson and serializes these values in the
        /// default way.
        /// </summary>
        public override bool CanWrite => false;

        public override bool CanRead => true;

        public override bool CanConvert(Type objectType)
        {
            // Only the interface type itself matches, so members declared with a concrete class
            // type do not use this converter.
            return objectType == typeof(IProfileValidation);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new InvalidOperationException("Use default serialization.");
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            IProfileValidation target = null;

            try
            {
                // Load JObject from stream
                var jsonObject = JObject.Load(reader);

                target = null;

                // Matching is exact and case-sensitive. An unknown name returns null at once,
                // without populating anything or showing the dialog.
                switch (jsonObject["Name"].Value<string>())
                {
                    case "REGEX":
                        target = new RegexProfileValidation();
                        break;

                    case "XML":
                        target = new XmlProfileValidation();
                        break;

                    case "JSON":
                        target = new JsonProfileValidation();
                        break;

                    case "No Validation":
                        target = new NoProfileValidation();
                        break;

                    case "SwissPaymentsCode":
                        target = new SwissPaymentsCodeProfileValidation();
                        break;

                    case "CSV":
                        target = new CsvValidationProfile();
                        break;

                    case "Line":
                        target = new LineFormatValidationProfile();
                        break;

                    case "ESR":
                        target = new EsrProfileValidation();
                        break;

                    default:
                        return null;
                }

                // Populate the object properties
                serializer.Populate(jsonObject.CreateReader(), target);
            }
            catch (Exception)
            {
                // Any exception from loading, matching or populating ends up here.
                if (MessageBox.Show("Einstellungen konnten nicht eingelesen werden!" + Environment.NewLine + "Möchten Sie die Einstellungen zurücksetzen?", "Fehler", MessageBoxButton.YesNo, MessageBoxImage.Error) == MessageBoxResult.Yes)
                {

                    ProfileValidationHandler.ResetProfileValidations();
                    MessageBox.Show("Starten Sie das Programm erneut.", "Info", MessageBoxButton.OK, MessageBoxImage.Exclamation);

                    // The process exits right after the reset, so this call never returns a value
                    // to the serializer.
                    Environment.Exit(0);
                }
            }

            // Reached after success or when the user declines the reset. After a decline, this is
            // null or an object whose Populate call failed.
            return target;
        }
    }
}
