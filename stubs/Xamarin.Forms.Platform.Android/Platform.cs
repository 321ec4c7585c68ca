// Stand-in for Xamarin.Forms.Platform.Android's Platform: it gives each element of the shown
// pages a renderer (the registered one, else a plain default), keeps them in step as pages and
// children come and go, and delivers the back key and Forms' alerts. Also the renderer
// interface and the element-changed event arguments.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using Xamarin.Forms.Internals;
using AContext = Android.Content.Context;
using AView = Android.Views.View;
using AViewGroup = Android.Views.ViewGroup;
using Phone = StandIn.Phone;

namespace Xamarin.Forms.Platform.Android
{
    public interface IVisualElementRenderer : IRegisterable, IDisposable
    {
        VisualElement Element { get; }

        AView View { get; }

        event EventHandler<VisualElementChangedEventArgs> ElementChanged;

        void SetElement(VisualElement element);
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }

        public TElement NewElement { get; }
    }

    public class VisualElementChangedEventArgs : ElementChangedEventArgs<VisualElement>
    {
        public VisualElementChangedEventArgs(VisualElement oldElement, VisualElement newElement) : base(oldElement, newElement)
        {
        }
    }

    public static class ColorExtensions
    {
        public static global::Android.Graphics.Color ToAndroid(this Color self)
            => new global::Android.Graphics.Color(Byte(self.R), Byte(self.G), Byte(self.B), Byte(self.A));

        static int Byte(double component) => (int)Math.Max(0, Math.Min(255, 255 * component));
    }

    public abstract class PlatformEffect : PlatformEffect<AViewGroup, AView>
    {
    }

    public class Platform
    {
        public static readonly BindableProperty RendererProperty = BindableProperty.CreateAttached("Renderer", typeof(IVisualElementRenderer), typeof(Platform), default(IVisualElementRenderer),
            propertyChanged: (bindable, oldvalue, newvalue) =>
            {
                if (bindable is VisualElement view)
                {
                    view.IsPlatformEnabled = newvalue != null;
                }
            });

        static readonly List<object> dialogs = new List<object>();
        static Platform current;

        readonly AContext context;
        readonly Application application;

        // MessagingCenter holds its subscribers weakly: this one lives as long as the platform.
        static readonly object dialogSubscriber = new object();

        static Platform()
        {
            object subscriber = dialogSubscriber;
            MessagingCenter.Subscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName, (sender, args) => AddDialog(args));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(subscriber, Page.ActionSheetSignalName, (sender, args) => AddDialog(args));
            MessagingCenter.Subscribe<Page, PromptArguments>(subscriber, Page.PromptSignalName, (sender, args) => AddDialog(args));
        }

        internal Platform(AContext context, Application application)
        {
            this.context = context;
            this.application = application;
            RootView = new global::Android.Widget.FrameLayout(context);
            application.ModalPushed += OnModalPushed;
            application.ModalPopped += OnModalPopped;
            current = this;
        }

        /// <summary>The root page shown (the application's MainPage).</summary>
        public Page Page { get; private set; }

        /// <summary>The activity's content: the root page's view, with modal pages' views over it.</summary>
        internal AViewGroup RootView { get; }

        public static IVisualElementRenderer GetRenderer(VisualElement bindable) => (IVisualElementRenderer)bindable.GetValue(RendererProperty);

        public static void SetRenderer(VisualElement bindable, IVisualElementRenderer value) => bindable.SetValue(RendererProperty, value);

        public static IVisualElementRenderer CreateRendererWithContext(VisualElement element, AContext context) => CreateRenderer(element, context);

        internal static IVisualElementRenderer CreateRenderer(VisualElement element, AContext context)
        {
            IVisualElementRenderer renderer = Registrar.Registered.GetHandlerForObject<IVisualElementRenderer>(element, context) ?? new DefaultRenderer(context);
            renderer.SetElement(element);
            SetRenderer(element, renderer);
            return renderer;
        }

        // What the phone shows (stand-in API for the device program and the tests)

        /// <summary>The page on screen: inside the top modal page or the root, the current page of each navigation, tab or flyout detail.</summary>
        public static Page ShownPage
        {
            get
            {
                Platform platform = current;
                Page top = platform?.TopPage;
                return top == null ? null : Innermost(top);
            }
        }

        /// <summary>The flyout (side menu) page while its drawer is open over the shown page, else null.</summary>
        public static Page ShownMenu
        {
            get
            {
                for (Page page = current?.TopPage; page != null;)
                {
                    switch (page)
                    {
                        case FlyoutPage flyout:
                            if (flyout.IsPresented)
                            {
                                return flyout.Flyout;
                            }
                            page = flyout.Detail;
                            break;
                        case NavigationPage navigation:
                            page = navigation.CurrentPage;
                            break;
                        case IPageContainer<Page> container:
                            page = container.CurrentPage;
                            break;
                        default:
                            return null;
                    }
                }
                return null;
            }
        }

        /// <summary>The toolbar over the shown page (of its navigation page), or null when none shows.</summary>
        public static AndroidX.AppCompat.Widget.Toolbar ShownToolbar
        {
            get
            {
                Page page = ShownPage;
                for (Element e = page; e != null; e = e.Parent)
                {
                    if (e is NavigationPage navigation && GetRenderer(navigation) is NavigationPageRenderer renderer)
                    {
                        renderer.UpdateToolbar();
                        return renderer.Toolbar.Visibility == global::Android.Views.ViewStates.Visible ? renderer.Toolbar : null;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// The native view the user touches for the element: a renderer's control (the field of an
        /// Entry, the button of a Button), else the renderer's own view; null without a renderer.
        /// </summary>
        public static AView GetNativeView(VisualElement element)
        {
            IVisualElementRenderer renderer = element == null ? null : GetRenderer(element);
            if (renderer is INativeViewProvider provider && provider.NativeView != null)
            {
                return provider.NativeView;
            }
            return renderer?.View;
        }

        /// <summary>The native view of a cell shown as a row of a list, or null.</summary>
        public static AView GetNativeView(Cell cell) => cell == null ? null : CellRenderer.GetRowView(cell);

        /// <summary>The toolbar items on the shown toolbar, in their order.</summary>
        public static IReadOnlyList<ToolbarItem> ShownToolbarItems => ToolbarItemViews().Select(v => v.Item).ToArray();

        /// <summary>The view of the toolbar item on the shown toolbar, or null.</summary>
        public static AView GetNativeView(ToolbarItem item) => ToolbarItemViews().FirstOrDefault(v => v.Item == item);

        static IEnumerable<ToolbarItemView> ToolbarItemViews()
        {
            AndroidX.AppCompat.Widget.Toolbar toolbar = ShownToolbar;
            if (toolbar == null)
            {
                return new ToolbarItemView[0];
            }
            lock (toolbar)
            {
                return Enumerable.Range(0, toolbar.ChildCount).Select(toolbar.GetChildAt).OfType<ToolbarItemView>().ToArray();
            }
        }

        /// <summary>Alerts, action sheets and prompts open now (AlertArguments, ActionSheetArguments, PromptArguments); answer one with its SetResult.</summary>
        public static IReadOnlyList<object> OpenDialogs
        {
            get
            {
                lock (dialogs)
                {
                    dialogs.RemoveAll(IsAnswered);
                    return dialogs.ToArray();
                }
            }
        }

        static void AddDialog(object args)
        {
            lock (dialogs)
            {
                dialogs.Add(args);
            }
        }

        static bool IsAnswered(object dialog)
        {
            switch (dialog)
            {
                case AlertArguments alert: return alert.Result.Task.IsCompleted;
                case ActionSheetArguments sheet: return sheet.Result.Task.IsCompleted;
                case PromptArguments prompt: return prompt.Result.Task.IsCompleted;
                default: return true;
            }
        }

        internal void Dispose()
        {
            application.ModalPushed -= OnModalPushed;
            application.ModalPopped -= OnModalPopped;
            if (Page != null)
            {
                RemovePage(Page);
            }
            foreach (Page modal in application.NavigationProxy.ModalStack)
            {
                RemovePage(modal);
            }
        }

        Page TopPage => application.NavigationProxy.ModalStack.LastOrDefault() ?? Page;

        static Page Innermost(Page page)
        {
            switch (page)
            {
                case FlyoutPage flyout:
                    return flyout.Detail == null ? flyout : Innermost(flyout.Detail);
                case NavigationPage navigation:
                    return navigation.CurrentPage == null ? navigation : Innermost(navigation.CurrentPage);
                case IPageContainer<Page> container:
                    return container.CurrentPage == null ? page : Innermost(container.CurrentPage);
                default:
                    return page;
            }
        }

        // Root and modal pages

        internal void SetPage(Page newRoot)
        {
            if (Page == newRoot)
            {
                return;
            }
            Page old = Page;
            Page = newRoot;
            if (old != null)
            {
                RemovePage(old);
            }
            if (newRoot != null)
            {
                ShowPage(newRoot, 0);
            }
            UpdateShown();
        }

        void ShowPage(Page page, int index)
        {
            IVisualElementRenderer renderer = GetRenderer(page) ?? CreateRenderer(page, context);
            if (renderer.View.Parent == null)
            {
                RootView.AddView(renderer.View, index < 0 ? -1 : Math.Min(index, RootView.ChildCount));
            }
            page.Layout(new Rectangle(0, 0, Phone.ScreenWidth / Phone.Density, Phone.ScreenHeight / Phone.Density));
        }

        void RemovePage(Page page)
        {
            IVisualElementRenderer renderer = GetRenderer(page);
            if (renderer != null)
            {
                RootView.RemoveView(renderer.View);
                renderer.Dispose();
            }
        }

        void OnModalPushed(object sender, ModalPushedEventArgs e)
        {
            ShowPage(e.Modal, -1);
            UpdateShown();
        }

        void OnModalPopped(object sender, ModalPoppedEventArgs e)
        {
            RemovePage(e.Modal);
            UpdateShown();
        }

        readonly List<Page> shown = new List<Page>();

        /// <summary>
        /// The pages on screen changed (a page was pushed or popped, a detail, modal or main page
        /// replaced, a menu opened): pages that left the screen get Disappearing, pages that came
        /// on it Appearing, as the platform sends them.
        /// </summary>
        internal static void ShownPagesChanged() => current?.UpdateShown();

        void UpdateShown()
        {
            // A modal page covers what is below it.
            for (int i = 0; i < RootView.ChildCount; i++)
            {
                AView view = RootView.GetChildAt(i);
                view.Visibility = i == RootView.ChildCount - 1 ? global::Android.Views.ViewStates.Visible : global::Android.Views.ViewStates.Gone;
            }
            var now = new List<Page>();
            for (Page page = TopPage; page != null;)
            {
                now.Add(page);
                switch (page)
                {
                    case FlyoutPage flyout:
                        if (flyout.IsPresented && flyout.Flyout != null)
                        {
                            now.Add(flyout.Flyout);
                        }
                        page = flyout.Detail;
                        break;
                    case IPageContainer<Page> container:
                        page = container.CurrentPage;
                        break;
                    default:
                        page = null;
                        break;
                }
            }
            Page[] gone;
            Page[] came;
            lock (shown)
            {
                gone = shown.Where(p => !now.Contains(p)).Reverse().ToArray();
                came = now.Where(p => !shown.Contains(p)).ToArray();
                shown.Clear();
                shown.AddRange(now);
            }
            foreach (Page page in gone)
            {
                page.SendDisappearing();
            }
            foreach (Page page in came)
            {
                page.SendAppearing();
            }
        }

        /// <summary>
        /// The back key, as Forms on Android takes it: an open alert is cancelled, an open side
        /// menu closes, else the top page gets it (a navigation page pops, a modal page closes).
        /// False when nothing handled it, so the activity finishes.
        /// </summary>
        internal bool SendBackButtonPressed()
        {
            object dialog = OpenDialogs.LastOrDefault();
            if (dialog != null)
            {
                switch (dialog)
                {
                    case AlertArguments alert:
                        alert.SetResult(false);
                        break;
                    case ActionSheetArguments sheet:
                        sheet.SetResult(sheet.Cancel);
                        break;
                    case PromptArguments prompt:
                        prompt.SetResult(null);
                        break;
                }
                return true;
            }
            for (Page page = TopPage; page != null;)
            {
                if (page is FlyoutPage flyout)
                {
                    if (flyout.IsPresented && flyout.CanChangeIsPresented)
                    {
                        flyout.IsPresented = false;
                        return true;
                    }
                    page = flyout.Detail;
                }
                else
                {
                    page = page is IPageContainer<Page> container ? container.CurrentPage : null;
                }
            }
            // Forms continues a modal page's own pop on the UI thread's context, which this phone's
            // thread lacks: a plain context (continuations on the pool) stands in for the call.
            SynchronizationContext context = SynchronizationContext.Current;
            if (context == null)
            {
                SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            }
            try
            {
                return TopPage?.SendBackButtonPressed() ?? false;
            }
            finally
            {
                if (context == null)
                {
                    SynchronizationContext.SetSynchronizationContext(null);
                }
            }
        }
    }

    /// <summary>A renderer whose native control is not its own view (stand-in).</summary>
    interface INativeViewProvider
    {
        AView NativeView { get; }
    }

    /// <summary>
    /// What every renderer does with its element, as the real packager and tracker do: renderers
    /// for the element's children (and for children added later), the native bounds from the
    /// element's layout, visibility, enabled state, tap gestures and attached effects.
    /// </summary>
    sealed class RendererTracker
    {
        readonly AViewGroup view;
        readonly IEffectControlProvider effects;
        VisualElement element;

        public RendererTracker(AViewGroup view, IEffectControlProvider effects)
        {
            this.view = view;
            this.effects = effects;
        }

        public void Attach(VisualElement oldElement, VisualElement newElement)
        {
            if (oldElement != null)
            {
                Detach(oldElement);
            }
            element = newElement;
            if (newElement == null)
            {
                return;
            }
            foreach (Element child in ((IElementController)newElement).LogicalChildren.ToArray())
            {
                AddChild(child);
            }
            newElement.ChildAdded += OnChildAdded;
            newElement.ChildRemoved += OnChildRemoved;
            newElement.PropertyChanged += OnPropertyChanged;
            if (newElement is View v && v.GestureRecognizers is INotifyCollectionChanged gestures)
            {
                gestures.CollectionChanged += OnGesturesChanged;
            }
            UpdateBounds();
            UpdateVisibility();
            UpdateTaps();
        }

        /// <summary>After OnElementChanged: the element's effects are attached through the renderer.</summary>
        public void AttachEffects()
        {
            if (element != null)
            {
                element.EffectControlProvider = effects;
            }
        }

        void Detach(VisualElement old)
        {
            old.ChildAdded -= OnChildAdded;
            old.ChildRemoved -= OnChildRemoved;
            old.PropertyChanged -= OnPropertyChanged;
            if (old is View v && v.GestureRecognizers is INotifyCollectionChanged gestures)
            {
                gestures.CollectionChanged -= OnGesturesChanged;
            }
            view.Click -= OnClick;
            foreach (Element child in ((IElementController)old).LogicalChildren.ToArray())
            {
                RemoveChild(child);
            }
        }

        public void Dispose()
        {
            if (element != null)
            {
                Detach(element);
                if (element.EffectControlProvider == effects)
                {
                    element.EffectControlProvider = null;
                }
            }
        }

        void OnChildAdded(object sender, ElementEventArgs e) => AddChild(e.Element);

        void OnChildRemoved(object sender, ElementEventArgs e) => RemoveChild(e.Element);

        void AddChild(Element child)
        {
            if (!(child is VisualElement visual))
            {
                return;
            }
            IVisualElementRenderer renderer = Platform.GetRenderer(visual) ?? Platform.CreateRenderer(visual, view.Context);
            if (renderer.View.Parent is AViewGroup oldParent && oldParent != view)
            {
                oldParent.RemoveView(renderer.View);
            }
            if (renderer.View.Parent == null)
            {
                view.AddView(renderer.View);
            }
            if (child is Page && element is Page parentPage && parentPage.Width > 0 && (visual.Width <= 0 || visual.Height <= 0))
            {
                parentPage.ForceLayout();
            }
        }

        void RemoveChild(Element child)
        {
            if (!(child is VisualElement visual))
            {
                return;
            }
            IVisualElementRenderer renderer = Platform.GetRenderer(visual);
            if (renderer == null)
            {
                return;
            }
            if (renderer.View.Parent == view)
            {
                view.RemoveView(renderer.View);
            }
            renderer.Dispose();
        }

        void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "X":
                case "Y":
                case "Width":
                case "Height":
                    UpdateBounds();
                    break;
                case "IsVisible":
                case "IsEnabled":
                    UpdateVisibility();
                    break;
                case "CurrentPage":
                case "Detail":
                case "IsPresented":
                    if (element is Page)
                    {
                        Platform.ShownPagesChanged();
                    }
                    break;
            }
        }

        static int Px(double dp) => (int)Math.Round(dp * Phone.Density);

        void UpdateBounds()
        {
            Rectangle bounds = element.Bounds;
            if (bounds.Width < 0 || bounds.Height < 0)
            {
                return;
            }
            view.Layout(Px(bounds.X), Px(bounds.Y), Px(bounds.X + bounds.Width), Px(bounds.Y + bounds.Height));
        }

        void UpdateVisibility()
        {
            view.Visibility = element.IsVisible ? global::Android.Views.ViewStates.Visible : global::Android.Views.ViewStates.Gone;
            view.Enabled = element.IsEnabled;
        }

        void OnGesturesChanged(object sender, NotifyCollectionChangedEventArgs e) => UpdateTaps();

        /// <summary>A view with tap recognizers is clickable: a click sends their tap.</summary>
        void UpdateTaps()
        {
            bool taps = element is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().Any();
            view.Click -= OnClick;
            if (taps)
            {
                view.Click += OnClick;
            }
            else if (!(view is global::Android.Widget.AdapterView) && !view.HasOnClickListeners)
            {
                view.Clickable = false;
            }
        }

        void OnClick(object sender, EventArgs e)
        {
            if (element is View v && v.IsEnabled)
            {
                foreach (TapGestureRecognizer tap in v.GestureRecognizers.OfType<TapGestureRecognizer>().Where(t => t.NumberOfTapsRequired == 1).ToArray())
                {
                    tap.SendTapped(v);
                }
            }
        }
    }
}
