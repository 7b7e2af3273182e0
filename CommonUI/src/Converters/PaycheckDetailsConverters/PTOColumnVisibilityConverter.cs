using System;
using System.Globalization;
using Xamarin.Forms;

namespace CommonUI.Converters.PaycheckDetailsConverters
{
	/// <summary>
	/// Shows a time-off column of the paycheck's balance table only if the paycheck has that many
	/// time-off kinds: visible when the column number (parameter, from 1) is at most PTOCount.
	/// </summary>
	public class PTOColumnVisibilityConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			int ptoCount = value is int ? (int)value : 0;
			int column;
			if (!int.TryParse(parameter?.ToString(), out column))
				return false;

			return column <= ptoCount;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
