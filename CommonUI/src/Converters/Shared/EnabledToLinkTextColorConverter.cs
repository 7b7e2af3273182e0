/*
 * Maps a bool to link text color: true uses the "Link" resource, while false, null or any non-bool
 * value gets the fixed gray #a6a7ab.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace CommonUI.Converters.Shared
{
    public class EnabledToLinkTextColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The as-cast never throws, so a value of an unexpected type is treated like disabled.
            var selected = value as bool?;
            if (selected.HasValue)
            {
                if (selected.Value)
                    return (Color)App.MergedDictionary["Link"];

                return Color.FromHex("#a6a7ab");
            }

            return Color.FromHex("#a6a7ab");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
