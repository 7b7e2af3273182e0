/*
 * Passes a label's touch and generic motion events to a GestureDetector that uses GestureListener.
 * Taps, long presses and swipes on the label therefore set the static gesture flags on App.
 */
using Android.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace TalvaFen.Droid.Renderers
{
    public class NOVASwipeLabelRenderer : LabelRenderer
    {
        private readonly GestureListener _listener;
        private readonly GestureDetector _detector;

        public NOVASwipeLabelRenderer()
        {
            _listener = new GestureListener();
            // Each renderer has its own detector, which keeps track of gesture state across one
            // sequence of down, move and up events.
            _detector = new GestureDetector(_listener);

        }

        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);

            // Handlers are removed when the element goes away. They are added only on the first
            // attach, when there is no old element, so a swap between elements does not add them
            // twice.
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

        private void HandleTouch(object sender, TouchEventArgs e)
        {
            _detector.OnTouchEvent(e.Event);
        }


        private void HandleGenericMotion(object sender, GenericMotionEventArgs e)
        {
            _detector.OnTouchEvent(e.Event);
        }
    }
}
