/*
 * Picks the punch button's background color for a nullable punch time, with both colors read from
 * App.MergedDictionary. Connectivity is checked first, so when offline the "TabSelectedBackground"
 * color is returned whatever the value.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace CommonUI.Converters.PunchPanelConverters
{
    public class PunchTimeToButtonBackgroundColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!Tools.IsOnline())
            {
                return (Color)App.MergedDictionary["TabSelectedBackground"];
            }
            else
            {
                // A recorded time gets "PrimaryButton", and null gets the same unselected look as
                // offline. A value that is neither null nor a DateTime makes the cast throw
                // InvalidCastException.
                return ((DateTime?)value).HasValue ? (Color)App.MergedDictionary["PrimaryButton"] : (Color)App.MergedDictionary["TabSelectedBackground"];
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
