/*
 * Colors a punch by whether it happened: a DateTime value gives green, and null or any
 * non-DateTime value gives red.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace CommonUI.Converters.ViewSchedulesConverters
{
    public class PunchTimeToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The as-cast yields null for other types instead of throwing, so such values count as
            // a missing punch.
            if ((value as DateTime?).HasValue)
            {
                return Color.Green;
            }

            return Color.Red;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
