/*
 * Gesture listener used by CustomButtonFrame's GestureDetector. All four of its overrides only
 * call the base SimpleOnGestureListener.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Graphics;
using Android.Widget;
using Android.OS;

namespace caltaVo.Droid.Utils
{
    public class SimpleGestureListener : GestureDetector.SimpleOnGestureListener
    {
        public override void OnShowPress(MotionEvent e)
        {
            base.OnShowPress(e);

        }


        public override void OnLongPress(MotionEvent e)
        {
            base.OnLongPress(e);

        }

        /// <summary>
        /// Returns the base result unchanged.
        /// </summary>
        public override bool OnDown(MotionEvent e)
        {
            return base.OnDown(e);
        }
        public override bool OnSingleTapConfirmed(MotionEvent e)
        {
            return base.OnSingleTapConfirmed(e);
        }





    }
}
