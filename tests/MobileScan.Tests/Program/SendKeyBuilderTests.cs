/*
 * Tests SendKeyBuilder, which turns a profile's value template and a scanned text into a key
 * string. Placeholders in double braces are replaced by fields that the chosen validation extracts
 * from the scan. The expected strings show characters with key meaning (+ ^ % ~ ( ) { }) wrapped
 * in braces unless the clipboard flag is set. Most cases go through the Build helper, which looks
 * up a validation by name, takes its default field definitions and adds one of its own. Other
 * tests cover refusals, a profile without definitions and splitting at pause keys.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using MobileScan.Helpers;
using MobileScan.Models;
using ObviFen.MobileScan.CommonComponents.Helpers;
using Xunit;

namespace MobileScan.Tests
{
    public class SendKeyBuilderTests
    {
        // Builds with the validation's default definitions plus "Feld" taking field/line 2.
        private static Result<string> Build(string validation, string value, string text, string delimiter = null, bool clipboard = false)
        {
            // Single throws if the name matches no validation or more than one, so each InlineData
            // name must match exactly one built-in validation's Name.
            var v = ProfileValidationHandler.InitializeValidations().Single(k => k.Name == validation);
            var definitions = FieldDefinition.GetDefaultFieldDefinitions(v.GetType());
            // Feld with FilterZahl 2 picks the second field or line, counting from 1: "a;b+c;d"
            // split at ";" gives "b+c", and "x\ny(1)" gives "y(1)".
            definitions.Add(new FieldDefinition { Name = "Feld", FilterZahl = 2 });
            var profile = new Profile { Name = "Test", Value = value, Delemiter = delimiter, Definitions = new ObservableCollection<FieldDefinition>(definitions) };
            return SendKeyBuilder.Build(value, v, text, profile, clipboard);
        }

        [Theory]
        [InlineData("ESR", "{{Belegartcode}}|{{Formatierter Betrag}}|{{Währung}}|{{Formatierte Teilnehmernummer}}|{{Full}}", Scans.Esr, null, false,
            "01|123.45|CHF|01-162-8|0100000123458>000000000000000000000000011{+} 010001628>")]
        [InlineData("SwissPaymentsCode", "{{IBAN}}{TAB}{{Betrag}}{ENTER}", Scans.Bill, null, false, "CH4431999123000889012{TAB}1949.75{ENTER}")]
        [InlineData("CSV", "{{Feld}}{ENTER}", "a;b+c;d", ";", false, "b{+}c{ENTER}")]
        [InlineData("Line", "{{Feld}}", "x\ny(1)", null, false, "y{(}1{)}")]
        [InlineData("No Validation", "{F2}{{Full}}", "1+2^3%4~5(6)7}8{", null, false, "{F2}1{+}2{^}3{%}4{~}5{(}6{)}7{}}8{{}")]
        [InlineData("No Validation", "{F2}{{Full}}", "1+2^3%4~5(6)7}8{", null, true, "{F2}1+2^3%4~5(6)7}8{")]
        public void TypesScanPerValidation(string validation, string value, string text, string delimiter, bool clipboard, string expected)
        {
            // The clipboard case keeps the text raw, while the same input without it comes back
            // with every special character braced, e.g. "(" as "{(}" and "}" as "{}}".
            var result = Build(validation, value, text, delimiter, clipboard);
            Assert.True(result.Success, result.PrintErrors());
            Assert.Equal(expected, result.Value);
        }

        [Theory]
        [InlineData("CSV", "{{Feld}}", null, "Delemiter")]
        [InlineData("No Validation", "{{Full}}{{Nichts}}", null, "Nichts")]
        [InlineData("JSON", "{{Full}}", null, "not Implemented")]
        public void RefusesToType(string validation, string value, string delimiter, string error)
        {
            // Expected errors: a CSV profile with no delimiter names Delemiter, an unknown
            // placeholder is named in the error, and JSON is reported as not implemented.
            var result = Build(validation, value, "a;b", delimiter);
            Assert.False(result.Success);
            Assert.Contains(error, result.PrintErrors());
        }

        [Fact]
        public void CsvProfileWithoutFieldDefinitionsTypesItsValue()
        {
            var v = ProfileValidationHandler.InitializeValidations().Single(k => k.Name == "CSV");
            var profile = new Profile { Value = "{TAB}", Delemiter = ";", Definitions = new ObservableCollection<FieldDefinition>() };
            var result = SendKeyBuilder.Build(profile.Value, v, "a;b", profile, false);
            Assert.True(result.Success, result.PrintErrors());
            Assert.Equal("{TAB}", result.Value);
        }

        [Fact]
        public void GetPausesSplitsAtPauses()
        {
            // Each part pairs a pause with the keys after it; the first part has no pause before
            // it and gets 0.
            var parts = SendKeyBuilder.GetPauses("{F2}{Pause:10}{F10}{Pause:5}x");
            Assert.Equal(new[] { Tuple.Create(0, "{F2}"), Tuple.Create(10, "{F10}"), Tuple.Create(5, "x") }, parts);
        }

        [Theory]
        [InlineData("ESR", Scans.Esr)]
        [InlineData("SwissPaymentsCode", Scans.Bill)]
        public void DefaultDefinitionsResolveAllPlaceholders(string validation, string text)
        {
            var v = ProfileValidationHandler.InitializeValidations().Single(k => k.Name == validation);
            var definitions = FieldDefinition.GetDefaultFieldDefinitions(v.GetType());
            // Puts every default placeholder into one template, so any default definition that
            // cannot be resolved for this sample scan fails the assertion.
            var value = string.Concat(definitions.Select(d => "{{" + d.Name + "}}"));
            var profile = new Profile { Value = value, Definitions = new ObservableCollection<FieldDefinition>(definitions) };
            var result = SendKeyBuilder.Build(value, v, text, profile, false);
            Assert.True(result.Success, result.PrintErrors());
        }
    }
}
