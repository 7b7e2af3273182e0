/*
 * Renders NOVAEntry single-line inputs. It gives them black text, an outline background, and a
 * size scaled from FontSize, tablet extras and the system font scale. It also turns editor actions
 * from the soft keyboard into the entry's Completed event.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;
using Android.Views.InputMethods;
using Android.Widget;
using CommonUI.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AView = Android.Views.View;

namespace TalvaFen.Droid.Renderers
{
    public class NOVAEntryRenderer : EntryRenderer
    {
        /// <summary>
        /// Whenever the native text field reports an editor action, such as the keyboard's Done
        /// key, the element's Completed event is raised.
        /// </summary>
        private void Control_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            ((IEntryController)this.Element).SendCompleted();
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            float TextSize = 0;
            float PlusFontSize = 0;
            base.OnElementChanged(e);
            if (e.NewElement == null)
                return;
            NOVAEntry uControl = (NOVAEntry)e.NewElement;
            if (uControl.FontSize == 0)
            {
                // Writes the default 14 back into the element itself, so later readers of FontSize
                // see 14, not 0.
                uControl.FontSize = 14;
            }
            // FontSize × 1.1 plus the tablet extra, which is PlusFontSize or 5 by default. For
            // example, 14 × 1.1 + 5 = 20.4 before the font scale is divided out.
            TextSize = (float)(uControl.FontSize * 1.10);
            if (uControl.IsTablet)
            {
                if (uControl.PlusFontSize > 0)
                    PlusFontSize = uControl.PlusFontSize;
                else
                    PlusFontSize = 5;
            }
            if (Control != null)
            {
                // Removing the handler before adding it keeps exactly one subscription if this
                // method runs again for the same control.
                Control.EditorAction -= Control_EditorAction;
                Control.EditorAction += Control_EditorAction;
                Control.SetTextColor(Android.Graphics.Color.Black);
                float modifier = Resources.System.Configuration.FontScale;
                if (TextSize > 0)
                {
                    Control.SetTextSize(Android.Util.ComplexUnitType.Sp, (TextSize + PlusFontSize) / modifier);
                }
                FormsEditText gv = this.Control;
                ShapeDrawable shapeDrawable = new ShapeDrawable(new RectShape());
                shapeDrawable.Paint.Color = Android.Graphics.Color.LightGray;
                shapeDrawable.Paint.StrokeWidth = 2;
                shapeDrawable.Paint.SetStyle(Paint.Style.Stroke);
                // NoExtractUi stops the keyboard from switching to a full-screen editing view in
                // landscape, so the field itself stays visible.
                Control.ImeOptions = ImeAction.ImeFlagNoExtractUi;
                gv.SetBackgroundDrawable(shapeDrawable);
            }
        }
    }
}
