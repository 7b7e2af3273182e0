using System;
using System.Globalization;
using Xamarin.Forms;

namespace CommonUI.Converters.Shared
{
	/// <summary>
	/// Turns a colour written in hex, such as a row's rowColor "#E1E1FE", into a Color. No text gives
	/// Transparent.
	/// </summary>
	public class HexToColorConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var hex = value as string;
			if (string.IsNullOrWhiteSpace(hex))
				return Color.Transparent;

			return Color.FromHex(hex.Trim());
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is Color)
				return ((Color)value).ToHex();

			return null;
		}
	}
}
