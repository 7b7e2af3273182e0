using System;
using System.Globalization;
using Xamarin.Forms;

namespace CommonUI.Converters.Shared
{
	/// <summary>
	/// Background of a button that may be enabled (such as the move up / move down arrows): the theme's
	/// PrimaryButton colour when enabled, grey when not.
	/// </summary>
	public class ButtonBGColorConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is bool && (bool)value)
				return (Color)App.MergedDictionary["PrimaryButton"];

			return Color.FromHex("#a6a7ab");
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
