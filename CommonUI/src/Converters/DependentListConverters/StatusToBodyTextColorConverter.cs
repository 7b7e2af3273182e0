using System;
using System.Globalization;
using Xamarin.Forms;

namespace CommonUI.Converters.DependentListConverters
{
	/// <summary>
	/// Colour of a dependent's captions and values, from IsActive: the theme's TableLabel for an active dependent, greyed for an
	/// inactive one.
	/// </summary>
	public class StatusToBodyTextColorConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is bool && (bool)value)
				return (Color)App.MergedDictionary["TableLabel"];

			return Color.FromHex("#a6a7ab");
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
