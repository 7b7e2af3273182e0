/*
 * The BoxView the screens draw separators and tab lines with. It adds nothing to BoxView; callers
 * set Color, HeightRequest and WidthRequest themselves.
 */
using Xamarin.Forms;

namespace CommonUI.Controls
{
	public class NOVABoxView : BoxView
	{
		public NOVABoxView()
		{
		}
	}
}
