/*
 * Parses the coding line of an orange payment slip with one regular expression and checks its
 * three check digits with the modulo 10 recursive routine of the QR-bill validation. Any mismatch
 * throws a FormatException instead of returning a partly filled object.
 */
using System;
using System.Text.RegularExpressions;
using ObviFen.MobileScan.CommonComponents.Validation;

namespace MobileScan.Models
{
    /// <summary>
    /// The coding line of an orange payment slip (ESR), with or without an amount, e.g.
    /// 0100000123458>000000000000000000000000011+ 010001628>.
    /// </summary>
    public class Esr
    {
        public string BelegartCode { get; set; }
        public string FrankenBetragTeil { get; set; }
        public string RappenBetragTeil { get; set; }
        public string Pruefziffer1 { get; set; }
        public string Referenznummer { get; set; }
        public string Pruefziffer2 { get; set; }
        public string Teilnehmernummer { get; set; }
        public string FormattedTeilnehmernummer { get; set; }
        public string FormattedBetrag { get; set; }
        public string Currency { get; set; }

        /// <summary>
        /// Throws a FormatException when the line has another form or a check digit (modulo 10
        /// recursive) is wrong.
        /// </summary>
        public static Esr Parse(string text)
        {
            // Types 01, 03, 11, 21 and 23 carry a 10-digit amount (group 2), while 04, 14, 31 and
            // 33 carry none (group 3); the reference has 16 or 27 digits. Null text matches
            // nothing and throws.
            var match = Regex.Match(text ?? string.Empty, @"^(?:(01|03|11|21|23)([0-9]{10})|(04|14|31|33))([0-9])>([0-9]{16}|[0-9]{27})\+ ([0-9]{9})>$");
            if (!match.Success)
            {
                throw new FormatException("Kein unterstützter ESR Code.");
            }

            // Only one of groups 1 and 3 succeeds, depending on whether the type has an amount.
            var esr = new Esr
            {
                BelegartCode = match.Groups[1].Success ? match.Groups[1].Value : match.Groups[3].Value,
                Pruefziffer1 = match.Groups[4].Value,
                Referenznummer = match.Groups[5].Value,
                Pruefziffer2 = match.Groups[5].Value.Substring(match.Groups[5].Length - 1),
                Teilnehmernummer = match.Groups[6].Value,
                FrankenBetragTeil = "",
                RappenBetragTeil = "",
                FormattedBetrag = ""
            };
            // Empty for types without an amount, because group 2 then takes no part in the match.
            var amount = match.Groups[2].Value;

            // In the example line, type 01 and amount 0000012345 must yield check digit 8.
            CheckDigit(esr.BelegartCode + amount, esr.Pruefziffer1);
            CheckDigit(esr.Referenznummer.Substring(0, esr.Referenznummer.Length - 1), esr.Pruefziffer2);
            CheckDigit(esr.Teilnehmernummer.Substring(0, 8), esr.Teilnehmernummer.Substring(8));

            // For 010001628 this gives 01-162-8, because int.Parse drops the leading zeros of
            // 000162.
            esr.FormattedTeilnehmernummer = $"{esr.Teilnehmernummer.Substring(0, 2)}-{int.Parse(esr.Teilnehmernummer.Substring(2, 6))}-{esr.Teilnehmernummer.Substring(8)}";
            // Types 21, 23, 31 and 33 are in euros, all others in francs.
            esr.Currency = Regex.IsMatch(esr.BelegartCode, "^(21|23|31|33)$") ? "EUR" : "CHF";

            if (amount.Length > 0)
            {
                // For amount 0000012345, francs are 123 and rappen 45, so FormattedBetrag is
                // 123.45.
                esr.FrankenBetragTeil = int.Parse(amount.Substring(0, 8)).ToString();
                esr.RappenBetragTeil = amount.Substring(8);
                esr.FormattedBetrag = $"{esr.FrankenBetragTeil}.{esr.RappenBetragTeil}";
            }

            return esr;
        }

        private static void CheckDigit(string digits, string checkDigit)
        {
            if (SwissPaymentsCodeValidation.Modulo10Recursive(digits).ToString() != checkDigit)
            {
                throw new FormatException($"Die Prüfziffer von '{digits}' ist falsch.");
            }
        }
    }
}
