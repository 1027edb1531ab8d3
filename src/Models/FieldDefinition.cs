/*
 * Defines the placeholders a profile can fill, with change notification from BaseViewModel so that
 * edited rows update. GetDefaultFieldDefinitions builds the built-in set for a validation type: a
 * Full entry first, then one per ESR value or one per QR-bill line, each with a fresh Guid and
 * marked neither custom nor editable. Any other validation type gets only Full.
 */
using System;
using System.Collections.Generic;
using MobileScan.ViewModels;

namespace MobileScan.Models
{
    /// <summary>
    /// A {{Name}} placeholder of a profile; FilterZahl is the 1-based field or line it takes.
    /// </summary>
    public class FieldDefinition : BaseViewModel
    {
        private string _name;
        private string _description;
        private int _filterZahl;
        private string _filterValue;

        // Name, Description, FilterZahl and FilterValue notify, so an edited row shows its new values.
        public Guid Id { get; set; }
        /// <summary>
        /// Each setter notifies even when the value has not changed.
        /// </summary>
        public string Name { get => _name; set { _name = value; OnPropertyChanged(); } }
        public string Description { get => _description; set { _description = value; OnPropertyChanged(); } }
        public int FilterZahl { get => _filterZahl; set { _filterZahl = value; OnPropertyChanged(); } }
        public string FilterValue { get => _filterValue; set { _filterValue = value; OnPropertyChanged(); } }
        public bool IsCustom { get; set; }
        public bool Editable { get; set; }

        /// <summary>
        /// In the same order as the Esr properties; these all get FilterZahl 0, so they are found
        /// by name and not by position.
        /// </summary>
        private static readonly string[] EsrFields =
        {
            "Belegartcode", "Franken Betrag", "Rappen Betrag", "Prüfziffer 1", "Referenznummer", "Prüfziffer 2",
            "Teilnehmernummer", "Formatierte Teilnehmernummer", "Formatierter Betrag", "Währung"
        };

        // One name per line of the Swiss QR-bill, in the order of the lines.
        private static readonly string[] SwissPaymentsCodeFields =
        {
            "QR-Typ", "Version", "Codierung", "IBAN",
            "Empfänger Adresstyp", "Empfänger Name", "Empfänger Strasse", "Empfänger Hausnummer", "Empfänger PLZ", "Empfänger Ort", "Empfänger Land",
            "Endgültiger Empfänger Adresstyp", "Endgültiger Empfänger Name", "Endgültiger Empfänger Strasse", "Endgültiger Empfänger Hausnummer", "Endgültiger Empfänger PLZ", "Endgültiger Empfänger Ort", "Endgültiger Empfänger Land",
            "Betrag", "Währung",
            "Zahler Adresstyp", "Zahler Name", "Zahler Strasse", "Zahler Hausnummer", "Zahler PLZ", "Zahler Ort", "Zahler Land",
            "Referenztyp", "Referenz", "Mitteilung", "Trailer", "Rechnungsinformationen"
        };

        public static List<FieldDefinition> GetDefaultFieldDefinitions(Type validationType)
        {
            // Full with FilterZahl 0 stands for the whole scanned text.
            var list = new List<FieldDefinition> { Create("Full", "Der ganze gescannte Text", 0) };

            // Compared by exact type, so only these two classes add extra fields.
            if (validationType == typeof(EsrProfileValidation))
            {
                foreach (var name in EsrFields)
                {
                    list.Add(Create(name, name, 0));
                }
            }
            else if (validationType == typeof(SwissPaymentsCodeProfileValidation))
            {
                for (var i = 0; i < SwissPaymentsCodeFields.Length; i++)
                {
                    list.Add(Create(SwissPaymentsCodeFields[i], $"Zeile {i + 1}", i + 1));
                }
            }

            return list;
        }

        private static FieldDefinition Create(string name, string description, int filterZahl)
        {
            // Each call creates a new Guid, so default sets built by separate calls never share
            // ids.
            return new FieldDefinition
            {
                Id = Guid.NewGuid(),
                Name = name,
                Description = description,
                FilterZahl = filterZahl,
                FilterValue = "",
                IsCustom = false,
                Editable = false
            };
        }
    }
}
