/*
 * Plain property bag for one entry of the scan log; it holds no logic, so nothing here keeps its
 * values consistent with each other.
 */
using System;
using System.Collections.Generic;
using MobileScan.Interfaces;
using ObviFen.MobileScan.CommonComponents.Helpers;

namespace MobileScan.Models.ItemLog
{
    /// <summary>
    /// One received scan as kept in the item log.
    /// </summary>
    public class ItemLog
    {
        public Guid Id { get; set; }
        public DateTime Received { get; set; }
        public string Name { get; set; }
        public string PlainText { get; set; }
        public IProfileValidation Validation { get; set; }
        public List<Alert> Alerts { get; set; }
        /// <summary>
        /// Set by whoever fills the entry and not derived from Alerts, so the two can disagree.
        /// </summary>
        public bool HasErrors { get; set; }
    }
}
