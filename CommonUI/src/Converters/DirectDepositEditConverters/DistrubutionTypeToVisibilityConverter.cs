using System;
using System.Globalization;
using Xamarin.Forms;

namespace CommonUI.Converters.DirectDepositEditConverters
{
	/// <summary>
	/// Shows the field of one distribution type of a direct deposit (parameter "1" amount, "2" percent)
	/// only while that type is the chosen one.
	/// </summary>
	public class DistrubutionTypeToVisibilityConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value == null || parameter == null)
				return false;

			return System.Convert.ToString(value, CultureInfo.InvariantCulture) == parameter.ToString();
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
