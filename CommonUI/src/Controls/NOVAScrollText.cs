/*
 * Label whose constructor sets its text colour to black, #000000, on every platform.
 */
using Xamarin.Forms;

namespace CommonUI.Controls
{
    public class NOVAScrollText : Label
    {
		/// <summary>
		/// Constructor for NOVAScrollText
		/// </summary>
        public NOVAScrollText() 
        {
			string Hex = Device.OnPlatform("#000000", "#000000", "#000000");
            this.TextColor = Color.FromHex(Hex);
        }
    }
}
