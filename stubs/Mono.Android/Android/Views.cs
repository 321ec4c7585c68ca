// Stand-in for Mono.Android's Android.Views: the view tree of the phone's screen, touch and
// click delivery, focus, the window and its status bar. No pixels: a view keeps its bounds,
// colours and listeners, and events reach the listeners the way Android delivers them.
using System;
using System.Collections.Generic;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8
    }

    [Flags]
    public enum GravityFlags
    {
        NoGravity = 0,
        CenterHorizontal = 1,
        Left = 3,
        Right = 5,
        CenterVertical = 16,
        Center = 17,
        Top = 48,
        Bottom = 80
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
        Cancel = 3,
        Outside = 4,
        PointerDown = 5,
        PointerUp = 6
    }

    [Flags]
    public enum MetaKeyStates
    {
        None = 0
    }

    public interface IViewParent
    {
    }

    public sealed class MotionEvent : Java.Lang.Object
    {
        readonly float x;
        readonly float y;

        MotionEvent(long downTime, long eventTime, MotionEventActions action, float x, float y)
        {
            DownTime = downTime;
            EventTime = eventTime;
            Action = action;
            this.x = x;
            this.y = y;
        }

        /// <summary>A touch event at (x, y) in the coordinates of the view it is dispatched to.</summary>
        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, MetaKeyStates metaState)
            => new MotionEvent(downTime, eventTime, action, x, y);

        public MotionEventActions Action { get; }

        /// <summary>The action without the pointer index bits.</summary>
        public MotionEventActions ActionMasked => (MotionEventActions)((int)Action & 0xff);

        /// <summary>The index of the pointer a PointerDown or PointerUp is about.</summary>
        public int ActionIndex => ((int)Action & 0xff00) >> 8;

        /// <summary>An event made by Obtain(..., x, y, ...) has one pointer, with id 0.</summary>
        public int PointerCount => 1;

        public int GetPointerId(int pointerIndex) => pointerIndex == 0 ? 0 : throw new ArgumentOutOfRangeException(nameof(pointerIndex));

        public float GetX(int pointerIndex) => pointerIndex == 0 ? x : throw new ArgumentOutOfRangeException(nameof(pointerIndex));

        public float GetY(int pointerIndex) => pointerIndex == 0 ? y : throw new ArgumentOutOfRangeException(nameof(pointerIndex));

        public long DownTime { get; }

        public long EventTime { get; }

        public float GetX() => x;

        public float GetY() => y;

        /// <summary>
        /// Does nothing here; Android returns the event to a pool, after which it must not be used.
        /// </summary>
        public void Recycle()
        {
        }

        public override string ToString() => "MotionEvent { action=" + Action + ", x=" + x + ", y=" + y + " }";
    }

    public class View : Java.Lang.Object
    {
        static View focused;

        EventHandler click;

        public View(Android.Content.Context context)
        {
            Context = context;
        }

        public Android.Content.Context Context { get; }

        public IViewParent Parent { get; internal set; }

        public Android.Graphics.Drawables.Drawable Background { get; set; }

        public Android.Content.Res.ColorStateList BackgroundTintList { get; set; }

        public Android.Content.Res.ColorStateList ForegroundTintList { get; set; }

        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        public ViewStates Visibility { get; set; }

        public bool Enabled { get; set; } = true;

        public bool Clickable { get; set; }

        public bool Focusable { get; set; }

        public string ContentDescription { get; set; }

        public void SetBackgroundColor(Android.Graphics.Color color) => Background = new Android.Graphics.Drawables.ColorDrawable(color);

        public void SetBackground(Android.Graphics.Drawables.Drawable background) => Background = background;

        // Bounds in the parent's pixels, as the last Layout set them.
        public int Left { get; private set; }
        public int Top { get; private set; }
        public int Right { get; private set; }
        public int Bottom { get; private set; }

        public int Width => Right - Left;

        public int Height => Bottom - Top;

        public float TranslationX { get; set; }

        public float TranslationY { get; set; }

        public float GetX() => Left + TranslationX;

        public float GetY() => Top + TranslationY;

        public void SetX(float x) => TranslationX = x - Left;

        public void SetY(float y) => TranslationY = y - Top;

        public void Layout(int l, int t, int r, int b)
        {
            bool changed = l != Left || t != Top || r != Right || b != Bottom;
            Left = l;
            Top = t;
            Right = r;
            Bottom = b;
            OnLayout(changed, l, t, r, b);
        }

        protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
        }

        // Clicks

        /// <summary>A click listener; subscribing makes the view clickable.</summary>
        public event EventHandler Click
        {
            add
            {
                click += value;
                Clickable = true;
            }
            remove { click -= value; }
        }

        public bool HasOnClickListeners => click != null;

        /// <summary>Calls the click listener; false when there is none.</summary>
        public virtual bool PerformClick()
        {
            EventHandler handler = click;
            if (handler == null)
            {
                return false;
            }
            handler(this, EventArgs.Empty);
            return true;
        }

        // Touch

        public event EventHandler<TouchEventArgs> Touch;

        public event EventHandler<GenericMotionEventArgs> GenericMotion;

        /// <summary>
        /// A touch event for this view: its touch listener gets it first; when the listener leaves
        /// it unhandled the view's own OnTouchEvent does. True when consumed.
        /// </summary>
        public virtual bool DispatchTouchEvent(MotionEvent e)
        {
            EventHandler<TouchEventArgs> handler = Touch;
            if (handler != null && Enabled)
            {
                var args = new TouchEventArgs(true, e);
                handler(this, args);
                if (args.Handled)
                {
                    return true;
                }
            }
            return OnTouchEvent(e);
        }

        /// <summary>A clickable view consumes touches and is clicked when the finger lifts.</summary>
        public virtual bool OnTouchEvent(MotionEvent e)
        {
            if (!Clickable)
            {
                return false;
            }
            // Any Up clicks here, with no earlier Down and wherever the point lies; Android clicks
            // only when a Down pressed the view and the finger stayed inside, and it posts the
            // click rather than calling it within this method.
            if (Enabled && e.Action == MotionEventActions.Up)
            {
                PerformClick();
            }
            return true;
        }

        public virtual bool DispatchGenericMotionEvent(MotionEvent e)
        {
            EventHandler<GenericMotionEventArgs> handler = GenericMotion;
            if (handler != null && Enabled)
            {
                var args = new GenericMotionEventArgs(true, e);
                handler(this, args);
                return args.Handled;
            }
            return false;
        }

        // Focus (one focused view on the phone's screen)

        public event EventHandler<FocusChangeEventArgs> FocusChange;

        public bool IsFocused => focused == this;

        public bool RequestFocus()
        {
            // Touch mode and the parents are not consulted here; Android refuses, while in touch
            // mode, a view that is not focusable in touch mode, and any view under a parent that
            // blocks its descendants' focus.
            if (!Focusable || !Enabled || Visibility != ViewStates.Visible)
            {
                return false;
            }
            if (focused != this)
            {
                View old = focused;
                focused = this;
                old?.FocusChange?.Invoke(old, new FocusChangeEventArgs(false));
                FocusChange?.Invoke(this, new FocusChangeEventArgs(true));
            }
            return true;
        }

        public void ClearFocus()
        {
            // Nothing takes the focus next here; Android's ClearFocus may move it to the first
            // focusable view of the window.
            if (focused == this)
            {
                focused = null;
                FocusChange?.Invoke(this, new FocusChangeEventArgs(false));
            }
        }

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e)
            {
                Handled = handled;
                Event = e;
            }

            public bool Handled { get; set; }

            public MotionEvent Event { get; }
        }

        public class GenericMotionEventArgs : EventArgs
        {
            public GenericMotionEventArgs(bool handled, MotionEvent e)
            {
                Handled = handled;
                Event = e;
            }

            public bool Handled { get; set; }

            public MotionEvent Event { get; }
        }

        public class FocusChangeEventArgs : EventArgs
        {
            public FocusChangeEventArgs(bool hasFocus)
            {
                HasFocus = hasFocus;
            }

            public bool HasFocus { get; }
        }
    }

    public class ViewGroup : View, IViewParent
    {
        readonly List<View> children = new List<View>();

        public ViewGroup(Android.Content.Context context) : base(context)
        {
        }

        public int ChildCount => children.Count;

        public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;

        public int IndexOfChild(View child) => children.IndexOf(child);

        /// <summary>
        /// The child keeps null LayoutParameters here; Android's ViewGroup gives a child without
        /// them default layout parameters.
        /// </summary>
        public void AddView(View child) => AddView(child, -1);

        public void AddView(View child, ViewGroup.LayoutParams layoutParams)
        {
            child.LayoutParameters = layoutParams;
            AddView(child, -1);
        }

        public virtual void AddView(View child, int index)
        {
            if (child.Parent != null)
            {
                // Android raises Java.Lang.IllegalStateException with this message; this stub
                // throws InvalidOperationException instead.
                throw new InvalidOperationException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            }
            // An index past the end appends here; Android throws IndexOutOfBoundsException for it
            // and appends only for a negative index.
            if (index < 0 || index > children.Count)
            {
                children.Add(child);
            }
            else
            {
                children.Insert(index, child);
            }
            child.Parent = this;
        }

        public virtual void RemoveView(View child)
        {
            if (children.Remove(child))
            {
                child.Parent = null;
            }
        }

        public void RemoveAllViews()
        {
            foreach (View child in children.ToArray())
            {
                RemoveView(child);
            }
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }

            public int Height { get; set; }
        }
    }

    /// <summary>An activity's window: the view tree it shows (DecorView) and its status bar colour.</summary>
    public class Window : Java.Lang.Object
    {
        View decorView;

        internal Window(Android.Content.Context context)
        {
            Context = context;
        }

        public Android.Content.Context Context { get; }

        /// <summary>The top of the window's view tree; SetContentView puts the content view in it.</summary>
        public View DecorView => decorView ?? (decorView = new Android.Widget.FrameLayout(Context));

        /// <summary>The status bar colour set last (transparent before).</summary>
        public Android.Graphics.Color StatusBarColor { get; private set; } = Android.Graphics.Color.Transparent;

        public void SetStatusBarColor(Android.Graphics.Color color) => StatusBarColor = color;
    }

    /// <summary>Turns touch events into gestures for its listener (press and tap).</summary>
    public class GestureDetector : Java.Lang.Object
    {
        readonly IOnGestureListener listener;

        public GestureDetector(Android.Content.Context context, IOnGestureListener listener)
        {
            this.listener = listener;
        }

        public bool OnTouchEvent(MotionEvent e)
        {
            switch (e.Action)
            {
                case MotionEventActions.Down:
                    return listener.OnDown(e);
                case MotionEventActions.Up:
                    bool handled = listener.OnSingleTapUp(e);
                    // OnSingleTapConfirmed is called at once on every Up here; Android calls it
                    // only after the double-tap timeout passes with no second tap, and its
                    // detector also times presses for OnShowPress and OnLongPress, which never run
                    // in this stub.
                    if (listener is SimpleOnGestureListener simple)
                    {
                        handled |= simple.OnSingleTapConfirmed(e);
                    }
                    return handled;
                default:
                    return false;
            }
        }

        public interface IOnGestureListener
        {
            bool OnDown(MotionEvent e);
            bool OnSingleTapUp(MotionEvent e);
        }

        public class SimpleOnGestureListener : Java.Lang.Object, IOnGestureListener
        {
            public virtual bool OnDown(MotionEvent e) => false;
            public virtual void OnLongPress(MotionEvent e) { }
            public virtual void OnShowPress(MotionEvent e) { }
            public virtual bool OnSingleTapUp(MotionEvent e) => false;
            public virtual bool OnSingleTapConfirmed(MotionEvent e) => false;
        }
    }
}

namespace Android.Views.InputMethods
{
    public enum ImeAction
    {
        ImeNull = 0,
        None = 1,
        Go = 2,
        Search = 3,
        Send = 4,
        Next = 5,
        Done = 6
    }
}
