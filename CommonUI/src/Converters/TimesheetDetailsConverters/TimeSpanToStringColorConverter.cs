/*
 * Picks a color for time fields from a nullable int status: 1 (blank punch) is gray, 3 (open
 * punch) is transparent, and any other code is Color.Default. A null or non-int value is
 * transparent.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace CommonUI.Converters.TimesheetDetailsConverters
{
    public class TimeSpanToStringColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Color c = Color.Default;
            var status = value as int?;
            if (status.HasValue)
            {
                // Codes without a case keep the Color.Default set above, which differs from the
                // transparent result returned when the status is missing.
                switch (status)
                {
                    case 1: //blank time punch
                        c = Color.Gray;
                        break;
                    case 3: //open punch
                        c = Color.Transparent;
                        break;
                }

                return c;
            }

            c = Color.Transparent;
            return c;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
