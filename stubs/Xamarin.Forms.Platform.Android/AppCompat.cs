// Stand-in for Xamarin.Forms.Platform.Android's AppCompat pieces (FormsAppCompatActivity, the
// frame renderer) and the AndroidX types they are built on (AppCompatActivity, Toolbar, CardView).
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AContext = Android.Content.Context;
using AView = Android.Views.View;

namespace AndroidX.AppCompat.App
{
    /// <summary>
    /// Empty in this stub, unlike AndroidX's AppCompatActivity, which adds the support action bar,
    /// AppCompat theming and fragment support on top of Activity.
    /// </summary>
    public class AppCompatActivity : global::Android.App.Activity
    {
    }
}

namespace AndroidX.AppCompat.Widget
{
    /// <summary>An app bar: the navigation button (up or drawer toggle), the title and the action items.</summary>
    public class Toolbar : global::Android.Views.ViewGroup
    {
        readonly global::Android.Widget.TextView title;

        public Toolbar(AContext context) : base(context)
        {
            title = new global::Android.Widget.TextView(context);
            AddView(title);
        }

        public string Title
        {
            get { return title.Text; }
            set { title.Text = value; }
        }

        /// <summary>The navigation button shown at the start, or null (stand-in: the real one is internal).</summary>
        public global::Android.Widget.ImageButton NavigationButton { get; private set; }

        public string NavigationContentDescription => NavigationButton?.ContentDescription;

        internal void SetNavigationButton(string description, Action click)
        {
            NavigationButton = new global::Android.Widget.ImageButton(Context) { ContentDescription = description };
            NavigationButton.Click += (sender, e) => click();
            AddView(NavigationButton, 0);
        }

        internal void Clear()
        {
            RemoveAllViews();
            NavigationButton = null;
            title.Text = null;
            AddView(title);
        }
    }
}

namespace AndroidX.CardView.Widget
{
    public class CardView : global::Android.Widget.FrameLayout
    {
        public CardView(AContext context) : base(context)
        {
        }

        /// <summary>
        /// Radius is only stored in this stub and nothing is drawn, unlike AndroidX's CardView,
        /// where setting the radius rounds the card's background corners and redraws it.
        /// </summary>
        public float Radius { get; set; }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : AndroidX.AppCompat.App.AppCompatActivity
    {
        Xamarin.Forms.Application application;
        Platform platform;
        bool started;

        public static int TabLayoutResource { get; set; }

        public static int ToolbarResource { get; set; }

        protected override void OnCreate(global::Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        /// <summary>Makes the application current and shows its MainPage (and later MainPages) in this activity.</summary>
        protected void LoadApplication(Xamarin.Forms.Application application)
        {
            if (application == null)
            {
                throw new ArgumentNullException(nameof(application));
            }
            if (this.application != null)
            {
                this.application.PropertyChanged -= OnApplicationPropertyChanged;
                platform.Dispose();
            }
            this.application = application;
            Xamarin.Forms.Application.SetCurrentApplication(application);
            application.PropertyChanged += OnApplicationPropertyChanged;
            platform = new Platform(this, application);
            SetContentView(platform.RootView);
            platform.SetPage(application.MainPage);
        }

        void OnApplicationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Xamarin.Forms.Application.MainPage))
            {
                platform.SetPage(application.MainPage);
            }
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (!started && application != null)
            {
                started = true;
                application.SendStart();
            }
        }

        /// <summary>The back key goes to Forms first; when nothing there takes it, the activity finishes.</summary>
        public override void OnBackPressed()
        {
            if (platform != null && platform.SendBackButtonPressed())
            {
                return;
            }
            base.OnBackPressed();
        }
    }
}

namespace Xamarin.Forms.Platform.Android.AppCompat
{
    /// <summary>The frame's renderer is its card view itself.</summary>
    public class FrameRenderer : AndroidX.CardView.Widget.CardView, IVisualElementRenderer, IEffectControlProvider
    {
        readonly RendererTracker tracker;
        Frame element;
        bool disposed;

        public FrameRenderer(AContext context) : base(context)
        {
            tracker = new RendererTracker(this, this);
        }

        protected AndroidX.CardView.Widget.CardView Control => this;

        protected Frame Element
        {
            get { return element; }
            set { SetFrame(value); }
        }

        VisualElement IVisualElementRenderer.Element => element;

        AView IVisualElementRenderer.View => this;

        public event EventHandler<VisualElementChangedEventArgs> ElementChanged;

        void IVisualElementRenderer.SetElement(VisualElement element)
        {
            if (element != null && !(element is Frame))
            {
                throw new ArgumentException("Element must be of type Frame");
            }
            SetFrame((Frame)element);
        }

        void SetFrame(Frame frame)
        {
            if (element == frame)
            {
                return;
            }
            Frame oldElement = element;
            element = frame;
            if (oldElement != null)
            {
                oldElement.PropertyChanged -= OnElementPropertyChangedHandler;
            }
            if (frame != null)
            {
                frame.PropertyChanged += OnElementPropertyChangedHandler;
                Radius = frame.CornerRadius;
            }
            tracker.Attach(oldElement, frame);
            OnElementChanged(new ElementChangedEventArgs<Frame>(oldElement, frame));
            ElementChanged?.Invoke(this, new VisualElementChangedEventArgs(oldElement, frame));
            tracker.AttachEffects();
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<Frame> e)
        {
        }

        /// <summary>
        /// Only CornerRadius is followed in this stub; the Xamarin.Forms AppCompat FrameRenderer
        /// also updates the card for the frame's background color, border color and HasShadow.
        /// </summary>
        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == Frame.CornerRadiusProperty.PropertyName)
            {
                Radius = element.CornerRadius;
            }
        }

        void OnElementPropertyChangedHandler(object sender, PropertyChangedEventArgs e) => OnElementPropertyChanged(sender, e);

        void IEffectControlProvider.RegisterEffect(Effect effect)
        {
            if (effect is PlatformEffect platformEffect)
            {
                platformEffect.SetContainer(this);
                platformEffect.SetControl(this);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && !disposed)
            {
                disposed = true;
                tracker.Dispose();
                if (element != null)
                {
                    element.PropertyChanged -= OnElementPropertyChangedHandler;
                    if (Platform.GetRenderer(element) == this)
                    {
                        Platform.SetRenderer(element, null);
                    }
                }
            }
            base.Dispose(disposing);
        }
    }
}
