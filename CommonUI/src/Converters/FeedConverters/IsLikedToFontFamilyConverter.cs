using System;
using System.Globalization;
using Xamarin.Forms;

namespace CommonUI.Converters.FeedConverters
{
	/// <summary>
	/// Font of a post's heart icon: the solid icon font once the user likes the post, the outline
	/// (regular) one before.
	/// </summary>
	public class IsLikedToFontFamilyConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return value is bool && (bool)value ? "FontAwesomeSolid" : "FontAwesomeRegular";
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
