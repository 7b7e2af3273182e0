/*
 * Sets a switch's requested height once, at construction, from the device idiom and
 * App.ScreenSize.
 */
namespace CommonUI.Controls
{
    public class NOVASwitch : Xamarin.Forms.Switch
    {
		/// <summary>
		/// Constructor for NOVASwitch
		/// </summary>
		public NOVASwitch()
        {
            double screensize = App.ScreenSize;
            // Every platform gets the same values; 32 stays when no range below matches, for
            // example a screen size of 6 or less, or exactly 8.
            int height = Xamarin.Forms.Device.OnPlatform(32, 32, 32);
            if (Xamarin.Forms.Device.Idiom == Xamarin.Forms.TargetIdiom.Phone)
            {
                // Phones and tablets use identical ranges: above 6 and below 8 gives 36, above 8
                // gives 37, so a screen size of 7 gets 36.
                if (screensize < 8 && screensize > 6)
                {
                    height = Xamarin.Forms.Device.OnPlatform(36, 36, 36);
                }
                else if (screensize > 8)
                {
                    height = Xamarin.Forms.Device.OnPlatform(37, 37, 37);
                }
            }
            else if (Xamarin.Forms.Device.Idiom == Xamarin.Forms.TargetIdiom.Tablet)
            {
                if (screensize < 8 && screensize > 6)
                {
                    height = Xamarin.Forms.Device.OnPlatform(36, 36, 36);
                }
                else if (screensize > 8)
                {
                    height = Xamarin.Forms.Device.OnPlatform(37, 37, 37);
                }
            }
            HeightRequest = height;
        }
    }
}
