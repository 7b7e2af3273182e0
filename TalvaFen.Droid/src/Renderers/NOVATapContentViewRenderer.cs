/*
 * Passes touch events on NOVATapContentView into a GestureDetector backed by GestureListener.
 * Before each touch reaches the detector, it writes a source code to App.GestureSender based on
 * the element's ClassId. This lets the gesture flags that GestureListener sets be matched to the
 * panel that produced them.
 */
using System;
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
    public class NOVATapContentViewRenderer : ViewRenderer<NOVATapContentView, GridView>
    {
        private readonly GestureListener _listener;
        private readonly GestureDetector _detector;

        public NOVATapContentViewRenderer()
        {
            _listener = new GestureListener();
            _detector = new GestureDetector(_listener);

        }

        protected override void OnElementChanged(ElementChangedEventArgs<NOVATapContentView> e)
        {
            base.OnElementChanged(e);

            // Handlers are detached when the element is removed and attached only on the first
            // attach, so each renderer subscribes once.
            if (e.NewElement == null) // Unsubscribe
            {
                this.GenericMotion -= HandleGenericMotion;
                this.Touch -= HandleTouch;
            }

            if (e.OldElement == null) // Subscribe
            {
                this.GenericMotion += HandleGenericMotion;
                this.Touch += HandleTouch;
            }
        }

        /// <summary>
        /// Two ClassIds map to 1, five others map to 2, and any other id leaves GestureSender
        /// unchanged. The event reaches the detector even if this classification throws, because
        /// that call comes after the try/catch.
        /// </summary>
        private void HandleTouch(object sender, TouchEventArgs e)
        {
            try
            {
                NOVATapContentViewRenderer uRer = sender as NOVATapContentViewRenderer;
                if ((uRer.Element != null) && (uRer.Element.ClassId != null))
                {
                    if (uRer.Element.ClassId.CompareTo("MainPanelFKContentView") == 0 || uRer.Element.ClassId.CompareTo("PunchPanelpopup") == 0)
                    {
                        App.GestureSender = 1;
                    }
                    else if (uRer.Element.ClassId.CompareTo("DateTimeContentView") == 0 || uRer.Element.ClassId.CompareTo("MainPanelPopupContentView") == 0 || uRer.Element.ClassId.CompareTo("View6EEbox") == 0 || uRer.Element.ClassId.CompareTo("View6MainPanelpopup") == 0 || uRer.Element.ClassId.CompareTo("PunchPanelView") == 0)
                    {
                        App.GestureSender = 2;
                    }
                }

            }
            catch (Exception ex)
            {

            }
            _detector.OnTouchEvent(e.Event);
        }

        private void HandleGenericMotion(object sender, GenericMotionEventArgs e)
        {
            _detector.OnTouchEvent(e.Event);
        }
    }
}
