using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace CommonUI.Converters.Shared
{
	/// <summary>
	/// Picks how a label reads its text: as HTML when the text holds markup tags such as <b> or <br/>,
	/// otherwise as plain text.
	/// </summary>
	public class TextTypeConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var text = value as string;
			if (!string.IsNullOrEmpty(text) && Regex.IsMatch(text, @"</?[A-Za-z][^<>]*>"))
				return TextType.Html;

			return TextType.Text;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
