/*
 * Formats a punch time as 12-hour hours and minutes followed by the AM/PM designator, so 14:05
 * becomes "02:05PM". Null or non-DateTime values show "(Absent)".
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace CommonUI.Converters.MenuMDConverters
{
    public class PunchTimeToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var date = value as DateTime?;

            return date.HasValue ? date.Value.ToString("hh:mmtt") : "(Absent)";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
