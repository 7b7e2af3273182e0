/*
 * Shows a message timestamp as a time of day when it falls on today's local date, and as
 * month/day/year otherwise. Null or non-DateTime values give an empty string.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace CommonUI.Converters.MessagesConverters
{
    public class HoursToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var date = value as DateTime?;

            if (date != null)
            {
                // Only the date part is compared with DateTime.Today; the value's Kind is not
                // considered.
                if (date.Value.Date == DateTime.Today)
                    return date.Value.ToString("hh:mm tt");
                else
                    return date.Value.ToString("MM/dd/yyyy");
            }
            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
