/*
 * Chooses a text color from a bool enabled flag. Each converter returns one color for true,
 * another for false, and a fallback when the value is null or not a bool. The first two use their
 * false color as the fallback, so unknown values look disabled; the third falls back to
 * Color.Gray, which is distinct from both of its flag colors.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace CommonUI.Converters.MenuMDConverters
{
    public class EnabledToTextColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // `is bool?` succeeds only for a boxed bool, so null skips this block and gets the
            // fallback. Inside the block, HasValue is therefore always true.
            if (value is bool?)
            {
                var isEnabled = value as bool?;

                if (isEnabled.HasValue)
                    return isEnabled.Value ? Color.FromHex("#58595b") : Color.FromHex("#a6a7ab");
            }

            return Color.FromHex("#a6a7ab");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class EnabledToTextColorForMenuConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool?)
            {
                var isEnabled = value as bool?;

                if (isEnabled.HasValue)
                    return isEnabled.Value ? (Color)App.MergedDictionary["Link"] : Color.FromHex("#a6a7ab");
            }

            return Color.FromHex("#a6a7ab");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class EnabledToConfigTextColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool?)
            {
                var isEnabled = value as bool?;

                if (isEnabled.HasValue)
                    return isEnabled.Value ? Color.FromHex("#006666") : Color.FromHex("#663300");
            }

            return Color.Gray;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
