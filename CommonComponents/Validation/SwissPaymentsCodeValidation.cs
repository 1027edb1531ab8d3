/*
 * Checks the text of a Swiss QR-bill line by line and records each problem as an Error alert. It
 * goes on after a failed check, so one call can report several problems; only a text with too few
 * lines returns at once. IBAN and SCOR references go through an ISO 7064 mod 97 check, and QRR
 * references through the modulo 10 recursive check digit, which Esr also uses for the orange slip.
 */
using System.Linq;
using System.Text.RegularExpressions;
using ObviFen.MobileScan.CommonComponents.Helpers;

namespace ObviFen.MobileScan.CommonComponents.Validation
{
    // Checks the text of a Swiss QR-bill (Swiss Payments Code, version 2.0). Line layout:
    // 1 SPC, 2 version, 3 coding, 4 IBAN, 5-11 creditor, 12-18 ultimate creditor, 19 amount,
    // 20 currency, 21-27 debtor, 28 reference type, 29 reference, 30 message, 31 trailer EPD,
    // 32 and after: optional billing information and alternative schemes.
    public static class SwissPaymentsCodeValidation
    {
        private const string Titel = "QR-Rechnung";
        /// <summary>
        /// Indexed by the running carry plus the next digit, modulo 10; see Modulo10Recursive.
        /// </summary>
        private static readonly int[] Mod10Table = { 0, 9, 4, 6, 8, 2, 7, 1, 3, 5 };

        public static Result Validate(string input)
        {
            var result = new Result();
            // Splitting on LF and dropping a trailing CR accepts both line endings; null input
            // becomes one empty line and fails the count below.
            var lines = (input ?? string.Empty).Split('\n').Select(l => l.EndsWith("\r") ? l.Substring(0, l.Length - 1) : l).ToArray();
            // The fixed indexes below would go out of range with fewer than 31 lines; lines after
            // the trailer are allowed and are not checked.
            if (lines.Length < 31)
            {
                AddError(result, $"Die QR-Rechnung hat zu wenige Zeilen ({lines.Length} statt mindestens 31).");
                return result;
            }

            if (lines[0] != "SPC")
            {
                AddError(result, "Ungültiger Header (SPC erwartet).");
            }
            if (!Regex.IsMatch(lines[1], @"^02[0-9][0-9]$"))
            {
                AddError(result, "Ungültige Version (02xx erwartet).");
            }
            if (lines[2] != "1")
            {
                AddError(result, "Ungültiger Zeichensatz (1 erwartet).");
            }
            var iban = lines[3];
            // Because || short-circuits, Mod97 only runs on a 21-character value of digits and
            // capital letters.
            if (!Regex.IsMatch(iban, "^(CH|LI)[0-9A-Z]{19}$") || Mod97(iban) != 1)
            {
                AddError(result, "Ungültige IBAN.");
            }
            // An empty amount is allowed; otherwise up to nine whole digits and at most two
            // decimals, for example 1949.75.
            if (lines[18] != string.Empty && !Regex.IsMatch(lines[18], @"^[0-9]{1,9}(\.[0-9]{1,2})?$"))
            {
                AddError(result, "Ungültiger Betrag.");
            }
            if (lines[19] != "CHF" && lines[19] != "EUR")
            {
                AddError(result, "Ungültige Währung (CHF oder EUR erwartet).");
            }

            var reference = lines[28];
            switch (lines[27])
            {
                case "QRR":
                    // The regex runs first, so Substring and reference[26] are in range; the 27th
                    // digit must equal the check digit of the first 26.
                    if (!Regex.IsMatch(reference, @"^[0-9]{27}$") || Modulo10Recursive(reference.Substring(0, 26)) != reference[26] - '0')
                    {
                        AddError(result, "Ungültige QR-Referenz.");
                    }
                    break;
                case "SCOR":
                    // The value is upper-cased because Mod97 only maps 'A' to 'Z'; the regex
                    // already ensures at least five characters for the rotation.
                    if (!Regex.IsMatch(reference, "^RF[0-9]{2}[0-9A-Za-z]{1,21}$") || Mod97(reference.ToUpperInvariant()) != 1)
                    {
                        AddError(result, "Ungültige Creditor-Referenz.");
                    }
                    break;
                case "NON":
                    if (reference != string.Empty)
                    {
                        AddError(result, "Beim Referenztyp NON muss die Referenz leer sein.");
                    }
                    break;
                default:
                    AddError(result, "Ungültiger Referenztyp (QRR, SCOR oder NON erwartet).");
                    break;
            }

            if (lines[30] != "EPD")
            {
                AddError(result, "Ungültiger Trailer (EPD erwartet).");
            }
            return result;
        }

        // Swiss ESR "Modulo 10 rekursiv" check digit of a string of digits.
        public static int Modulo10Recursive(string digits)
        {
            var carry = 0;
            foreach (var c in digits)
            {
                // Callers pass digits only; the check digit is the one that brings the final carry
                // to a multiple of 10, and an empty string gives 0.
                carry = Mod10Table[(carry + c - '0') % 10];
            }
            return (10 - carry) % 10;
        }

        // ISO 7064 mod 97 as used by IBAN and ISO 11649: the first four characters move to the end,
        // letters count as 10 to 35. Expects digits and upper-case letters only.
        private static int Mod97(string value)
        {
            var rest = 0;
            foreach (var c in value.Substring(4) + value.Substring(0, 4))
            {
                // Digits add one decimal place and letters two; for example 'R' counts as 27, so
                // rest becomes (rest * 100 + 27) % 97. Keeping rest below 97 stops long values
                // from overflowing, and a final rest of 1 means valid.
                rest = char.IsDigit(c) ? (rest * 10 + c - '0') % 97 : (rest * 100 + c - 'A' + 10) % 97;
            }
            return rest;
        }

        private static void AddError(Result result, string beschreibung)
        {
            result.AddAlert(new Alert(Titel, beschreibung, LevelEnum.Error));
        }
    }
}
