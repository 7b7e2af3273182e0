using System;
using System.Globalization;
using Xamarin.Forms;

namespace CommonUI.Converters.BenefitsSummaryConverters
{
	/// <summary>
	/// Text colour of a benefit plan from HasWarning: red when the plan has a warning, otherwise the
	/// theme's TableHeaderText for a header (parameter "Header") or TableLabel.
	/// </summary>
	public class WarningToTextColorConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is bool && (bool)value)
				return Color.FromHex("#FC6060");

			return (Color)App.MergedDictionary["Header".Equals(parameter as string) ? "TableHeaderText" : "TableLabel"];
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
