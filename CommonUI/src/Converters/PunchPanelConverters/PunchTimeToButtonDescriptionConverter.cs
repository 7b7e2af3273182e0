/*
 * Turns a nullable punch time into the punch button's caption: the offline text when there is no
 * connection, otherwise a two-line date and time, or the pending text when no time is recorded.
 */
using System;
using System.Globalization;
using PortableResources.Resources;
using Xamarin.Forms;

namespace CommonUI.Converters.PunchPanelConverters
{
    public class PunchTimeToButtonDescriptionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if(!Tools.IsOnline())
            {
                return AppResources.Offline;
            }

            if (((DateTime?)value).HasValue)
            {
                var dateTime = (DateTime?)value;
                // Formats with the current thread culture, not the culture argument: abbreviated
                // month, two-digit day and four-digit year, then CRLF and a 12-hour clock with
                // AM/PM, so 14:05 prints as "02:05 PM".
                return dateTime.Value.ToString("MMM dd, yyyy") + "\r\n" + dateTime.Value.ToString("hh:mm tt");
            }

            return AppResources.Pending;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
