/*
 * Progress bar holding a colour hex string and a bar height. The constructor fills in "#0080FF"
 * when the colour is null or blank, and 20 when the height is zero.
 */
using System;

using Xamarin.Forms;

namespace CommonUI.Controls
{
	public class NOVAProgressBar : ProgressBar
	{
        public string HexColorValue { get; set; }
        public float BarHeightRequest { get; set; }
        public NOVAProgressBar()
		{
            if (HexColorValue == null)
            {
                HexColorValue = "#0080FF";
            }
            else
            {
                if (HexColorValue.Trim() == "")
                {
                    HexColorValue = "#0080FF";
                }
            }

            if (this.BarHeightRequest == 0)
            {
                this.BarHeightRequest = 20;
            }
		}
    }
}
