using System;
using System.Globalization;
using Xamarin.Forms;

namespace CommonUI.Converters.W2DetailsConverters
{
	/// <summary>
	/// Letter of a W-2 box 12 line from its sequence: 0 to 3 give a to d (shown as 12a. to 12d.).
	/// </summary>
	public class Box12SeqToLetterConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (!(value is int))
				return "";

			return ((char)('a' + (int)value)).ToString();
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
