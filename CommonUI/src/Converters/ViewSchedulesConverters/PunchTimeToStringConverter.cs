/*
 * Prints a punch time as 12-hour text, so 14:05 becomes "02:05PM", or prints the literal
 * "(Absent)" when the value is null or not a DateTime.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace CommonUI.Converters.ViewSchedulesConverters
{
    public class PunchTimeToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var time = value as DateTime?;
            if (time.HasValue)
            {
                return time.Value.ToString("hh:mmtt");
            }
                
            // This fallback is a fixed English string, not one of the AppResources texts used by
            // the punch panel converters.
            return "(Absent)";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
