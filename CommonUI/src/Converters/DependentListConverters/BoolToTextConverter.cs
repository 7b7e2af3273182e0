using System;
using System.Globalization;
using PortableResources.Resources;
using Xamarin.Forms;

namespace CommonUI.Converters.DependentListConverters
{
	/// <summary>
	/// Shows a yes/no field of a dependent (such as Student) as the words Yes or No.
	/// </summary>
	public class BoolToTextConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return value is bool && (bool)value ? AppResources.Yes : AppResources.No;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
