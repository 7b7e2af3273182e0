using System;
using System.Globalization;
using Xamarin.Forms;

namespace CommonUI.Converters.BenefitsSummaryConverters
{
	/// <summary>
	/// Background of a benefit plan from HasWarning: a pale red when the plan has a warning, transparent
	/// otherwise.
	/// </summary>
	public class WarningToBackgroundColorConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is bool && (bool)value)
				return Color.FromHex("#FDECEC");

			return Color.Transparent;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
