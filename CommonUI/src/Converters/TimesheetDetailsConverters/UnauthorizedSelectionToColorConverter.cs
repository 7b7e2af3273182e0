/*
 * Grays out an entry marked unauthorized: true gives Color.Gray, and false, null or a non-bool
 * value gives Color.Default, which leaves the control's normal color.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace CommonUI.Converters.TimesheetDetailsConverters
{
    public class UnauthorizedSelectionToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var isUnauthorized = value as bool?;
            if (isUnauthorized.HasValue && isUnauthorized.Value)
            {
                return Color.Gray;
            }
            
            return Color.Default;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
