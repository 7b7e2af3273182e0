using System;
using System.Globalization;
using Xamarin.Forms;

namespace CommonUI.Converters.Shared
{
	/// <summary>
	/// Gives the height a list needs to show all its rows without scrolling: the item count times the row
	/// height passed as parameter (40 when none is given).
	/// </summary>
	public class ItemCountToListHeightConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			int count = value is int ? (int)value : 0;
			double rowHeight = parameter == null ? 40 : System.Convert.ToDouble(parameter, CultureInfo.InvariantCulture);

			return count * rowHeight;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
