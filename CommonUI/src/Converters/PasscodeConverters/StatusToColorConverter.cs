/*
 * Maps a bool status on the passcode screens to a color: a boxed true gives a fixed hex color,
 * while false, null or any non-bool value gives Color.Transparent.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace CommonUI.Converters.PasscodeConverters
{
    public class StatusToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value as bool? == true)
            {
                return Color.FromHex("#474646");
            }
            return Color.Transparent;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
