/*
 * Renders grid labels at a fixed 25 pixels with black text and a light-gray two-pixel rectangle
 * outline, ignoring the element's own font settings.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace TalvaFen.Droid.Renderers
{
    public class NOVALabelGridRenderer : LabelRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);
            if (Control != null)
            {
                Control.SetTextColor(Android.Graphics.Color.Black);
                Control.SetTextSize(Android.Util.ComplexUnitType.Px, 25);
                TextView gv = this.Control;
                ShapeDrawable shapeDrawable = new ShapeDrawable(new RectShape());
                shapeDrawable.Paint.Color = Android.Graphics.Color.LightGray;
                shapeDrawable.Paint.StrokeWidth = 2;
                shapeDrawable.Paint.SetStyle(Paint.Style.Stroke);
                gv.SetBackgroundDrawable(shapeDrawable);
            }
        }
    }
}
