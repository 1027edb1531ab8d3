/*
 * Formats a DateTime for a WPF binding as German display text: "vor N Minuten" within the last
 * hour of today, "Heute" or "Gestern" with the time, otherwise the full date. Non-DateTime values
 * pass through unchanged, and converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace MobileScan.Converters
{
    public class DetailsTimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is DateTime dt)
            {
                var now = DateTime.Now;

                if (now.Date == dt.Date)
                {
                    if (now - dt < TimeSpan.FromHours(1))
                    {
                        // Minutes is only the minute part of the span, so 42 minutes elapsed gives
                        // "vor 42 Minuten".
                        return $"vor {(now - dt).Minutes} Minuten";
                    }
                    else
                    {
                        // {1:00} pads the minute but not the hour, so 9:05 gives "Heute, 9:05".
                        return string.Format("Heute, {0}:{1:00}", dt.Hour, dt.Minute);
                    }

                }
                else
                {
                    if (now.Date.AddDays(-1) == dt.Date)
                    {
                        return string.Format("Gestern, {0}:{1:00}", dt.Hour, dt.Minute);
                    }
                    else
                    {
                        return dt.ToString("dd.MM.yyyy HH:mm");
                    }
                }
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
