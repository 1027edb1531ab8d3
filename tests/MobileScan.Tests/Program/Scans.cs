namespace MobileScan.Tests
{
    // Scan texts shared by the tests of the program.
    internal static class Scans
    {
        // ESR coding line with amount 123.45 CHF; check digits 8, 1, 8.
        public const string Esr = "0100000123458>000000000000000000000000011+ 010001628>";

        // Swiss QR-bill (LF lines) with a QR reference and the billing information line 32.
        public const string Bill = "SPC\n0200\n1\nCH4431999123000889012\nS\nRobert Schneider AG\nRue du Lac\n1268\n2501\nBiel\nCH\n"
            + "\n\n\n\n\n\n\n1949.75\nCHF\nS\nPia Rutschmann\nMarktgasse\n28\n9400\nRorschach\nCH\n"
            + "QRR\n210000000003139471430009017\nAuftrag vom 15.06.2020\nEPD\n//S1/10/10201409";
    }
}
