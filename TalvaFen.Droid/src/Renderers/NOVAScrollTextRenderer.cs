/*
 * Adds nothing to LabelRenderer, so these labels behave like default Xamarin.Forms labels.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using CommonUI.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AView = Android.Views.View;

namespace TalvaFen.Droid.Renderers
{
    public class NOVAScrollTextRenderer : LabelRenderer
    {
    }
}
