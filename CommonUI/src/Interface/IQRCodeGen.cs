/*
 * Contract for platform code that asynchronously renders text content as a QR code image.
 */
namespace CommonUI.Interface
{
	using System.Threading.Tasks;

	using Xamarin.Forms;

	public interface IQRCodeGen
	{
		Task<ImageSource> GenerateQRCode(string QRCodeContent);
	}
}
