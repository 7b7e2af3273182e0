/*
 * The Grid every screen lays out with. It adds nothing to Grid; NOVATapGrid derives from it.
 */
using Xamarin.Forms;

namespace CommonUI.Controls
{
	public class NOVAGrid : Grid
	{
		public NOVAGrid()
		{
		}
	}
}
