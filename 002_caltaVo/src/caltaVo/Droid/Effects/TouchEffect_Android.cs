/*
 * Turns the Android touch events of an element's native view into TouchEffect.OnTouchAction calls.
 * OnAttached finds the element's TouchEffect and hooks OnTouch. OnTouch sorts each MotionEvent by
 * action and sends it on through Send, which converts pixels to device-independent units.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using TouchTracking;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ResolutionGroupName("TouchTracking")]
[assembly: ExportEffect(typeof(caltaVo.Droid.Effects.TouchEffect_Android), "TouchEffect")]

namespace caltaVo.Droid.Effects
{
    /// <summary>
    /// Android side of TouchTracking.TouchEffect: every touch on the element's native view becomes
    /// an OnTouchAction call, one finger per pointer id, the location in device-independent units
    /// relative to the view. Without Capture a finger that leaves the view reports Exited (and
    /// Entered when it comes back), and its moves outside are not reported.
    /// </summary>
    public class TouchEffect_Android : PlatformEffect
    {
        Android.Views.View view;
        TouchTracking.TouchEffect touchEffect;
        /// <summary>
        /// Set in OnAttached from the view's context; converts device pixels to device-independent
        /// units.
        /// </summary>
        Func<double, double> fromPixels;
        /// <summary>
        /// Pointer ids that are outside the view right now. It is only used when Capture is off.
        /// </summary>
        readonly HashSet<int> outside = new HashSet<int>();

        protected override void OnAttached()
        {
            // Control is null for layouts, so the container view is used instead.
            view = Control ?? Container;
            // Only the first TouchEffect on the element receives the touches. Without one, nothing
            // is hooked.
            touchEffect = (TouchTracking.TouchEffect)Element.Effects.FirstOrDefault(e => e is TouchTracking.TouchEffect);
            if (view != null && touchEffect != null)
            {
                fromPixels = view.Context.FromPixels;
                view.Touch += OnTouch;
            }
        }

        protected override void OnDetached()
        {
            if (view != null && touchEffect != null)
            {
                view.Touch -= OnTouch;
            }
        }

        void OnTouch(object sender, Android.Views.View.TouchEventArgs args)
        {
            MotionEvent motionEvent = args.Event;
            // ActionIndex points to the finger that went down or up. Move events are handled one
            // pointer at a time below.
            int index = motionEvent.ActionIndex;
            int id = motionEvent.GetPointerId(index);

            switch (motionEvent.ActionMasked)
            {
                case MotionEventActions.Down:
                case MotionEventActions.PointerDown:
                    Send(id, TouchActionType.Pressed, motionEvent, index, true);
                    break;

                case MotionEventActions.Move:
                    // A move event carries every finger on the screen.
                    for (index = 0; index < motionEvent.PointerCount; index++)
                    {
                        id = motionEvent.GetPointerId(index);
                        if (!touchEffect.Capture)
                        {
                            // GetX and GetY are relative to the view, so the bounds are 0 to Width
                            // and 0 to Height in pixels.
                            bool inside = motionEvent.GetX(index) >= 0 && motionEvent.GetX(index) < view.Width
                                && motionEvent.GetY(index) >= 0 && motionEvent.GetY(index) < view.Height;
                            // HashSet Add and Remove return true only when the set changes. This
                            // sends Exited once when a finger leaves and Entered once when it
                            // comes back.
                            if (inside ? outside.Remove(id) : outside.Add(id))
                            {
                                Send(id, inside ? TouchActionType.Entered : TouchActionType.Exited, motionEvent, index, true);
                            }
                            if (!inside)
                            {
                                continue;
                            }
                        }
                        Send(id, TouchActionType.Moved, motionEvent, index, true);
                    }
                    break;

                case MotionEventActions.Up:
                case MotionEventActions.PointerUp:
                    // Clearing the id lets Android reuse it for a new finger that starts out
                    // inside the view.
                    outside.Remove(id);
                    Send(id, TouchActionType.Released, motionEvent, index, false);
                    break;

                case MotionEventActions.Cancel:
                    outside.Remove(id);
                    Send(id, TouchActionType.Cancelled, motionEvent, index, false);
                    break;
            }
        }

        void Send(int id, TouchActionType type, MotionEvent motionEvent, int index, bool isInContact)
        {
            // At density 3, a touch at pixel x 300 is sent as x 100.
            var point = new Point(fromPixels(motionEvent.GetX(index)), fromPixels(motionEvent.GetY(index)));
            touchEffect.OnTouchAction(Element, new TouchActionEventArgs(id, type, point, isInContact));
        }
    }
}
