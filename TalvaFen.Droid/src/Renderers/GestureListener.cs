/*
 * Turns gestures reported by an Android GestureDetector into static flags on App: IsTap,
 * IsDoubleTap, IsLongTap, IsSwipeLU and IsSwipeRD. Renderers feed their touch events into a
 * detector built around an instance of this class. The flags are only set to true here, and
 * nothing in this class clears them. Every callback logs its name to the console and returns the
 * base result.
 */
using System;
using Android.Runtime;
using Android.Views;

namespace TalvaFen.Droid.Renderers
{
    public class GestureListener : GestureDetector.SimpleOnGestureListener
    {
        /// <summary>
        /// A fling counts as a swipe only when it moves more than 150 pixels along an axis and goes
        /// faster than 100 pixels per second along that axis.
        /// </summary>
        private int SWIPE_MIN_DISTANCE = 150;
        private int SWIPE_THRESHOLD_VELOCITY = 100;

        /// <summary>
        /// Set in OnDown and read by OnScroll to measure how long the finger has been down.
        /// </summary>
        public DateTime DownTime;

        public override void OnLongPress(MotionEvent e)
        {
            App.IsLongTap = true;
            System.Console.WriteLine("OnLongPress");
            base.OnLongPress(e);
        }

        public override bool OnDoubleTap(MotionEvent e)
        {
            App.IsDoubleTap = true;
            Console.WriteLine("OnDoubleTap");
            return base.OnDoubleTap(e);
        }

        public override bool OnDoubleTapEvent(MotionEvent e)
        {
            Console.WriteLine("OnDoubleTapEvent");
            return base.OnDoubleTapEvent(e);
        }

        public override bool OnSingleTapUp(MotionEvent e)
        {
            Console.WriteLine("OnSingleTapUp");
            return base.OnSingleTapUp(e);
        }

        public override bool OnDown(MotionEvent e)
        {
            DownTime = DateTime.Now;
            Console.WriteLine("OnDown");
            return base.OnDown(e);
        }

        /// <summary>
        /// The X and Y axes are checked separately, so a diagonal fling can set both flags. For
        /// example, X going from 400 to 200 with velocityX −800 gives 200 &gt; 150 and 800 &gt;
        /// 100, so IsSwipeLU is set. Moving left or up sets IsSwipeLU; moving right or down sets
        /// IsSwipeRD.
        /// </summary>
        public override bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY)
        {
            if (e1.GetX() - e2.GetX() > SWIPE_MIN_DISTANCE && Math.Abs(velocityX) > SWIPE_THRESHOLD_VELOCITY)
            {
                App.IsSwipeLU = true;
            }
            else if (e2.GetX() - e1.GetX() > SWIPE_MIN_DISTANCE && Math.Abs(velocityX) > SWIPE_THRESHOLD_VELOCITY)
            {
                App.IsSwipeRD = true;
            }

            if (e1.GetY() - e2.GetY() > SWIPE_MIN_DISTANCE && Math.Abs(velocityY) > SWIPE_THRESHOLD_VELOCITY)
            {
                App.IsSwipeLU = true;
            }
            else if (e2.GetY() - e1.GetY() > SWIPE_MIN_DISTANCE && Math.Abs(velocityY) > SWIPE_THRESHOLD_VELOCITY)
            {
                App.IsSwipeRD = true;
            }

            Console.WriteLine("OnFling");
            return base.OnFling(e1, e2, velocityX, velocityY);
        }

        public override bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY)
        {
            Console.WriteLine("OnScroll");
            // A scroll that starts more than half a second after the down, for example at 0.6 s,
            // is treated as a long tap.
            if (DownTime.AddSeconds(0.5) < DateTime.Now)
            {
                App.IsLongTap = true;
            }
            return base.OnScroll(e1, e2, distanceX, distanceY);
        }

        public override void OnShowPress(MotionEvent e)
        {
            Console.WriteLine("OnShowPress");
            base.OnShowPress(e);
        }

        /// <summary>
        /// The detector calls this only once it has ruled out a double tap, so IsTap and
        /// IsDoubleTap are not both raised by the same tap.
        /// </summary>
        public override bool OnSingleTapConfirmed(MotionEvent e)
        {
            App.IsTap = true;
            Console.WriteLine("OnSingleTapConfirmed");
            return base.OnSingleTapConfirmed(e);
        }
    }
}
