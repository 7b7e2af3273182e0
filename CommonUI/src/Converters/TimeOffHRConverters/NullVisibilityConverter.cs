using System;
using System.Globalization;
using Xamarin.Forms;

namespace CommonUI.Converters.TimeOffHRConverters
{
	/// <summary>
	/// Visible when the bound value is there: hidden for null or empty text.
	/// </summary>
	public class NullVisibilityConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is string)
				return !string.IsNullOrWhiteSpace((string)value);

			return value != null;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
