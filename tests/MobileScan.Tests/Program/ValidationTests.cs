/*
 * Checks each built-in validation against valid and invalid scans through
 * ValidationHelper.ValidateInput. Also checks that Esr.Parse splits a coding line into its fields
 * and throws FormatException when a check digit does not match.
 */
using System;
using System.Linq;
using MobileScan.Helpers;
using MobileScan.Models;
using Xunit;

namespace MobileScan.Tests
{
    public class ValidationTests
    {
        [Theory]
        [InlineData("No Validation", "x", null, true)]
        [InlineData("CSV", "a;b", null, true)]
        [InlineData("Line", "a\nb", null, true)]
        [InlineData("JSON", "{\"a\":[1]}", null, true)]
        [InlineData("JSON", "{\"a\":}", null, false)]
        [InlineData("JSON", "abc", null, false)]
        [InlineData("XML", "<a><b/></a>", null, true)]
        [InlineData("XML", "<a><b></a>", null, false)]
        [InlineData("REGEX", "123", "^[0-9]+$", true)]
        [InlineData("REGEX", "12a", "^[0-9]+$", false)]
        [InlineData("REGEX", "123", "", false)]
        [InlineData("SwissPaymentsCode", Scans.Bill, null, true)]
        [InlineData("SwissPaymentsCode", "SPC\n0200\n1", null, false)]
        [InlineData("ESR", Scans.Esr, null, true)]
        [InlineData("ESR", "kein ESR", null, false)]
        public void ChecksScanPerValidation(string validation, string input, string regex, bool valid)
        {
            var v = ProfileValidationHandler.InitializeValidations().Single(k => k.Name == validation);
            // Only the REGEX cases pass a pattern; an empty pattern is expected to fail rather
            // than match anything.
            Assert.Equal(valid, ValidationHelper.ValidateInput(input, v, regex).Success);
        }

        [Theory]
        [InlineData(Scans.Esr, "01|8|00000000000000000000000001|1|010001628|01-162-8|123|45|123.45|CHF")]
        [InlineData("319>000000000000000000000000011+ 010001628>", "31|9|00000000000000000000000001|1|010001628|01-162-8||||EUR")]
        public void EsrParseGivesFields(string line, string expected)
        {
            var esr = Esr.Parse(line);
            // Only the first 26 characters of Referenznummer are compared. In the first line,
            // 0000012345 after code 01 gives 123 and 45, i.e. 123.45 CHF. The second line has no
            // amount part, so the franc, rappen and formatted amount are empty and the currency
            // comes out as EUR.
            Assert.Equal(expected, string.Join("|", esr.BelegartCode, esr.Pruefziffer1, esr.Referenznummer.Substring(0, 26), esr.Pruefziffer2, esr.Teilnehmernummer,
                esr.FormattedTeilnehmernummer, esr.FrankenBetragTeil, esr.RappenBetragTeil, esr.FormattedBetrag, esr.Currency));
        }

        [Theory]
        [InlineData("0100000123459>000000000000000000000000011+ 010001628>")]
        [InlineData("0100000123458>000000000000000000000000012+ 010001628>")]
        [InlineData("0100000123458>000000000000000000000000011+ 010001627>")]
        [InlineData("043>000000000000000000000000011+ 010001628>")]
        public void EsrParseThrowsOnWrongCheckDigit(string line)
        {
            // The first three lines each change one check digit of the sample (amount, reference,
            // participant number) by one; the last uses code 04 with check digit 3.
            Assert.Throws<FormatException>(() => Esr.Parse(line));
        }
    }
}
