/*
 * Sizes NOVALabel text from FontSize × 1.1 plus a tablet extra, divided by the system font scale.
 * The size is set when the element is attached and set again on every property change.
 */
using System;
using System.ComponentModel;
using Android.Content.Res;
using CommonUI.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace TalvaFen.Droid.Renderers
{
    public class NOVALabelRenderer : LabelRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            float TextSize = 0;
            float PlusFontSize = 0;
            base.OnElementChanged(e);
            if (e.NewElement == null)
                return;
            NOVALabel uControl = (NOVALabel)e.NewElement;
            // Tablets add PlusFontSize, or 5 when it is not positive. Phones add nothing here. A
            // FontSize of 0 gives 0, which leaves the native size unchanged.
            TextSize = (float)(uControl.FontSize * 1.10);
            if (uControl.IsTablet)
            {
                if (uControl.PlusFontSize > 0)
                    PlusFontSize = (float)uControl.PlusFontSize;
                else
                    PlusFontSize = 5;
            }
            if (Control != null)
            {
                float modifier = Resources.System.Configuration.FontScale;
                if (TextSize > 0)
                {
                    Control.SetTextSize(Android.Util.ComplexUnitType.Sp, (TextSize + PlusFontSize) / modifier);
                }
            }
        }

        /// <summary>
        /// Runs on every property change, not only on FontSize, and is skipped when FontSize is 0.
        /// Here PlusFontSize is taken from the element on every device, and tablets replace a value
        /// that is not positive with 5. A sender that is not a NOVALabel fails the cast, and the
        /// empty catch absorbs it.
        /// </summary>
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            try
            {
                if (((NOVALabel)sender).FontSize != 0)
                {
                    float TextSize = (float)(((NOVALabel)sender).FontSize * 1.10);
                    float PlusFontSize = (float)((NOVALabel)sender).PlusFontSize;
                    if (((NOVALabel)sender).IsTablet && PlusFontSize <= 0)
                    {
                        PlusFontSize = 5;
                    }
                    if (Control != null)
                    {
                        float modifier = Resources.System.Configuration.FontScale;
                        if (TextSize > 0)
                        {
                            Control.SetTextSize(Android.Util.ComplexUnitType.Sp, (TextSize + PlusFontSize) / modifier);
                        }
                    }
                }
            }
            catch (Exception) { }
        }
    }
}
