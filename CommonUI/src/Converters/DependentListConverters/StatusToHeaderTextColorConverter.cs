using System;
using System.Globalization;
using Xamarin.Forms;

namespace CommonUI.Converters.DependentListConverters
{
	/// <summary>
	/// Colour of a dependent's name, from IsActive: the theme's TableHeaderText for an active dependent, greyed for an
	/// inactive one.
	/// </summary>
	public class StatusToHeaderTextColorConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is bool && (bool)value)
				return (Color)App.MergedDictionary["TableHeaderText"];

			return Color.FromHex("#a6a7ab");
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
