/*
 * Passes image touch events into a GestureDetector backed by GestureListener. An image whose
 * native ContentDescription is "ImageGesture3" marks App.GestureSender as 3 before its touches are
 * passed on.
 */
using System;
using Android.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AView = Android.Views.View;

namespace TalvaFen.Droid.Renderers
{
    public class NOVATapImageRenderer : ImageRenderer
    {
        private readonly GestureListener _listener;
        private readonly GestureDetector _detector;

        public NOVATapImageRenderer()
        {
            _listener = new GestureListener();
            _detector = new GestureDetector(_listener);

        }

        protected override void OnElementChanged(ElementChangedEventArgs<Image> e)
        {
            base.OnElementChanged(e);

            // Handlers are detached when the element is removed and attached only when there is no
            // previous element, which avoids double subscription.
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
        /// Only the "ImageGesture3" description sets GestureSender. Other descriptions, or a
        /// missing one, leave it as it was, and the detector still gets the event.
        /// </summary>
        private void HandleTouch(object sender, Android.Views.View.TouchEventArgs e)
        {
            try
            {
                ImageRenderer uRer = sender as ImageRenderer;
                if ((uRer.Control != null) && (uRer.Control.ContentDescription != null))
                {
                    if (uRer.Control.ContentDescription.CompareTo("ImageGesture3") == 0)
                    {
                        App.GestureSender = 3;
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
