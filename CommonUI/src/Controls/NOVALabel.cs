/*
 * Label that picks a font size increment from the device's screen diagonal and idiom, and applies
 * a grey text colour and tail truncation. The constructor reads screen dimensions from App,
 * computes ScreenSize and stores the chosen increment in PlusFontSize. The label never changes its
 * own FontSize, so callers or styles must read PlusFontSize. Any exception during setup is passed
 * to Tools.PostError, and the label keeps whatever was set before the failure.
 */
using System;
using FenteRio.DataAccess;
using Xamarin.Forms;

namespace CommonUI.Controls
{
    public class NOVALabel : Label
    {
        public float PlusFontSize { get; set; }
        public bool IsTablet { get; set; }
        public double ScreenSize { get; set; }
        public int MaxLine { get; set; }
        public NOVALabel()
        {
            bool isAndroid = Device.OnPlatform(false, true, false);
            bool isIos = Device.OnPlatform(true, false, false);
            // iOS uses the inch-based dimensions and other platforms use the plain App values. The
            // two branches below therefore use different thresholds: 5 to 8 on iOS and 800 to 900
            // elsewhere.
            int screenHeight = 0, screenWidth = 0;
            IsTablet = default(bool);
            try
            {
                if (isIos)
                {
                    screenHeight = App.ScreenHeightwithInches;
                    screenWidth = App.ScreenWidthwithInches;
                }
                else
                {
                    screenHeight = App.ScreenHeight;
                    screenWidth = App.ScreenWidth;
                }

                // Diagonal of the screen. Example: 720 by 480 gives sqrt(748800) ≈ 865.3, which
                // falls in the 800 to 900 band on an Android phone and yields 3.
                ScreenSize = Math.Sqrt((screenHeight * screenHeight) + (screenWidth * screenWidth));
                if (Device.Idiom == TargetIdiom.Phone)
                {
                    if (PlusFontSize == 0)
                    {
                        if (isAndroid)
                        {
                            // Both bounds are exclusive: a diagonal of exactly 800 or exactly 900
                            // drops to the else branch and gets 2.
                            if (ScreenSize < 900 && ScreenSize > 800)
                            {
                                PlusFontSize = 3;
                            }
                            else if (ScreenSize > 900)
                            {
                                PlusFontSize = 5;
                            }
                            else
                            {
                                PlusFontSize = 2;
                            }

                        }
                        else
                        {
                            // Example: a diagonal of 5.8 hits the 5 to 6 band and gets 3. Exactly
                            // 8 matches no band and gets 1.
                            if (ScreenSize < 8 && ScreenSize > 6)
                            {
                                PlusFontSize = 5;
                            }
                            else if (ScreenSize <= 6 && ScreenSize >= 5)
                            {
                                PlusFontSize = 3;
                            }
                            else if (ScreenSize > 8)
                            {
                                PlusFontSize = 7;
                            }
                            else
                            {
                                PlusFontSize = 1;
                            }
                        }
                    }
                }
                else if (Device.Idiom == TargetIdiom.Tablet)
                {
                    IsTablet = true;
                    // Unlike the phone table, this one has no fallback. An Android tablet at 800
                    // or below, or an iOS tablet at 6 or below or exactly 8, leaves PlusFontSize
                    // at 0.
                    if (PlusFontSize == 0)
                    {
                        if (isAndroid)
                        {
                            if (ScreenSize < 900 && ScreenSize > 800)
                            {
                                PlusFontSize = 3;
                            }
                            if (ScreenSize > 900)
                            {
                                PlusFontSize = 5;
                            }
                        }
                        else
                        {
                            if (ScreenSize < 8 && ScreenSize > 6)
                            {
                                PlusFontSize = 5;
                            }
                            if (ScreenSize > 8)
                            {
                                PlusFontSize = 7;
                            }
                        }
                    }
                }
                var fontHexColor = "#58595b";
                TextColor = Color.FromHex(fontHexColor);
                LineBreakMode = LineBreakMode.TailTruncation;
            }
            catch (Exception ex)
            {
                FenteRio.DataAccess.Tools.PostError(ex, "");
            }
        }
    }
}
