using System;
using System.Globalization;
using Xamarin.Forms;

namespace CommonUI.Converters.DependentListConverters
{
	/// <summary>
	/// Background of a dependent's name bar, from IsActive: the theme's TableHeader for an active dependent, greyed for an
	/// inactive one.
	/// </summary>
	public class StatusToHeaderColorConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is bool && (bool)value)
				return (Color)App.MergedDictionary["TableHeader"];

			return Color.FromHex("#E6E6E6");
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
