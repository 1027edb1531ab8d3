/*
 * Collects alerts from one or more checks and works out success from their levels. Result<T> adds
 * the produced value, which a failing producer may leave unset.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObviFen.MobileScan.CommonComponents.Helpers
{
    public class Result
    {
        public List<Alert> Alerts { get; set; } = new List<Alert>();

        // Error, Warning and Alert stop the processing; every other level is informational.
        public bool Success => !Alerts.Any(IsFailure);

        public void AddAlert(Alert alert)
        {
            Alerts.Add(alert);
        }

        /// <summary>
        /// Copies only the other result's alerts, not its Value; duplicates are kept.
        /// </summary>
        public void Merge(Result other)
        {
            Alerts.AddRange(other.Alerts);
        }

        public string PrintErrors()
        {
            // Gives an empty string when there is no failure alert, otherwise one description per
            // line.
            return string.Join(Environment.NewLine, Alerts.Where(IsFailure).Select(a => a.Beschreibung));
        }

        public string PrintSuccess()
        {
            return string.Join(Environment.NewLine, Alerts.Where(a => !IsFailure(a)).Select(a => a.Beschreibung));
        }

        private static bool IsFailure(Alert alert)
        {
            return alert.Level == LevelEnum.Error || alert.Level == LevelEnum.Warning || alert.Level == LevelEnum.Alert;
        }
    }

    public class Result<T> : Result
    {
        public T Value { get; set; }
    }
}
