/*
 * Multi-line Editor for comments and post text. IsTablet (from the device idiom) and PlusFontSize are
 * read by the Android renderer, which on tablets adds PlusFontSize to the text size (5 when it is 0).
 */
using Xamarin.Forms;

namespace CommonUI.Controls
{
	public class NOVAEditor : Editor
	{
		public NOVAEditor()
		{
			IsTablet = Device.Idiom == TargetIdiom.Tablet;
		}

		public float PlusFontSize { get; set; }
		public bool IsTablet { get; set; }
	}
}
