/*
 * Implements a slide-to-confirm control: a TrackBar stretched across the layout, a square Thumb at
 * its left and a nearly transparent overlay on top that receives pan gestures. Changing Thumb,
 * TrackBar or the size rebuilds the children, and nothing is shown until both views are set and
 * the size is non-zero. During a pan the thumb follows the finger rightward; releasing near the
 * right edge raises SlideCompleted, and the thumb then slides back to the start.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;

namespace CommonUI.Controls
{
    public class NOVASlide : AbsoluteLayout
    {
        public static readonly BindableProperty ThumbProperty =
            BindableProperty.Create(nameof(Thumb), typeof(View), typeof(NOVASlide), null, BindingMode.OneWay, null, OnThumbChanged);
        public View Thumb
        {
            get { return (View)GetValue(ThumbProperty); }
            set { SetValue(ThumbProperty, value); }
        }
        static void OnThumbChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((NOVASlide)bindable).OnThumbChangedImpl((View)oldValue, (View)newValue);
        }
        protected virtual void OnThumbChangedImpl(View oldValue, View newValue)
        {
            OnSizeChanged(this, EventArgs.Empty);
        }

        public static readonly BindableProperty TrackBarProperty =
            BindableProperty.Create(nameof(TrackBar), typeof(View), typeof(NOVASlide), null, BindingMode.OneWay, null, OnTrackBarChanged);
        public View TrackBar
        {
            get { return (View)GetValue(TrackBarProperty); }
            set { SetValue(TrackBarProperty, value); }
        }
        static void OnTrackBarChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((NOVASlide)bindable).OnTrackBarChangedImpl((View)oldValue, (View)newValue);
        }
        protected virtual void OnTrackBarChangedImpl(View oldValue, View newValue)
        {
            OnSizeChanged(this, EventArgs.Empty);
        }

        private View _gestureListener;
        /// <summary>
        /// Attached to _gestureListener rather than Thumb, so the whole area receives the drag.
        /// </summary>
        private PanGestureRecognizer _panGesture = new PanGestureRecognizer();
		/// <summary>
		/// Constructor for NOVASlide
		/// </summary>
		public NOVASlide()
        {
            _panGesture.PanUpdated += OnPanGestureUpdated;
            SizeChanged += OnSizeChanged;

            // Low opacity keeps the overlay nearly invisible; being added last in OnSizeChanged
            // puts it above the thumb and track.
            _gestureListener = new ContentView()
            {
                BackgroundColor = Color.White,
                Opacity = 0.05
            };

            _gestureListener.GestureRecognizers.Add(_panGesture);
        }

        /// <summary>
        /// Track opacity during a drag, and the fade duration in milliseconds.
        /// </summary>
        const double _fadeEffect = 0.5;
        const uint _animLength = 50;

        public event EventHandler SlideCompleted;

        async void OnPanGestureUpdated(object sender, PanUpdatedEventArgs e)
        {
            if (Thumb == null || TrackBar == null)
                return;

            switch (e.StatusType)
            {
                case GestureStatus.Started:
                    await TrackBar.FadeTo(_fadeEffect, _animLength);

                    break;
                case GestureStatus.Running:

                    //Drag from under the thumb
                    var newX = Math.Max(0, e.TotalX);
                    // Clamps the offset to between 0 and Width minus thumb width: with Width 300
                    // and a 50-wide thumb, TotalX 280 places the thumb at 250.
                    if (newX > this.Width - Thumb.Width)
                        newX = this.Width - Thumb.Width;

                    // Movement behind the thumb's current position is ignored, so within one
                    // gesture the thumb never moves back left.
                    if (e.TotalX < Thumb.TranslationX)
                        return;

                    Thumb.TranslationX = newX;
                    break;
                case GestureStatus.Completed:
                    // Ten units of slack: with Width 300 and a 50-wide thumb, stopping at 240 or
                    // more counts as completed.
                    if (Thumb.TranslationX >= this.Width - Thumb.Width - 10)
                    {
                        SlideCompleted?.Invoke(this, EventArgs.Empty);
                        // Holds the thumb at the end for half a second after notifying, before the
                        // reset below.
                        await Task.Delay(500);
                    }
                    await TrackBar.FadeTo(1, _animLength);
                    // Every release ends with the thumb animated back to 0 over 100 ms, whether or
                    // not the slide completed.
                    await Thumb.TranslateTo(0, 0, 100, Easing.CubicIn);
                    break;
            }
        }

        void OnSizeChanged(object sender, EventArgs e)
        {
            if (this.Width == 0 || this.Height == 0)
                return;

            if (Thumb == null || TrackBar == null)
                return;

            // Re-added in the order track, thumb, overlay so the overlay is topmost; a replaced
            // Thumb or TrackBar drops out here.
            Children.Clear();

            AbsoluteLayout.SetLayoutFlags(TrackBar, AbsoluteLayoutFlags.SizeProportional);
            AbsoluteLayout.SetLayoutBounds(TrackBar, new Rectangle(0, 0, 1, 1));
            Children.Add(TrackBar);

            AbsoluteLayout.SetLayoutFlags(Thumb, AbsoluteLayoutFlags.None);
            // Square with side equal to the control height, so the Thumb.Width used in the pan
            // limits equals Height once laid out.
            AbsoluteLayout.SetLayoutBounds(Thumb, new Rectangle(0, 0, this.Height, this.Height));
            Children.Add(Thumb);

            AbsoluteLayout.SetLayoutFlags(_gestureListener, AbsoluteLayoutFlags.SizeProportional);
            AbsoluteLayout.SetLayoutBounds(_gestureListener, new Rectangle(0, 0, 1, 1));
            Children.Add(_gestureListener);
        }
    }
}
