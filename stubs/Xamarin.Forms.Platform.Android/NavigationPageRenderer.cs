// Stand-in for Xamarin.Forms.Platform.Android's navigation page renderer: the pages of the
// stack under a toolbar that shows the current page's title, its toolbar items (and those of
// the pages around it) and the up button or, at the root of a flyout's detail, the drawer toggle.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using AContext = Android.Content.Context;
using ATextView = Android.Widget.TextView;
using AView = Android.Views.View;
using Phone = StandIn.Phone;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace Xamarin.Forms.Platform.Android
{
    public class NavigationPageRenderer : VisualElementRenderer<NavigationPage>
    {
        readonly List<Page> watchedPages = new List<Page>();
        readonly List<INotifyCollectionChanged> watchedItems = new List<INotifyCollectionChanged>();

        public NavigationPageRenderer(AContext context) : base(context)
        {
            Toolbar = new Toolbar(context);
            AddView(Toolbar, 0);
        }

        internal Toolbar Toolbar { get; }

        protected override void OnElementChanged(ElementChangedEventArgs<NavigationPage> e)
        {
            base.OnElementChanged(e);
            UpdateToolbar();
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == NavigationPage.CurrentPageProperty.PropertyName)
            {
                UpdateToolbar();
            }
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            // The toolbar is always 56 dp tall here, while Forms takes its height from the theme's
            // action bar size.
            Toolbar.Layout(0, 0, r - l, (int)Math.Round(56 * Phone.Density));
        }

        void OnWatchedPageChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == Page.TitleProperty.PropertyName || e.PropertyName == NavigationPage.HasNavigationBarProperty.PropertyName
                || e.PropertyName == NavigationPage.HasBackButtonProperty.PropertyName || e.PropertyName == "Flyout"
                || e.PropertyName == "Master")
            {
                UpdateToolbar();
            }
        }

        void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e) => UpdateToolbar();

        internal void UpdateToolbar()
        {
            lock (Toolbar)
            {
                foreach (Page page in watchedPages)
                {
                    page.PropertyChanged -= OnWatchedPageChanged;
                }
                foreach (INotifyCollectionChanged items in watchedItems)
                {
                    items.CollectionChanged -= OnItemsChanged;
                }
                watchedPages.Clear();
                watchedItems.Clear();
                Toolbar.Clear();

                NavigationPage navigation = Element;
                Page current = navigation?.CurrentPage;
                if (current == null)
                {
                    Toolbar.Visibility = global::Android.Views.ViewStates.Gone;
                    return;
                }
                var chain = new List<Page>();
                for (Element e = current; e is Page page; e = e.Parent)
                {
                    chain.Insert(0, page);
                }
                foreach (Page page in chain)
                {
                    page.PropertyChanged += OnWatchedPageChanged;
                    watchedPages.Add(page);
                    if (page.ToolbarItems is INotifyCollectionChanged items)
                    {
                        items.CollectionChanged += OnItemsChanged;
                        watchedItems.Add(items);
                    }
                }

                // Only the current page shows; the pages below it keep their views, hidden.
                foreach (Page page in navigation.Navigation.NavigationStack)
                {
                    IVisualElementRenderer renderer = Platform.GetRenderer(page);
                    if (renderer != null)
                    {
                        renderer.View.Visibility = page == current && page.IsVisible ? global::Android.Views.ViewStates.Visible : global::Android.Views.ViewStates.Gone;
                    }
                }
                Toolbar.Visibility = NavigationPage.GetHasNavigationBar(current) ? global::Android.Views.ViewStates.Visible : global::Android.Views.ViewStates.Gone;
                Toolbar.Title = current.Title;
                FlyoutPage flyout = chain.OfType<FlyoutPage>().LastOrDefault();
                if (navigation.Navigation.NavigationStack.Count > 1 && NavigationPage.GetHasBackButton(current))
                {
                    Toolbar.SetNavigationButton("Navigate up", () => navigation.PopAsync());
                }
                else if (flyout != null && flyout.Flyout != null && chain.IndexOf(flyout) < chain.IndexOf(navigation))
                {
                    Toolbar.SetNavigationButton("Open navigation drawer", () =>
                    {
                        if (flyout.CanChangeIsPresented)
                        {
                            flyout.IsPresented = !flyout.IsPresented;
                        }
                    });
                }
                foreach (ToolbarItem item in chain.SelectMany(p => p.ToolbarItems).ToArray())
                {
                    // Each toolbar item becomes a child text view of the toolbar. Forms instead
                    // adds toolbar items to the toolbar's menu as menu items.
                    Toolbar.AddView(new ToolbarItemView(Context, item));
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (Page page in watchedPages)
                {
                    page.PropertyChanged -= OnWatchedPageChanged;
                }
                foreach (INotifyCollectionChanged items in watchedItems)
                {
                    items.CollectionChanged -= OnItemsChanged;
                }
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>A toolbar item on the toolbar: its text (or icon file as description); a click activates it.</summary>
    sealed class ToolbarItemView : ATextView
    {
        public ToolbarItemView(AContext context, ToolbarItem item) : base(context)
        {
            Item = item;
            Text = item.Text;
            ContentDescription = string.IsNullOrEmpty(item.Text) ? (item.IconImageSource as FileImageSource)?.File : item.Text;
            Enabled = item.IsEnabled;
            Click += (sender, e) => ((IMenuItemController)Item).Activate();
        }

        public ToolbarItem Item { get; }
    }
}
