// Stand-in for Xamarin.Forms.Platform.Android's renderer bases and the renderers the project
// builds on or the phone needs (label, button, entry, editor, switch, picker, date picker, and a
// plain default for every other element). A renderer is a native view group; a view renderer's
// control is its child. Native input (a click, typed text, a check) goes to the element as
// Forms' own renderers send it.
using System;
using System.ComponentModel;
using System.Linq;
using AButton = Android.Widget.Button;
using AContext = Android.Content.Context;
using AEditText = Android.Widget.EditText;
using ASwitch = Android.Widget.Switch;
using ATextView = Android.Widget.TextView;
using AView = Android.Views.View;
using AViewGroup = Android.Views.ViewGroup;

namespace Xamarin.Forms.Platform.Android
{
    public abstract class VisualElementRenderer<TElement> : AViewGroup, IVisualElementRenderer, IEffectControlProvider where TElement : VisualElement
    {
        readonly RendererTracker tracker;
        bool disposed;

        protected VisualElementRenderer(AContext context) : base(context)
        {
            tracker = new RendererTracker(this, this);
        }

        public TElement Element { get; private set; }

        VisualElement IVisualElementRenderer.Element => Element;

        AView IVisualElementRenderer.View => this;

        public event EventHandler<VisualElementChangedEventArgs> ElementChanged;

        void IVisualElementRenderer.SetElement(VisualElement element)
        {
            if (element != null && !(element is TElement))
            {
                throw new ArgumentException("element is not of type " + typeof(TElement), nameof(element));
            }
            SetElement((TElement)element);
        }

        /// <summary>Sets Element, then renders its children and calls OnElementChanged; the element's property changes reach OnElementPropertyChanged.</summary>
        public void SetElement(TElement element)
        {
            TElement oldElement = Element;
            Element = element;
            if (oldElement != null)
            {
                oldElement.PropertyChanged -= OnElementPropertyChangedHandler;
                oldElement.FocusChangeRequested -= OnFocusChangeRequested;
            }
            if (element != null)
            {
                element.PropertyChanged += OnElementPropertyChangedHandler;
                element.FocusChangeRequested += OnFocusChangeRequested;
            }
            tracker.Attach(oldElement, element);
            OnElementChanged(new ElementChangedEventArgs<TElement>(oldElement, element));
            ElementChanged?.Invoke(this, new VisualElementChangedEventArgs(oldElement, element));
            tracker.AttachEffects();
            UpdateNativeEnabled();
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e)
        {
        }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        void OnElementPropertyChangedHandler(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == VisualElement.IsEnabledProperty.PropertyName)
            {
                UpdateNativeEnabled();
            }
            OnElementPropertyChanged(sender, e);
        }

        AView FocusView => (this as INativeViewProvider)?.NativeView ?? this;

        void UpdateNativeEnabled()
        {
            AView native = (this as INativeViewProvider)?.NativeView;
            if (native != null && Element != null)
            {
                native.Enabled = Element.IsEnabled;
            }
        }

        void OnFocusChangeRequested(object sender, VisualElement.FocusRequestArgs e)
        {
            if (e.Focus)
            {
                e.Result = FocusView.RequestFocus();
            }
            else
            {
                FocusView.ClearFocus();
                e.Result = true;
            }
        }

