/*
 * Maps a bound bool to a star image path: true gives the full star; false, null or any non-bool
 * value gives the outline.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace MobileScan.Converters
{
    public class StarIconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool b)
            {
                return b ? "../Resources/star_full.png" : "../Resources/star_outline.png";
            }
            return "../Resources/star_outline.png";
        }

        /// <summary>
        /// Throws, so this converter only works in one-way bindings.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
