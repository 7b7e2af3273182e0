/*
 * Renders DorneNiaPicker time pickers with black text, a size scaled from the element's FontSize,
 * and a light-gray two-pixel rectangle outline as the background.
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
    public class DorneNiaPickerRenderer : TimePickerRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<TimePicker> e)
        {
            float TextSize = 0;
            base.OnElementChanged(e);
            if (e.NewElement != null)
            {
                // Assumes the element is a DorneNiaPicker. The size is FontSize × 1.8 in raw
                // pixels, so FontSize 14 gives 25.2 px.
                TextSize = (float)(((DorneNiaPicker)e.NewElement).FontSize * 1.80);
            }
            if (Control != null)
            {
                Control.SetTextColor(Android.Graphics.Color.Black);
                // A zero size, which comes from no new element or FontSize 0, leaves the native
                // default text size in place.
                if (TextSize > 0)
                {
                    Control.SetTextSize(Android.Util.ComplexUnitType.Px, TextSize);
                }
                EditText gv = this.Control;
                ShapeDrawable shapeDrawable = new ShapeDrawable(new RectShape());
                shapeDrawable.Paint.Color = Android.Graphics.Color.LightGray;
                shapeDrawable.Paint.StrokeWidth = 2;
                shapeDrawable.Paint.SetStyle(Paint.Style.Stroke);
                gv.SetBackgroundDrawable(shapeDrawable);
            }
        }
    }
}
