/*
 * The Frame used for cards, footer items and the framed field of DorneNiaPickerNullable. It adds
 * nothing to Frame; callers set CornerRadius, BorderColor, HasShadow and Padding themselves.
 */
using Xamarin.Forms;

namespace CommonUI.Controls
{
	public class NOVAFrame : Frame
	{
		public NOVAFrame()
		{
		}
	}
}
