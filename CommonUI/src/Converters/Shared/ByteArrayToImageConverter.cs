using System;
using System.Globalization;
using System.IO;
using Xamarin.Forms;

namespace CommonUI.Converters.Shared
{
	/// <summary>
	/// Turns the bytes of an image (a photo or scan kept in a record) into an ImageSource; no bytes give no
	/// image.
	/// </summary>
	public class ByteArrayToImageConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var bytes = value as byte[];
			if (bytes == null || bytes.Length == 0)
				return null;

			return ImageSource.FromStream(() => new MemoryStream(bytes));
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
