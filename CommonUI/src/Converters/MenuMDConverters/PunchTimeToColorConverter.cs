/*
 * Colors a punch time green when the bound value is a DateTime, and red when it is null or any
 * other type, because the as-cast yields null for those.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace CommonUI.Converters.MenuMDConverters
{
    public class PunchTimeToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value as DateTime?).HasValue ? Color.Green : Color.Red;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
