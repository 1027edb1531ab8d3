/*
 * Holds one keystroke profile as plain data with no logic of its own; ASender passes it along with
 * the scanned text to the output sender. Definitions is an ObservableCollection, so a bound list
 * follows fields that are added or removed.
 */
using System;
using System.Collections.ObjectModel;

namespace MobileScan.Models
{
    /// <summary>
    /// A keystroke profile: Value is the SendKeys expression with {{field}} placeholders.
    /// </summary>
    public class Profile
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Value { get; set; }
        public bool IsEnabled { get; set; }
        public bool IsCustom { get; set; }
        public bool IsDefault { get; set; }
        public string Regex { get; set; }
        public string Delemiter { get; set; }
        public int Delay { get; set; }
        public int ValidationId { get; set; }
        public ObservableCollection<FieldDefinition> Definitions { get; set; }
    }
}
