/*
 * Contract for a platform location service that starts, stops and reads the current map position.
 */
namespace CommonUI.Interface
{
	using Xamarin.Forms.Maps;

	public interface IGPSLocation
	{
		Position GetCurrentPosition();

		void InitLocationService();

		void StopLocationService();
	}
}
