/*
 * Renderer that makes a CustomButtonFrame behave like a pressable button. A touch down darkens the
 * frame's background and remembers the original colour and the frame's bounds. Moves that leave
 * the bounds restore the colour, and moves that come back darken it again. Up or cancel restores
 * the original colour. Only an up that ends inside the bounds calls Touched on the element. All
 * touch and generic-motion events are also fed to a GestureDetector.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Views;
using caltaVo.Droid.Utils;
using caltaVo.Resources.layout.views.custom;
using seldeDor.Droid;
using seldeDor.ErrorManagment;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android.AppCompat;
using AContent = Android.Content;
using Color = Xamarin.Forms.Color;
using Rectangle = Xamarin.Forms.Rectangle;
using static Android.Views.View;

[assembly: Xamarin.Forms.ExportRenderer(typeof(caltaVo.Resources.layout.views.custom.CustomButtonFrame), typeof(caltaVo.Droid.Renderer.CustomButtonFrame_Android))]

namespace caltaVo.Droid.Renderer
{
    /// <summary>
    /// Renderer for the frame
    /// </summary>
    public class CustomButtonFrame_Android : FrameRenderer
    {
        /// <summary>
        /// The listener's overrides only call the base class, so the detector currently triggers no
        /// behaviour of its own.
        /// </summary>
        private readonly SimpleGestureListener gestureListener;
        private readonly GestureDetector gestureDetector;
        /// <summary>
        /// Colour before the press. Each of Cancel, Up and leaving the bounds restores it.
        /// </summary>
        Xamarin.Forms.Color oldColor;
        Xamarin.Forms.Color newColor;
        /// <summary>
        /// Bounds of the view in its parent's coordinates, captured on Down. Move events compare
        /// against this.
        /// </summary>
        Rectangle rect;

        /// <summary>
        /// Whether the current press is inside the bounds. It lets Move recolour only when the
        /// pointer crosses the edge, not on every event.
        /// </summary>
        bool inside = true;

        public CustomButtonFrame_Android(AContent.Context context) : base(context)
        {
            this.gestureListener = new SimpleGestureListener();
            this.gestureDetector = new GestureDetector(context, this.gestureListener);
        }

        /// <summary>
        /// Loaded when the element is created
        /// </summary>
        /// <param name="e"></param>
        protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<Frame> e)
        {
            base.OnElementChanged(e);

            // Detaching (NewElement null) removes both handlers so they are not registered twice
            // if the renderer is reused.
            if (e != null && this.Control != null && e.NewElement == null)
            {
                GenericMotion -= HandleGenericMotion;
                this.Touch -= HandleTouch;
            }

            // Subscribes only on first attach. When one element replaces another, neither branch
            // runs and the existing subscriptions stay.
            if (e != null && this.Control != null && e.OldElement == null)
            {
                GenericMotion += HandleGenericMotion;
                this.Touch += HandleTouch;
                float radii = e.NewElement.CornerRadius;
            }
        }

        /// <summary>
        /// Touch events
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void HandleTouch(System.Object sender, TouchEventArgs e)
        {
            gestureDetector.OnTouchEvent(e.Event);

            Android.Views.View view = (Android.Views.View)sender;


            if (e.Event.Action == MotionEventActions.Down)
            {
                // GetX and GetY give the view's position in its parent. Move events add the
                // view-relative touch point to them, which puts both in the same space.
                rect = new Rectangle(view.GetX(), view.GetY(), view.Width, view.Height);
                oldColor = this.Element.BackgroundColor;
                double alpha = oldColor.A;
                // Each colour channel drops by 0.5 to darken the pressed state, and alpha is kept.
                // Example: white (1, 1, 1) becomes grey (0.5, 0.5, 0.5).
                double red = oldColor.R - 0.5;
                double blue = oldColor.B - 0.5;
                double green = oldColor.G - 0.5;
                newColor = Xamarin.Forms.Color.FromRgba(red, green, blue, alpha);

                this.Element.BackgroundColor = newColor;
                inside = true;
                return;

            }
            else if (e.Event.Action == MotionEventActions.Cancel)
            {
                this.Element.BackgroundColor = oldColor;
                return;
            }
            else if (e.Event.Action == MotionEventActions.Move)
            {

                // The touch point is truncated to whole pixels before the view offset is added.
                // Example: view at (100, 50), 200x80, touch at (250, 10) gives x = 350. That lies
                // outside the 100–300 range, so the colour is restored and inside becomes false.
                float x = view.GetX() + (int)e.Event.GetX();
                float y = view.GetY() + (int)e.Event.GetY();

                //Check if we have an move in the view holder box
                if (!rect.Contains(x, y))
                {
                    if (inside)
                    {
                        this.Element.BackgroundColor = oldColor;
                    }
                    inside = false;
                    return;
                }
                else
                {
                    //check if we are not already in the inside
                    if (!inside)
                    {
                        this.Element.BackgroundColor = newColor;
                    }
                    inside = true;
                    return;
                }

            }

            else if (e.Event.Action == MotionEventActions.Up)
            {
                // The colour is always restored on release, but the click fires only if the
                // pointer was still inside when lifted.
                this.Element.BackgroundColor = oldColor;
                if (inside)
                {
                    ((CustomButtonFrame)this.Element).Touched();
                }

            }
        }

        /// <summary>
        /// Generik motion
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void HandleGenericMotion(System.Object sender, Android.Views.View.GenericMotionEventArgs e)
        {
            // Generic motion (pointer events that are not touches) goes to the same detector.
            gestureDetector.OnTouchEvent(e.Event);
        }

    }
}
