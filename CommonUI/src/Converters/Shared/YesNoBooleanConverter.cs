using System;
using System.Globalization;
using PortableResources.Resources;
using Xamarin.Forms;

namespace CommonUI.Converters.Shared
{
	/// <summary>
	/// Shows a bool as the words Yes or No, and reads them back.
	/// </summary>
	public class YesNoBooleanConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return value is bool && (bool)value ? AppResources.Yes : AppResources.No;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return string.Equals(value as string, AppResources.Yes, StringComparison.CurrentCultureIgnoreCase);
		}
	}
}
