/*
 * Label preset with black text and tail truncation on every platform; it sets no font size of its
 * own.
 */
using Xamarin.Forms;
using FenteRio.DataAccess;

namespace CommonUI.Controls
{
    public class NOVALabelSetFont : Label
    {
        public NOVALabelSetFont()
        {
            string fontHexColor = Device.OnPlatform("#000000", "#000000", "#000000");
            TextColor = Color.FromHex(fontHexColor);
            LineBreakMode = LineBreakMode.TailTruncation;
        }
    }
}
