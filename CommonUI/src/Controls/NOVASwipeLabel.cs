/*
 * Label subclass adding nothing; its constructor is empty.
 */
using Xamarin.Forms;

namespace CommonUI.Controls
{
	public class NOVASwipeLabel : Label
    {
		/// <summary>
		/// Constructor for NOVASwipeLabel
		/// </summary>
		public NOVASwipeLabel()
        {
        }
    }
}
