using System;
using System.Globalization;
using Xamarin.Forms;

namespace CommonUI.Converters.W2DetailsConverters
{
	/// <summary>
	/// Shows a W-2 line (its description and its amount) only when it has a description.
	/// </summary>
	public class DescriptionToVisibilityConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return !string.IsNullOrWhiteSpace(value as string);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
