/*
 * Runs SwissPaymentsCodeValidation.Validate on QR-bill texts built by Bill. A valid bill of each
 * reference type gives no alerts, each single broken line gives exactly one Error alert, and a
 * bill missing its last line fails.
 */
using ObviFen.MobileScan.CommonComponents.Helpers;
using ObviFen.MobileScan.CommonComponents.Validation;
using Xunit;

namespace MobileScan.Tests
{
    public class SwissPaymentsCodeValidationTests
    {
        // A QR-bill text (CRLF lines) with the given reference type; line (1-based) replaced by value.
        private static string Bill(string type, int line = 0, string value = null)
        {
            // QRR uses a 27-digit reference, SCOR one starting with RF, and any other type an
            // empty one, which NON needs.
            var reference = type == "QRR" ? "210000000003139471430009017" : type == "SCOR" ? "RF18539007547034" : "";
            var l = new[] { "SPC", "0200", "1", "CH4431999123000889012", "S", "Robert Schneider AG", "Rue du Lac", "1268", "2501", "Biel", "CH",
                "", "", "", "", "", "", "", "1949.75", "CHF", "S", "Pia Rutschmann", "Marktgasse", "28", "9400", "Rorschach", "CH",
                type, reference, "Auftrag vom 15.06.2020", "EPD" };
            if (line > 0) l[line - 1] = value;
            return string.Join("\r\n", l);
        }

        [Theory]
        [InlineData("QRR")]
        [InlineData("SCOR")]
        [InlineData("NON")]
        public void AcceptsValidBill(string type)
        {
            Assert.Empty(SwissPaymentsCodeValidation.Validate(Bill(type)).Alerts);
        }

        [Theory]
        [InlineData("QRR", 1, "SPX")]
        [InlineData("QRR", 2, "0100")]
        [InlineData("QRR", 3, "2")]
        [InlineData("QRR", 4, "CH4431999123000889013")]
        [InlineData("QRR", 4, "DE4431999123000889012")]
        [InlineData("QRR", 19, "12.345")]
        [InlineData("QRR", 19, "1000000000")]
        [InlineData("QRR", 20, "USD")]
        [InlineData("QRR", 28, "XYZ")]
        [InlineData("QRR", 29, "210000000003139471430009018")]
        [InlineData("SCOR", 29, "RF19539007547034")]
        [InlineData("NON", 29, "123")]
        [InlineData("QRR", 31, "EPX")]
        public void RejectsEachBrokenRule(string type, int line, string value)
        {
            var result = SwissPaymentsCodeValidation.Validate(Bill(type, line, value));
            Assert.False(result.Success);
            Assert.Equal(LevelEnum.Error, Assert.Single(result.Alerts).Level);
        }

        [Fact]
        public void RejectsTooFewLines()
        {
            Assert.False(SwissPaymentsCodeValidation.Validate(Bill("QRR").Replace("\r\nEPD", "")).Success);
        }
    }
}
