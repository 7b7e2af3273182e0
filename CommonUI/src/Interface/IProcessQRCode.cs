/*
 * Contract for platform code that sets up a QR code scanner.
 */
namespace CommonUI.Interface
{
	public interface IProcessQRCode
	{
		void InitializingScanner();
	}
}
