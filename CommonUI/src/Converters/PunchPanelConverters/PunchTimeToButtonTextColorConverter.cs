/*
 * Chooses the punch button's text color to pair with the background converter: offline or no punch
 * time gives "SecondaryButtonText", and a recorded time gives "PrimaryButtonText", both from
 * App.MergedDictionary.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace CommonUI.Converters.PunchPanelConverters
{
    public class PunchTimeToButtonTextColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!Tools.IsOnline())
            {
                return (Color)App.MergedDictionary["SecondaryButtonText"];
            }
            else
            {
                return ((DateTime?)value).HasValue ? (Color)App.MergedDictionary["PrimaryButtonText"] : (Color)App.MergedDictionary["SecondaryButtonText"];
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings are supported; converting back throws.
            throw new NotImplementedException();
        }
    }
}
