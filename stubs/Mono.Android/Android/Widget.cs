// Stand-in for Mono.Android's Android.Widget (toasts, text views and fields, buttons,
// switches, layouts, lists) and Android.Text's text change event. Widgets keep their state
// and raise their listeners the way Android does; they draw nothing.
using System;
using System.Collections.Generic;
using Android.Views;

namespace Android.Text
{
    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(IEnumerable<char> text, int start, int before, int after)
        {
            Text = text;
            Start = start;
            BeforeCount = before;
            AfterCount = after;
        }

        public IEnumerable<char> Text { get; }
        public int Start { get; }
        public int BeforeCount { get; }
        public int AfterCount { get; }
    }
}

namespace Android.Widget
{
    public enum ToastLength
    {
        Short = 0,
        Long = 1
    }

    /// <summary>A short message over the screen; shown ones are recorded in StandIn.Phone.Toasts.</summary>
    public class Toast : Java.Lang.Object
    {
        Toast(string text, ToastLength duration)
        {
            Text = text;
            Duration = duration;
        }

        public string Text { get; }

        public ToastLength Duration { get; }

        /// <summary>
        /// The context is ignored here, whereas Android uses it to show the message on screen.
        /// </summary>
        public static Toast MakeText(Android.Content.Context context, string text, ToastLength duration) => new Toast(text, duration);

        public void Show()
        {
            lock (StandIn.Phone.Toasts)
            {
                StandIn.Phone.Toasts.Add(Text);
            }
        }
    }

    public class TextView : View
    {
        string text = string.Empty;

        public TextView(Android.Content.Context context) : base(context)
        {
        }

        /// <summary>Setting the text raises TextChanged, as typing does.</summary>
        public string Text
        {
            get { return text; }
            set
            {
                string old = text;
                text = value ?? string.Empty;
                // Unlike Android, whose setText notifies text listeners even when the text does
                // not change, this stub raises TextChanged only when the new text differs from the
                // old.
                if (old != text)
                {
                    TextChanged?.Invoke(this, new Android.Text.TextChangedEventArgs(text, 0, old.Length, text.Length));
                }
            }
        }

        public event EventHandler<Android.Text.TextChangedEventArgs> TextChanged;

        public string Hint { get; set; }

        public GravityFlags Gravity { get; set; }

        public Android.Graphics.Color HighlightColor { get; private set; }

        public void SetHighlightColor(Android.Graphics.Color color) => HighlightColor = color;

        public event EventHandler<EditorActionEventArgs> EditorAction;

        /// <summary>The keyboard's action key (Done, Next, ...) was pressed in this field.</summary>
        public void OnEditorAction(Android.Views.InputMethods.ImeAction actionCode)
        {
            EditorAction?.Invoke(this, new EditorActionEventArgs(false, actionCode));
        }

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, Android.Views.InputMethods.ImeAction actionId)
            {
                Handled = handled;
                ActionId = actionId;
            }

            public bool Handled { get; set; }

            public Android.Views.InputMethods.ImeAction ActionId { get; }
        }
    }

    /// <summary>A text field: a touch gives it the focus (and the keyboard).</summary>
    public class EditText : TextView
    {
        public EditText(Android.Content.Context context) : base(context)
        {
            Focusable = true;
            Clickable = true;
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            if (Enabled && e.Action == MotionEventActions.Up)
            {
                RequestFocus();
            }
            return base.OnTouchEvent(e);
        }
    }

    public class Button : TextView
    {
        public Button(Android.Content.Context context) : base(context)
        {
            Clickable = true;
        }
    }

    /// <summary>A two-state button: a click toggles it.</summary>
    public class CompoundButton : Button
    {
        bool isChecked;

        public CompoundButton(Android.Content.Context context) : base(context)
        {
        }

        public bool Checked
        {
            get { return isChecked; }
            set
            {
                if (isChecked != value)
                {
                    isChecked = value;
                    CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
                }
            }
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public void Toggle() => Checked = !Checked;

        public override bool PerformClick()
        {
            Toggle();
            base.PerformClick();
            // This always returns true, whereas Android's CompoundButton returns what
            // View.PerformClick reports, which is false when no click listener is set.
            return true;
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked)
            {
                IsChecked = isChecked;
            }

            public bool IsChecked { get; }
        }
    }

    public class Switch : CompoundButton
    {
        public Switch(Android.Content.Context context) : base(context)
        {
        }

        public Android.Graphics.Drawables.Drawable ThumbDrawable { get; set; } = new Android.Graphics.Drawables.GradientDrawable();

        public Android.Graphics.Drawables.Drawable TrackDrawable { get; set; } = new Android.Graphics.Drawables.GradientDrawable();
    }

    public class ImageView : View
    {
        public ImageView(Android.Content.Context context) : base(context)
        {
        }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Android.Content.Context context) : base(context)
        {
            Clickable = true;
        }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Android.Content.Context context) : base(context)
        {
        }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Android.Content.Context context) : base(context)
        {
        }

        public new class LayoutParams : ViewGroup.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }
        }
    }

    /// <summary>A view whose children are the rows of a list; a row click reaches ItemClick.</summary>
    public class AdapterView : ViewGroup
    {
        public AdapterView(Android.Content.Context context) : base(context)
        {
        }

        public event EventHandler<ItemClickEventArgs> ItemClick;

        /// <summary>The row at position was clicked; false when nobody listens.</summary>
        public bool PerformItemClick(View view, int position, long id)
        {
            EventHandler<ItemClickEventArgs> handler = ItemClick;
            if (handler == null)
            {
                return false;
            }
            handler(this, new ItemClickEventArgs(this, view, position, id));
            return true;
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }
    }

    public class ListView : AdapterView
    {
        public ListView(Android.Content.Context context) : base(context)
        {
        }
    }
}
