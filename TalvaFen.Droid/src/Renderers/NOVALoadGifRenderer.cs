/*
 * Hosts a WebView with a transparent background and no scroll bars, and attaches a touch handler
 * that reads each event's action.
 */
using System;
using Android.Graphics;
using Android.Webkit;
using Java.Lang;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AView = Android.Views.View;

namespace TalvaFen.Droid.Renderers
{
    public class NOVALoadGifRenderer : WebViewRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<WebView> e)
        {
            base.OnElementChanged(e);
            // Transparency lets whatever is behind the view show through the page.
            Control.SetBackgroundColor(Android.Graphics.Color.Transparent);
            VerticalScrollBarEnabled = false;
            HorizontalScrollBarEnabled = false;
            if (Control != null)
            {
                Control.Touch += WebViewRenderer_Touch;
            }
        }

        void WebViewRenderer_Touch(object sender, AView.TouchEventArgs e)
        {
            var y = e.Event.Action;
        }
    }
}
