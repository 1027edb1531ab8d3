/*
 * Checks scanned input against the format of the chosen profile validation and reports the outcome
 * as alerts in a Result. ValidateInput picks the checker by the exact runtime type of the profile.
 * JSON, XML and regex checks run here, while Swiss payments code and ESR checks hand off to other
 * parsers. The regex argument is used only for the regex profile.
 */
using MobileScan.Interfaces;
using MobileScan.Models;
using Newtonsoft.Json.Linq;
using ObviFen.MobileScan.CommonComponents.Helpers;
using ObviFen.MobileScan.CommonComponents.Validation;
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;

namespace MobileScan.Helpers
{
    public class ValidationHelper
    {
        public static Result ValidateInput(string input, IProfileValidation profile, string regex)
        {
            var result = new Result();
            // profile?.GetType() is null for a null profile, which matches no branch and ends in
            // the "no profile" error below.
            if (profile?.GetType() == typeof(NoProfileValidation))
            {
                result.AddAlert(new Alert("Validation", "Es ist keine validation der Daten nötig.", LevelEnum.Ok));
            }
            else if (profile?.GetType() == typeof(CsvValidationProfile))
            {
                result.Merge(CsvValidation(input));
            }
            else if (profile?.GetType() == typeof(LineFormatValidationProfile))
            {
                result.Merge(LineFormatValidation(input));
            }
            else if (profile?.GetType() == typeof(JsonProfileValidation))
            {
                result.Merge(JsonValidation(input));
            }
            else if (profile?.GetType() == typeof(XmlProfileValidation))
            {
                result.Merge(XmlValidation(input));
            }
            else if (profile?.GetType() == typeof(RegexProfileValidation))
            {
                result.Merge(RegexValidation(input, regex));
            }
            else if (profile?.GetType() == typeof(SwissPaymentsCodeProfileValidation))
            {
                result.Merge(SwissPaymentsCodeValidation(input));
            }
            else if (profile?.GetType() == typeof(EsrProfileValidation))
            {
                result.Merge(EsrChfValidation(input));
            }
            else
            {
                result.AddAlert(new Alert("Validation Fehler", "Validation nicht möglich, es wurde kein Profil ausgewählt", LevelEnum.Error));
            }

            return result;
        }

        private static Result JsonValidation(string input)
        {
            var result = new Result();
            if (string.IsNullOrWhiteSpace(input))
            {
                result.AddAlert(new Alert("JSON Validator", "JSON ist fehlerhaft.", LevelEnum.Error));
            }

            // Input is trimmed before the bracket check, so leading or trailing whitespace is
            // allowed.
            string strInput = input.Trim();
            // Only text framed by {} or [] reaches the parser: a bare value such as 42 or "x" is
            // rejected here even though JToken.Parse would accept it.
            if ((strInput.StartsWith("{") && strInput.EndsWith("}")) || //For object
                    (strInput.StartsWith("[") && strInput.EndsWith("]"))) //For array
            {
                try
                {
                    // JToken.Parse runs only for its exceptions; the parsed token is discarded.
                    JToken.Parse(strInput);
                    result.AddAlert(new Alert("JSON Validator", "JSON ist OK.", LevelEnum.Ok));
                }
                catch (Newtonsoft.Json.JsonReaderException jex)
                {
                    result.AddAlert(new Alert("JSON Validator", $"JSON ist fehlerhaft. ({jex.Message})", LevelEnum.Error));
                }
            }
            else
            {
                result.AddAlert(new Alert("JSON Validator", "JSON ist fehlerhaft.", LevelEnum.Error));
            }
            return result;
        }

        private static Result XmlValidation(string input)
        {
            var result = new Result();
            // XmlReader.Create uses default settings, so DTDs are prohibited and input with a
            // DOCTYPE fails.
            using (XmlReader reader = XmlReader.Create(new StringReader(input)))
            {
                try
                {
                    // Reading every node to the end is what checks that the XML is well formed;
                    // the first malformed node throws into the catch.
                    while (reader.Read()) { }
                    result.AddAlert(new Alert("XML Validator", "XML ist OK.", LevelEnum.Ok));
                }
                catch (Exception ex)
                {
                    result.AddAlert(new Alert("XML Validator", $"XML ist fehlerhaft. ({ex.Message})", LevelEnum.Error));
                }
            }
            return result;
        }

        private static Result CsvValidation(string input)
        {
            var result = new Result();

            return result;
        }

        private static Result LineFormatValidation(string input)
        {
            var result = new Result();

            return result;
        }

        private static Result RegexValidation(string input, string regex)
        {
            var result = new Result();
            // A blank pattern is an error on its own, before any matching.
            if (!string.IsNullOrWhiteSpace(regex))
            {
                try
                {
                    // IsMatch finds a match anywhere in the input unless the pattern is anchored:
                    // \d+ accepts "ab12", while ^\d+$ does not.
                    if (Regex.IsMatch(input, regex))
                    {
                        result.AddAlert(new Alert("REGEX Validator", "Format ist OK.", LevelEnum.Ok));
                    }
                    else
                    {
                        result.AddAlert(new Alert("REGEX Validator", "Der gesendete Text stimmt nicht mit dem Regex-Pattern überein.", LevelEnum.Error));
                    }
                }
                catch (Exception)
                {
                    // An invalid pattern throws ArgumentException and is reported with the same
                    // mismatch message.
                    result.AddAlert(new Alert("REGEX Validator", "Der gesendete Text stimmt nicht mit dem Regex-Pattern überein.", LevelEnum.Error));
                }
            }
            else
            {
                result.AddAlert(new Alert("REGEX Validator", "Regex darf nicht leer sein.", LevelEnum.Error));
            }
            return result;
        }

        public static Result SwissPaymentsCodeValidation(string input)
        {
            var result = new Result();

            // All checks for this format are done by the shared validator, and its alerts are
            // merged unchanged.
            result.Merge(ObviFen.MobileScan.CommonComponents.Validation.SwissPaymentsCodeValidation.Validate(input));

            return result;
        }

        public static Result EsrChfValidation(string input)
        {
            var result = new Result();

            try
            {
                // The parse result is discarded; success means no alert, since nothing is added
                // when parsing works.
                Models.Esr.Parse(input);
            }
            catch (Exception)
            {
                // Any parse exception becomes a warning, not an error.
                result.AddAlert(new Alert("Fehler", "Der gescannte ESR Code ist nicht valide oder wird nicht unterstützt.", LevelEnum.Warning));
            }

            return result;
        }
    }
}
