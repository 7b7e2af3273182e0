using System;
using System.Globalization;
using Xamarin.Forms;

namespace CommonUI.Converters.BenefitsSummaryConverters
{
	/// <summary>
	/// Visible when there is a value to show: not null, not empty text and not a zero amount.
	/// </summary>
	public class ValueToVisibilityConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value == null)
				return false;
			if (value is string)
				return !string.IsNullOrWhiteSpace((string)value);
			TypeCode typeCode = System.Convert.GetTypeCode(value);
			if (typeCode >= TypeCode.SByte && typeCode <= TypeCode.Decimal)
				return System.Convert.ToDouble(value, CultureInfo.InvariantCulture) != 0;

			return true;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