        /// <summary>The native focus goes to the element's IsFocused.</summary>
        internal void OnNativeFocusChange(object sender, AView.FocusChangeEventArgs e)
        {
            Element?.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, e.HasFocus);
        }

        void IEffectControlProvider.RegisterEffect(Effect effect)
        {
            if (effect is PlatformEffect platformEffect)
            {
                OnRegisterEffect(platformEffect);
            }
        }

        protected virtual void OnRegisterEffect(PlatformEffect effect)
        {
            effect.SetContainer(this);
            effect.SetControl(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && !disposed)
            {
                disposed = true;
                tracker.Dispose();
                if (Element != null)
                {
                    Element.PropertyChanged -= OnElementPropertyChangedHandler;
                    Element.FocusChangeRequested -= OnFocusChangeRequested;
                    if (Platform.GetRenderer(Element) == this)
                    {
                        Platform.SetRenderer(Element, null);
                    }
                }
            }
            base.Dispose(disposing);
        }
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView>, INativeViewProvider where TView : View where TNativeView : AView
    {
        protected ViewRenderer(AContext context) : base(context)
        {
        }

        public TNativeView Control { get; private set; }

        AView INativeViewProvider.NativeView => Control;

        protected void SetNativeControl(TNativeView control)
        {
            if (Control != null)
            {
                Control.FocusChange -= OnNativeFocusChange;
                RemoveView(Control);
            }
            Control = control;
            if (control == null)
            {
                return;
            }
            if (control.Parent == null)
            {
                AddView(control, 0);
            }
            control.Layout(0, 0, Width, Height);
            control.FocusChange += OnNativeFocusChange;
            if (Element != null)
            {
                control.Enabled = Element.IsEnabled;
            }
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            Control?.Layout(0, 0, r - l, b - t);
        }

        protected override void OnRegisterEffect(PlatformEffect effect)
        {
            base.OnRegisterEffect(effect);
            effect.SetControl(Control ?? (AView)this);
        }
    }

    /// <summary>A plain renderer for an element without one of its own: its view is the renderer itself.</summary>
    sealed class DefaultRenderer : VisualElementRenderer<VisualElement>
    {
        public DefaultRenderer(AContext context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<VisualElement> e)
        {
            base.OnElementChanged(e);
            Click -= OnImageButtonClick;
            if (e.NewElement is ImageButton)
            {
                Click += OnImageButtonClick;
            }
        }

        void OnImageButtonClick(object sender, EventArgs e) => (Element as ImageButton)?.SendClicked();
    }

    public class LabelRenderer : ViewRenderer<Label, ATextView>
    {
        public LabelRenderer(AContext context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
            {
                if (Control == null)
                {
                    SetNativeControl(new ATextView(Context));
                }
                UpdateText();
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == Label.TextProperty.PropertyName || e.PropertyName == Label.FormattedTextProperty.PropertyName)
            {
                UpdateText();
            }
        }

        /// <summary>
        /// Only Text and FormattedText reach the view, and formatted text appears as its plain
        /// string with no span styling, font or color. Xamarin.Forms' label renderer applies those.
        /// </summary>
        void UpdateText() => Control.Text = Element.FormattedText?.ToString() ?? Element.Text;
    }

    public class ButtonRenderer : ViewRenderer<Button, AButton>
    {
        public ButtonRenderer(AContext context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
            {
                if (Control == null)
                {
                    var button = new AButton(Context);
                    button.Click += OnNativeClick;
                    SetNativeControl(button);
                }
                // Only the text follows the element here. Font, text color and image are not
                // applied, unlike Xamarin.Forms' button renderer.
                Control.Text = Element.Text;
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == Button.TextProperty.PropertyName)
            {
                Control.Text = Element.Text;
            }
        }

        void OnNativeClick(object sender, EventArgs e) => Element?.SendClicked();
    }

    /// <summary>The text field of entries and editors.</summary>
    public class FormsEditText : AEditText
    {
        public FormsEditText(AContext context) : base(context)
        {
            Background = new global::Android.Graphics.Drawables.GradientDrawable();
        }
    }

    /// <summary>What Entry and Editor share: an EditText whose text follows the element's and back.</summary>
    public abstract class InputViewRenderer<TView> : ViewRenderer<TView, FormsEditText> where TView : InputView
    {
        protected InputViewRenderer(AContext context) : base(context)
        {
        }

        protected virtual FormsEditText CreateNativeControl() => new FormsEditText(Context);

        /// <summary>Hooks what completes the input on the new native control.</summary>
        protected abstract void HookCompletion(FormsEditText text);

        protected override void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement == null)
            {
                return;
            }
            if (Control == null)
            {
                FormsEditText text = CreateNativeControl();
                SetNativeControl(text);
                text.TextChanged += OnNativeTextChanged;
                HookCompletion(text);
            }
            // Only Text and Placeholder carry over to the field. Password, keyboard type, length
            // limit and text color are ignored in this stub, while Xamarin.Forms applies them.
            Control.Text = Element.Text;
            Control.Hint = Element.Placeholder;
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == InputView.TextProperty.PropertyName && Control.Text != (Element.Text ?? string.Empty))
            {
                Control.Text = Element.Text;
            }
            else if (e.PropertyName == InputView.PlaceholderProperty.PropertyName)
            {
                Control.Hint = Element.Placeholder;
            }
        }

        void OnNativeTextChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            if (Element != null && (Element.Text ?? string.Empty) != Control.Text)
            {
                Element.SetValueFromRenderer(InputView.TextProperty, Control.Text);
            }
        }
    }

    public class EntryRenderer : InputViewRenderer<Entry>
    {
        public EntryRenderer(AContext context) : base(context)
        {
        }

        /// <summary>An entry is completed by the keyboard's action key.</summary>
        protected override void HookCompletion(FormsEditText text) => text.EditorAction += (sender, e) =>
        {
            // Every editor action completes the entry in this stub, and the keyboard is not
            // hidden. Xamarin.Forms reacts only to the done action or an enter key, and hides the
            // keyboard.
            e.Handled = true;
            Control.ClearFocus();
            Element?.SendCompleted();
        };
    }

    public class EditorRenderer : InputViewRenderer<Editor>
    {
        public EditorRenderer(AContext context) : base(context)
        {
        }

        /// <summary>An editor is completed when it loses the focus.</summary>
        protected override void HookCompletion(FormsEditText text) => text.FocusChange += (sender, e) =>
        {
            if (!e.HasFocus)
            {
                Element?.SendCompleted();
            }
        };
    }

    public class SwitchRenderer : ViewRenderer<Switch, ASwitch>
    {
        public SwitchRenderer(AContext context) : base(context)
        {
        }

        protected virtual ASwitch CreateNativeControl() => new ASwitch(Context);

        protected override void OnElementChanged(ElementChangedEventArgs<Switch> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement == null)
            {
                return;
            }
            if (Control == null)
            {
                ASwitch aswitch = CreateNativeControl();
                SetNativeControl(aswitch);
                aswitch.CheckedChange += OnNativeCheckedChange;
            }
            Control.Checked = Element.IsToggled;
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == Switch.IsToggledProperty.PropertyName)
            {
                Control.Checked = Element.IsToggled;
            }
        }

        void OnNativeCheckedChange(object sender, global::Android.Widget.CompoundButton.CheckedChangeEventArgs e)
        {
            Element?.SetValueFromRenderer(Switch.IsToggledProperty, e.IsChecked);
        }
    }

    /// <summary>A picker shows its value in a field that is not typed into, anew when one of the given properties changes.</summary>
    public abstract class FieldPickerRenderer<TView> : ViewRenderer<TView, AEditText> where TView : View
    {
        readonly BindableProperty[] shownProperties;

        protected FieldPickerRenderer(AContext context, params BindableProperty[] shownProperties) : base(context)
        {
            this.shownProperties = shownProperties;
        }

        /// <summary>Shows the element's value in the field.</summary>
        protected abstract void UpdateField();

        protected override void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement == null)
            {
                return;
            }
            if (Control == null)
            {
                // The field is not focusable and has no click handler, so tapping it opens no
                // dialog here. Xamarin.Forms' picker, date picker and time picker renderers open a
                // choosing dialog on tap and write the choice back to the element.
                SetNativeControl(new AEditText(Context) { Focusable = false });
            }
            UpdateField();
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (shownProperties.Any(p => p.PropertyName == e.PropertyName))
            {
                UpdateField();
            }
        }
    }

    /// <summary>A picker shows its selected item.</summary>
    public class PickerRenderer : FieldPickerRenderer<Picker>
    {
        public PickerRenderer(AContext context) : base(context, Picker.SelectedIndexProperty, Picker.TitleProperty, Picker.ItemsSourceProperty)
        {
        }

        protected override void UpdateField()
        {
            Control.Hint = Element.Title;
            int index = Element.SelectedIndex;
            Control.Text = index >= 0 && index < Element.Items.Count ? Element.Items[index] : null;
        }
    }

    public class DatePickerRenderer : FieldPickerRenderer<DatePicker>
    {
        public DatePickerRenderer(AContext context) : base(context, DatePicker.DateProperty, DatePicker.FormatProperty)
        {
        }

        protected override void UpdateField() => Control.Text = Element.Date.ToString(Element.Format);
    }

    public class TimePickerRenderer : FieldPickerRenderer<TimePicker>
    {
        public TimePickerRenderer(AContext context) : base(context, TimePicker.TimeProperty, TimePicker.FormatProperty)
        {
        }

        protected override void UpdateField() => Control.Text = DateTime.Today.Add(Element.Time).ToString(Element.Format);
    }
}
