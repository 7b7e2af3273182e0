/*
 * Contract for platform code that reports the device screen's heights, widths and size.
 */
namespace CommonUI.Interface
{
	public interface IDeviceScreenSize
	{
		int GetScreenHeight();
		int GetScreenWidth();
		int GetScreenHeightwithInches();
		int GetScreenWidthwithInches();
		double GetScreenSize();
	}
}
