/*
 * Turns a send-keys template with {{Name}} placeholders into a string for SendKeys by filling in
 * values taken from scanned text. Build picks a filler by the exact runtime type of the profile
 * validation. Each filler walks the profile's definitions and replaces {{Name}} with the escaped
 * field, and Build then checks that no {{...}} remains. Results and warnings travel in Result
 * objects that are merged upward. ContainsPause and GetPauses split a finished string at {Pause}
 * tokens into chunks with delays.
 */
using MobileScan.Interfaces;
using MobileScan.Models;
using MobileScan.Views;
using ObviFen.MobileScan.CommonComponents.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace MobileScan.Helpers
{
    public class SendKeyBuilder
    {
        /// <summary>
        /// Returns the filled string in Value; for an unhandled profile type, Value stays unset and
        /// the result carries an error alert.
        /// </summary>
        public static Result<string> Build(string sendKeyExpr, IProfileValidation validationProfile, string text, Profile profile, bool useClipboard)
        {
            var result = new Result<string>();
            try
            {
                Result<string> r;

                // Types are compared exactly, so a subclass of any of these validations reaches
                // the final else and is reported as not handled.
                if (validationProfile.GetType() == typeof(SwissPaymentsCodeProfileValidation))
                {
                    r = BuildSwissPaymentsCodeProfileValidation(sendKeyExpr, text, profile);
                }
                else if (validationProfile.GetType() == typeof(NoProfileValidation))
                {
                    r = BuildNoProfileValidation(sendKeyExpr, text, useClipboard);
                }
                else if (validationProfile.GetType() == typeof(JsonProfileValidation))
                {
                    // This and every other NotImplementedException thrown below, including those
                    // from the XML and Regex fillers, is caught at the end of Build and turned
                    // into an error alert; other exceptions are not caught here.
                    throw new NotImplementedException("JsonProfileValidation is not Implemented");
                }
                else if (validationProfile.GetType() == typeof(CsvValidationProfile))
                {
                    r = BuildCsvProfileValidation(sendKeyExpr, text, profile);
                }
                else if (validationProfile.GetType() == typeof(LineFormatValidationProfile))
                {
                    r = BuildLineFormatProfileValidation(sendKeyExpr, text, profile);
                }
                else if (validationProfile.GetType() == typeof(XmlProfileValidation))
                {
                    r = BuildXmlProfileValidation(sendKeyExpr, text, profile);
                }
                else if (validationProfile.GetType() == typeof(RegexProfileValidation))
                {
                    r = BuildRegexProfileValidation(sendKeyExpr, text, profile);
                }
                else if (validationProfile.GetType() == typeof(EsrProfileValidation))
                {
                    r = BuildEsrProfileValidation(sendKeyExpr, text, profile);
                }
                else
                {
                    throw new NotImplementedException("ProfileValidation not handled");
                }

                result.Merge(r);
                result.Value = r.Value;

                // Leftover placeholders are checked only when filling succeeded, so a failed fill
                // does not also report unresolved keywords.
                if (result.Success)
                {
                    result.Merge(ValidateFoundAllKeyWords(result.Value));
                }
            }
            catch (NotImplementedException nie)
            {
                result.AddAlert(new Alert("Fehler", nie.Message, LevelEnum.Error));
            }

            return result;
        }

        /// <summary>
        /// Fills ESR placeholders from fixed German labels, each mapped to one part of the parsed
        /// slip; no alerts are added here.
        /// </summary>
        private static Result<string> BuildEsrProfileValidation(string sendKeyExpr, string text, Profile profile)
        {
            var result = new Result<string>();
            // Parsing runs once before the loop, even when the definitions use only Full.
            var esr = Models.Esr.Parse(text);
            foreach (var item in profile.Definitions)
            {
                // item.Name goes into the pattern unescaped, so it is matched as regex syntax; a
                // name not listed here leaves its placeholder, which ValidateFoundAllKeyWords then
                // reports.
                switch (item.Name)
                {
                    case "Full":
                        sendKeyExpr = Regex.Replace(sendKeyExpr, "{{Full}}", Escape(text));
                        break;
                    case "Belegartcode":
                        sendKeyExpr = Regex.Replace(sendKeyExpr, "{{" + item.Name + "}}", Escape(esr.BelegartCode));
                        break;
                    case "Franken Betrag":
                        sendKeyExpr = Regex.Replace(sendKeyExpr, "{{" + item.Name + "}}", Escape(esr.FrankenBetragTeil));
                        break;
                    case "Rappen Betrag":
                        sendKeyExpr = Regex.Replace(sendKeyExpr, "{{" + item.Name + "}}", Escape(esr.RappenBetragTeil));
                        break;
                    case "Prüfziffer 1":
                        sendKeyExpr = Regex.Replace(sendKeyExpr, "{{" + item.Name + "}}", Escape(esr.Pruefziffer1));
                        break;
                    case "Referenznummer":
                        sendKeyExpr = Regex.Replace(sendKeyExpr, "{{" + item.Name + "}}", Escape(esr.Referenznummer));
                        break;
                    case "Prüfziffer 2":
                        sendKeyExpr = Regex.Replace(sendKeyExpr, "{{" + item.Name + "}}", Escape(esr.Pruefziffer2));
                        break;
                    case "Teilnehmernummer":
                        sendKeyExpr = Regex.Replace(sendKeyExpr, "{{" + item.Name + "}}", Escape(esr.Teilnehmernummer));
                        break;
                    case "Formatierte Teilnehmernummer":
                        sendKeyExpr = Regex.Replace(sendKeyExpr, "{{" + item.Name + "}}", Escape(esr.FormattedTeilnehmernummer));
                        break;
                    case "Formatierter Betrag":
                        sendKeyExpr = Regex.Replace(sendKeyExpr, "{{" + item.Name + "}}", Escape(esr.FormattedBetrag));
                        break;
                    case "Währung":
                        sendKeyExpr = Regex.Replace(sendKeyExpr, "{{" + item.Name + "}}", Escape(esr.Currency));
                        break;
                    default:
                        break;
                }
            }
            result.Value = sendKeyExpr;
            return result;
        }

        private static Result ValidateFoundAllKeyWords(string input)
        {
            var result = new Result<string>();

            //such as {{ dfjkfdldslk }}
            var matches = Regex.Matches(input, @"(\{\{.*?\}\})");
            // The lazy .*? above stops at the first closing pair, so "{{A}} x {{B}}" gives two
            // matches, A and B, not one match spanning both.
            if (matches.Count > 0)
            {
                var keyWords = new List<string>();
                foreach (Match item in matches)
                {
                    // Trim strips braces from both ends only, so "{{ Name }}" is reported as "
                    // Name " with its spaces.
                    keyWords.Add(item.Groups[0].Value.Trim(new[] { '{', '}' }));
                }
                result.AddAlert(new Alert("SendKeys Error", "Es wurden nicht aufgelöste Schlüsselwörter gefunden (" + string.Join(", ", keyWords) + ")", LevelEnum.Error));
            }
            else
            {
                // An Info alert is added even on success, so the caller always gets exactly one
                // alert from this check.
                result.AddAlert(new Alert("SendKeys", "SendKeys sollte ok sein, keine übrigen Schlüsselwörter", LevelEnum.Info));
            }
            return result;
        }

        private static Result<string> BuildSwissPaymentsCodeProfileValidation(string sendKeyExpr, string qrCode, Profile profile)
        {
            var result = new Result<string>();
            // Fields are the lines of the payload split on "\n"; FilterZahl is one-based, so
            // FilterZahl 3 reads spc[2].
            var spc = qrCode.Split(new string[] { "\n" }, StringSplitOptions.None);
            foreach (var item in profile.Definitions)
            {
                // Full always takes the whole payload, not a single line.
                if (item.Name == "Full")
                {
                    sendKeyExpr = Regex.Replace(sendKeyExpr, "{{Full}}", Escape(qrCode));
                }
                else
                {
                    if (item.FilterZahl - 1 <= spc.Length - 1)
                    {
                        sendKeyExpr = Regex.Replace(sendKeyExpr, "{{" + item.Name + "}}", Escape(spc[item.FilterZahl - 1]));
                    }
                    else if (item.FilterZahl < item.FilterZahl - 2)
                    {
                        result.AddAlert(new Alert("Fehler", $"Felddefinition '{item.Name}' will auf das Feld '{item.FilterZahl - 1}' zugreifen, welches nicht vorhanden ist.", LevelEnum.Warning));
                    }
                }
            }
            result.Value = sendKeyExpr;
            return result;
        }

        private static Result<string> BuildNoProfileValidation(string sendKeyExpr, string qrCode, bool useClipboard)
        {
            var result = new Result<string>();
            // With the clipboard the text is not SendKeys-escaped and only '$' is doubled so
            // Regex.Replace inserts it literally: "a+$" is inserted as "a+$" instead of "a{+}$".
            if (!useClipboard)
            {
                qrCode = Escape(qrCode);
            }
            sendKeyExpr = Regex.Replace(sendKeyExpr, "{{Full}}", useClipboard ? qrCode.Replace("$", "$$") : qrCode);
            result.Value = sendKeyExpr;
            return result;
        }

        private static Result<string> BuildJsonProfileValidation(string sendKeyExpr, string qrCode)
        {
            var result = new Result<string>();

            sendKeyExpr = Regex.Replace(sendKeyExpr, "{{Full}}", Escape(qrCode));

            result.Value = sendKeyExpr;
            return result;
        }

        private static Result<string> BuildCsvProfileValidation(string sendKeyExpr, string qrCode, Profile profile)
        {
            var result = new Result<string>();
            if (!string.IsNullOrWhiteSpace(profile.Delemiter))
            {
                // Each character of the delimiter string is its own separator, so ";," splits
                // "a;b,c" into a, b and c.
                var fields = qrCode.Split(profile.Delemiter.ToCharArray());

                foreach (var item in profile.Definitions)
                {
                    if (item.Name == "Full")
                    {
                        sendKeyExpr = Regex.Replace(sendKeyExpr, "{{Full}}", Escape(qrCode));
                    }
                    else
                    {
                        // One-based lookup: with 2 fields, FilterZahl 3 fails the test 2 <= 1 and
                        // adds a warning.
                        if (item.FilterZahl - 1 <= fields.Length - 1)
                        {
                            sendKeyExpr = Regex.Replace(sendKeyExpr, "{{" + item.Name + "}}", Escape(fields[item.FilterZahl - 1]));
                        }
                        else
                        {
                            result.AddAlert(new Alert("Fehler", $"Felddefinition '{item.Name}' will auf das Feld '{item.FilterZahl - 1}' zugreifen, welches nicht vorhanden ist.", LevelEnum.Warning));
                        }
                    }
                }
                result.Value = sendKeyExpr;
            }
            else
            {
                // Without a delimiter, no field is filled and Value stays unset.
                result.AddAlert(new Alert("Fehler", "Der Delemiter darf auf dem Profil '" + profile.Name + "' nicht leer sein.", LevelEnum.Warning));
            }

            return result;
        }

        private static Result<string> BuildLineFormatProfileValidation(string sendKeyExpr, string qrCode, Profile profile)
        {
            var result = new Result<string>();

            // Fields are lines split on "\n", so with a "\r\n" payload every field but the last
            // keeps a trailing "\r".
            var lines = qrCode.Split(new string[] { "\n" }, StringSplitOptions.None);
            foreach (var item in profile.Definitions)
            {
                if (item.Name == "Full")
                {
                    sendKeyExpr = Regex.Replace(sendKeyExpr, "{{Full}}", Escape(qrCode));
                }
                else
                {
                    if (item.FilterZahl - 1 <= lines.Length - 1)
                    {
                        sendKeyExpr = Regex.Replace(sendKeyExpr, "{{" + item.Name + "}}", Escape(lines[item.FilterZahl - 1]));
                    }
                    else
                    {
                        result.AddAlert(new Alert("Fehler", $"Felddefinition '{item.Name}' will auf das Feld '{item.FilterZahl - 1}' zugreifen, welches nicht vorhanden ist.", LevelEnum.Warning));
                    }
                }
            }
            result.Value = sendKeyExpr;
            return result;
        }

        private static Result<string> BuildXmlProfileValidation(string sendKeyExpr, string text, Profile profile)
        {
            var result = new Result<string>();

            foreach (var item in profile.Definitions)
            {
                if (item.Name == "Full")
                {
                    sendKeyExpr = Regex.Replace(sendKeyExpr, "{{Full}}", Escape(text));
                }
                else
                {
                    // Only the Full definition is supported; any other name throws, and Build
                    // turns that into an error alert.
                    throw new NotImplementedException();
                }
            }
            result.Value = sendKeyExpr;
            return result;
        }

        private static Result<string> BuildRegexProfileValidation(string sendKeyExpr, string text, Profile profile)
        {
            var result = new Result<string>();

            foreach (var item in profile.Definitions)
            {
                if (item.Name == "Full")
                {
                    sendKeyExpr = Regex.Replace(sendKeyExpr, "{{Full}}", Escape(text));
                }
                else
                {
                    // As in the XML filler, any definition other than Full throws and ends the
                    // whole build.
                    throw new NotImplementedException();
                }
            }
            result.Value = sendKeyExpr;
            return result;
        }

        public static bool ContainsPause(string sendKeyExpr)
        {
            // Matches {Pause} followed by an optional '=' or ':' and one to three digits, such as
            // {Pause=250}, {Pause:5} or {Pause40}.
            var r = new Regex(@"(\{Pause[=:]?[0-9]{1,3}\})");
            return r.IsMatch(sendKeyExpr);
        }

        public static List<Tuple<int, string>> GetPauses(string sendKeyExpr)
        {
            var list = new List<Tuple<int, string>>();

            var r = new Regex(@"(\{Pause[=:]?[0-9]{1,3}\})");
            var matches = r.Matches(sendKeyExpr);

            // This split pattern has no capturing group, unlike the match pattern; with one,
            // Regex.Split would insert the tokens into parts and break the parts[i + 1] pairing
            // below.
            var parts = Regex.Split(sendKeyExpr, @"\{Pause[=:]?[0-9]{1,3}\}");

            // The text before the first pause runs with no delay: "a{Pause=500}b{Pause:20}c"
            // yields (0,a), (500,b), (20,c).
            list.Add(new Tuple<int, string>(0, parts[0]));

            for (int i = 0; i < matches.Count; i++)
            {
                // The digits come from the matched token itself, so the value lies between 0 and
                // 999 and int.Parse cannot overflow.
                var pause = int.Parse(Regex.Match(matches[i].Value, @"\d+").Value);
                list.Add(new Tuple<int, string>(pause, parts[i + 1]));
            }

            return list;
        }

        //https://ss64.com/vb/sendkeys.html
        //https://stackoverflow.com/questions/4853863/escape-special-characters-with-sendkeys
        //https://stackoverflow.com/a/4859586
        //https://stackoverflow.com/q/40321989
        // The result is a Regex.Replace replacement, so a '$' is doubled to stay literal.
        private static string Escape(string @string)
        {
            // These are characters SendKeys treats as special; each is wrapped in braces so it is
            // typed literally, so "5+3" becomes "5{+}3".
            var specialChars = new[] { '+', '^', '%', '~', '(', ')', '{', '}' };
            var rx = new Regex("[" + string.Join(string.Empty, specialChars) + "]");
            // $0 is the whole match, and the dollar doubling runs after it, so "a+b$" becomes
            // "a{+}b$$".
            return rx.Replace(@string, "{$0}").Replace("$", "$$");
        }
    }
}
