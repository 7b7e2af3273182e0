using System;
using System.Globalization;
using Xamarin.Forms;

namespace CommonUI.Converters.DependentListConverters
{
	/// <summary>
	/// Background of a dependent's details, from IsActive: the theme's TableBackground for an active dependent, greyed for an
	/// inactive one.
	/// </summary>
	public class StatusToBodyColorConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is bool && (bool)value)
				return (Color)App.MergedDictionary["TableBackground"];

			return Color.FromHex("#F2F2F2");
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
