using System;
using System.Globalization;
using Xamarin.Forms;

namespace CommonUI.Converters.NavigationFooterConverters
{
	/// <summary>
	/// Text and icon colour of a footer item: the theme's TabSelected while it is the selected one,
	/// DefaultText otherwise.
	/// </summary>
	public class SelectedToTextColorColorConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is bool && (bool)value)
				return (Color)App.MergedDictionary["TabSelected"];

			return (Color)App.MergedDictionary["DefaultText"];
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
