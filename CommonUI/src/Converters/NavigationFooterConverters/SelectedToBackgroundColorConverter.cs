using System;
using System.Globalization;
using Xamarin.Forms;

namespace CommonUI.Converters.NavigationFooterConverters
{
	/// <summary>
	/// Background of a footer item: the theme's TabSelectedBackground while it is the selected one,
	/// transparent otherwise.
	/// </summary>
	public class SelectedToBackgroundColorConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is bool && (bool)value)
				return (Color)App.MergedDictionary["TabSelectedBackground"];

			return Color.Transparent;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
