/*
 * Renders NOVAEditor multi-line inputs with black text, an outline background, and a text size
 * worked out from the element's FontSize, its tablet flag and PlusFontSize. The user's system font
 * scale is divided out, so the size stays the same whatever that setting is.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;
using Android.Widget;
using CommonUI.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AView = Android.Views.View;

namespace TalvaFen.Droid.Renderers
{
    public class NOVAEditorRenderer : EditorRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Editor> e)
        {
            float TextSize = 0;
            float PlusFontSize = 0;
            base.OnElementChanged(e);
            if (e.NewElement == null)
                return;
            NOVAEditor uControl = (NOVAEditor)e.NewElement;
            // The base size is FontSize × 1.1. On tablets, FontSize 0 becomes 15.4, and an extra
            // PlusFontSize is added, defaulting to 5. On phones, FontSize 0 gives 0, so the size
            // is left unchanged.
            TextSize = (float)(uControl.FontSize * 1.10);
            if (uControl.IsTablet)
            {
                if (uControl.FontSize == 0)
                {
                    TextSize = 15.4f;
                }
                if (uControl.PlusFontSize > 0)
                    PlusFontSize = uControl.PlusFontSize;
                else
                    PlusFontSize = 5;
            }
            if (Control != null)
            {
                Control.SetTextColor(Android.Graphics.Color.Black);
                float modifier = Resources.System.Configuration.FontScale;
                if (TextSize > 0)
                {
                    // Sp units get multiplied by the font scale, and dividing by it first cancels
                    // that out. For example, (15.4 + 5) / 1.3 ≈ 15.69 sp, which shows as 20.4.
                    Control.SetTextSize(Android.Util.ComplexUnitType.Sp, (TextSize + PlusFontSize) / modifier);
                }
                FormsEditText gv = this.Control;
                ShapeDrawable shapeDrawable = new ShapeDrawable(new RectShape());
                shapeDrawable.Paint.Color = Android.Graphics.Color.LightGray;
                shapeDrawable.Paint.StrokeWidth = 2;
                shapeDrawable.Paint.SetStyle(Paint.Style.Stroke);
                gv.SetBackgroundDrawable(shapeDrawable);
            }
        }
    }
}
