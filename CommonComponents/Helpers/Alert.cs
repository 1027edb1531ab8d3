/*
 * Holds one message for a Result: a title, a German description and a level, and the level decides
 * whether the Result counts as failed.
 */
namespace ObviFen.MobileScan.CommonComponents.Helpers
{
    public class Alert
    {
        public string Titel { get; set; }
        public string Beschreibung { get; set; }
        public LevelEnum Level { get; set; }

        /// <summary>
        /// The default level Major does not count as a failure in Result.
        /// </summary>
        public Alert(string titel, string beschreibung, LevelEnum level = LevelEnum.Major)
        {
            Titel = titel;
            Beschreibung = beschreibung;
            Level = level;
        }

        public override string ToString()
        {
            // Gives only the level and the title, for example "Error, QR-Rechnung"; the
            // description is left out.
            return $"{Level}, {Titel}";
        }
    }
}
