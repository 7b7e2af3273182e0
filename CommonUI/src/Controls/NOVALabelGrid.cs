/*
 * Label preset for grid cells: black text, a fixed 35-unit height request and tail truncation,
 * with the same values on every platform.
 */
using Xamarin.Forms;

namespace CommonUI.Controls
{
    public class NOVALabelGrid : Label
    {
        public NOVALabelGrid()
        {
            string fontHexColor = Device.OnPlatform("#000000", "#000000", "#000000");
            TextColor = Color.FromHex(fontHexColor);
            int fontHeightRequest = Device.OnPlatform(35, 35, 35);
            HeightRequest = fontHeightRequest;
            LineBreakMode = LineBreakMode.TailTruncation;
        }
    }
}
