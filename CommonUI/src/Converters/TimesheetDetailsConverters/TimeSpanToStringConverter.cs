/*
 * Shows a time-of-day span as 12-hour text with no space before AM/PM, so 9 h 30 m becomes
 * "09:30AM".
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace CommonUI.Converters.TimesheetDetailsConverters
{
    public class TimeSpanToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var time = value as TimeSpan?;
            if (time.HasValue)
            {
                // Adding the span to today's midnight prints only the clock part: 25 h gives
                // "01:00AM", and a negative span counts back into the previous day.
                return DateTime.Today.Add(time.Value).ToString("hh:mmtt");
            }
            // Null or non-TimeSpan input prints midnight, "12:00AM", not an empty string.
            return DateTime.Today.ToString("hh:mmtt");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
