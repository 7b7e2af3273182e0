/*
 * Contract for platform image helpers that work from an image path and turn bytes into an
 * ImageSource.
 */
namespace CommonUI.Interface
{
	using System.Threading.Tasks;

	using Xamarin.Forms;

	public interface IImageProcess
	{
		Task<ImageSource> rotateBitmap(string ImagePath);

		Task<byte[]> BitmapTo64(string ImagePath);

		ImageSource ConvertByteToImage(byte[] ByteSource);
	}
}
