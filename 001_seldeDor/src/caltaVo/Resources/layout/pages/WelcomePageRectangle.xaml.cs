/*
 * Shows a welcome screen with six menu buttons and switches between it, six embedded web views,
 * pushed pages and social-network links. Bindable MenuItem1–MenuItem6 properties fill the matching
 * welcome buttons through SetViewItem. Button taps, side-menu clicks, the back button and page
 * appearance all end in OpenView with a slot number. OpenView first hides everything through
 * CloseView, then shows either the welcome view (0), the web view or pushed page of slot 1–6, or
 * opens a social link (101–103). The hasAppearedOnce flag decides whether the header slider may
 * start, and each menu item's own HasAppearedOnce decides whether its page is loaded into its web
 * view.
 */
using caltaVo.Resources.layout.util;
using caltaVo.Resources.layout.views;
using caltaVo.Resources.layout.views.StartPage;
using seldeDor.Connection.Network;
using seldeDor.Resources.layout.pages;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace caltaVo.Resources.layout.pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WelcomePageRectangle : ContentPage
    {
        /// <summary>
        /// Set on the first OnAppearing or the first side-menu click. Until then OpenView(0) does
        /// not start the slider, and the HeaderImageList callback does not restart it.
        /// </summary>
        private bool hasAppearedOnce;

        /// <summary>
        /// The binding context is set before InitializeComponent so that bindings in the XAML
        /// resolve against this page's own properties.
        /// </summary>
        public WelcomePageRectangle()
        {
            // make the windows columns and rows binding context global accessable 
            // without relative binding
            BindingContext = this;
            

            InitializeComponent();
            this.XAML_WelcomeViewSix.HeaderImageList = new ObservableCollection<ZalnolixImage>();
            // The welcome view raises the slot number of the tapped button, and that number goes
            // straight to OpenView as its index.
            this.XAML_WelcomeViewSix.Button_Clicked += (sender, args) =>
            {
                this.OpenView(args);
            };

            // Maps a clicked side-menu entry to its slot by comparing it with each
            // MenuItemN.SideItem in order 1 to 6, so if two slots share one side item the lower
            // slot wins; an entry that matches none opens the welcome view.
            CaltaVo.RootPage.Clicked_SideMenuItem += (sender, args) =>
            {
                // Marking the page as appeared here lets OpenView start the slider, even if the
                // menu is used before OnAppearing has run.
                this.hasAppearedOnce = true;
                if (MenuItem1 != null && args == MenuItem1.SideItem)
                {
                    this.OpenView(1);
                }
                else if (MenuItem2 != null && args == MenuItem2.SideItem)
                {
                    this.OpenView(2);
                }
                else if (MenuItem3 != null && args == MenuItem3.SideItem)
                {
                    this.OpenView(3);
                }
                else if (MenuItem4 != null && args == MenuItem4.SideItem)
                {
                    this.OpenView(4);
                }
                else if (MenuItem5 != null && args == MenuItem5.SideItem)
                {
                    this.OpenView(5);
                }
                else if (MenuItem6 != null && args == MenuItem6.SideItem)
                {
                    this.OpenView(6);
                }
                else
                {
                    this.OpenView(0);
                }
            };

            // When the settings are not live, the welcome view gets a dark red background.
            if (!CaltaVo.Settings.IsLive)
            {
                this.XAML_WelcomeViewSix.BackgroundColor = Color.DarkRed;
            }
        }

        /// <summary>
        /// Passed unchanged to StartAutoSlider each time the slider is started.
        /// </summary>
        private readonly int speedSlider = 8;

        /// <summary>
        /// The first appearance opens the welcome view. The flag is set before the call so that
        /// OpenView already starts the slider.
        /// </summary>
        protected override void OnAppearing()
        {
            if (!hasAppearedOnce)
            {
                this.hasAppearedOnce = true;
                this.OpenView(0);
            }

            base.OnAppearing();

            // OnDisappearing stops the slider, so it is started again on every return while the
            // welcome view is showing.
            if (this.XAML_WelcomeViewSix.IsVisible)
            {
                this.XAML_WelcomeViewSix.StartAutoSlider(this.speedSlider);
                if (!String.IsNullOrEmpty(MainTitle))
                {
                    this.Title = MainTitle;
                }
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            this.XAML_WelcomeViewSix.StopAutoSlider();
        }

        /// <summary>
        /// Looks up if the Back button pressed Event is set up and a method is needed to call
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            // The event is raised before any decision, whatever the settings say. When
            // IsListeningToBackButton is false the press is always consumed and the page stays.
            CaltaVo.ThrowBackButtonPressedEvent(this);
            if (CaltaVo.Settings.IsListeningToBackButton)
            {
                // From the welcome view the default back handling runs. From any other slot the
                // press returns to the welcome view instead.
                if (this.XAML_WelcomeViewSix.IsVisible)
                {
                    return base.OnBackButtonPressed();
                }
                else
                {
                    this.OpenView(0);
                    return true;
                }
            }
            return true;
        }

        /// <summary>
        /// Hold the item and web view that OpenView last showed, written after a successful slot
        /// 1–6 open.
        /// </summary>
        ZenmeDorMenuItem lastItem = null;
        HybridWebViewPullToReload lastView = null;

        /// <summary>
        /// Index 0 is the welcome view, 1–6 are menu slots, and 101–103 are social links. Any other
        /// number leaves every view hidden and only shows the navigation bar, because CloseView has
        /// already run and no branch matches.
        /// </summary>
        public void OpenView(int i)
        {
           
            // Any header video is stopped on each switch, including a switch back to the welcome
            // view.
            this.XAML_WelcomeViewSix.StopVideoPlay();

            this.CloseView();
            ZenmeDorMenuItem item = null;
            HybridWebViewPullToReload view = null;

            if (i == 0)
            {
                this.XAML_WelcomeViewSix.IsVisible = true;

                // Before the first appearance the slider is not started here, because OnAppearing
                // starts it itself.
                if (this.hasAppearedOnce)
                {
                    this.XAML_WelcomeViewSix.StartAutoSlider(this.speedSlider);
                }

                // MainTitle is a plain property, so a later change only shows up when the welcome
                // view opens again or the page reappears.
                if (String.IsNullOrEmpty(this.MainTitle))
                {
                    this.Title = CaltaVo.Settings.AppID;
                }
                else
                {
                    this.Title = this.MainTitle;
                }
            }
            else if (i == 1) // MenuItem1 
            {
                item = MenuItem1;
                view = this.HybridWebView1;
            }
            else if (i == 2)
            {
                item = MenuItem2;
                view = this.HybridWebView2;
            }
            else if (i == 3)
            {
                item = MenuItem3;
                view = this.HybridWebView3;
            }
            else if (i == 4)
            {
                item = MenuItem4;
                view = this.HybridWebView4;
            }
            else if (i == 5)
            {
                item = MenuItem5;
                view = this.HybridWebView5;
            }
            else if (i == 6)
            {
                item = MenuItem6;
                view = this.HybridWebView6;
            }
            else if (i == 101) // Facebook 
            {
                // Opens the app-scheme URI first. If that throws, the web address is opened
                // instead. The welcome view is then shown again, since the page itself does not
                // change.
                try
                {


                    // Defines the Action of the Button in the Welcome View
                    Device.OpenUri(new Uri("fb://examplepage/"));
                }
                catch (Exception)
                {

                    Device.OpenUri(new Uri("https://www.facebook.com/examplepage/"));
                }
                this.XAML_WelcomeViewSix.IsVisible = true;
                this.Title = CaltaVo.Settings.AppID;
            }
            else if (i == 102) // Twitter 
            {
                try
                {


                    // Defines the Action of the Button in the Welcome View
                    Device.OpenUri(new Uri("twitter://examplepage/"));
                }
                catch (Exception)
                {

                    Device.OpenUri(new Uri("https://twitter.com/examplepage"));
                }
                this.XAML_WelcomeViewSix.IsVisible = true;
                this.Title = CaltaVo.Settings.AppID;
            }
            else if (i == 103) // Instagram 
            {
                try
                {


                    // Defines the Action of the Button in the Welcome View
                    Device.OpenUri(new Uri("instagram://examplepage"));
                }
                catch (Exception)
                {

                    Device.OpenUri(new Uri(" https://www.instagram.com/examplepage/"));
                }
                this.XAML_WelcomeViewSix.IsVisible = true;
                this.Title = CaltaVo.Settings.AppID;
            }

            // Only the slot branches set item. A slot whose MenuItem is null leaves item null and
            // falls through to the navigation-bar branch at the end.
            if (item != null)
            {
                if (item.Page != null)
                {
                    // A slot that forces login while no user is signed in shows the login page and
                    // falls back to the welcome view. The return stops the rest of this call from
                    // running on the slot.
                    if (CaltaVo.Settings.IsUsingAuthService && item.TabItem.IsForcingLogin && CaltaVo.CurrentUser == null)
                    {
                        CaltaVo.ShowLoginPage();
                        this.OpenView(0);
                        return;
                    }
                    // The page's own title wins, and the tab item's title is used when the page
                    // title is null or empty.
                    if (!String.IsNullOrEmpty(item.Page.Title))
                    {
                        this.Title = item.Page.Title;
                    }
                    else
                    {
                        this.Title = item.TabItem.Title;
                    }

                    // The page is loaded into its web view only on the slot's first open. Later
                    // opens reuse the content the view already has.
                    if (!item.HasAppearedOnce)
                    {
                        this.SetPage(item.Page, view);
                        item.HasAppearedOnce = true;
                    }

                    // The comparison is on the exact runtime type, so subclasses of these two
                    // types take the pushed-page branch below.
                    if (item.Page.GetType() == typeof(HybridWebViewPullToReload)
                        || item.Page.GetType() == typeof(HypridWebViewPage))
                    {
                        view.IsVisible = true;

                        // On Android the navigation bar follows the item's IsNavigationVisible. On
                        // other platforms the embedded view is reloaded instead when the item asks
                        // for it.
                        if (Xamarin.Essentials.DeviceInfo.Platform == Xamarin.Essentials.DevicePlatform.Android)
                        {
                            NavigationPage.SetHasNavigationBar(this, item.IsNavigationVisible);
                        }
                        else
                        {
                            if (item.IsForcingReload || !item.HasAppearedOnce)
                            {
                                view.InvokeRealod();
                            }
                        }
                    }
                    else
                    {
                        // A page that is not a web page is pushed onto the navigation stack. The
                        // welcome view is made visible again so it sits behind the pushed page
                        // when that page is popped.
                        this.XAML_WelcomeViewSix.IsVisible = true;
                        if (Xamarin.Essentials.DeviceInfo.Platform == Xamarin.Essentials.DevicePlatform.Android)
                        {
                            NavigationPage.SetHasNavigationBar(item.Page, item.IsNavigationVisible);
                        }
                        Navigation.PushAsync(item.Page);
                    }

                    this.lastView = view;
                    this.lastItem = item;
                }
                else
                {
                    // A menu item without a page cannot be shown, so the welcome view is opened in
                    // its place. Index 0 sets no item, so this recursion ends after one level.
                    this.OpenView(0);
                    return;
                }
            }
            else
            {
                // The welcome view, social links and unknown indices always get a visible
                // navigation bar. This resets a bar that an Android web-view slot may have hidden.
                NavigationPage.SetHasNavigationBar(this, true);
            }
        }
        
        /// <summary>
        /// Hides the welcome view and all six web views, and stops the slider. OpenView relies on
        /// this so that only the view it chooses afterwards stays visible.
        /// </summary>
        private void CloseView()
        {
            this.XAML_WelcomeViewSix.IsVisible = false;
            this.HybridWebView1.IsVisible = false;
            this.HybridWebView2.IsVisible = false;
            this.HybridWebView3.IsVisible = false;
            this.HybridWebView4.IsVisible = false;
            this.HybridWebView5.IsVisible = false;
            this.HybridWebView6.IsVisible = false;

      

            this.XAML_WelcomeViewSix.StopAutoSlider();
        }

        /// <summary>
        /// Fills welcome button number pos through reflection on WelcomeRectangleView, using
        /// property names built from pos. For pos 3 they are IsButton3Visible, Button3Text,
        /// Button3Image and Button3BackgroundColor. If any such property is missing, GetProperty
        /// returns null and the SetValue call throws.
        /// </summary>
        private void SetViewItem(ZenmeDorMenuItem item, int pos)
        {
            string position = pos.ToString();
            var backgorundColor = CaltaVo.Settings.Colors.MainColor;
            PropertyInfo proptertyInfo_Visible = typeof(WelcomeRectangleView).GetProperty("IsButton" + position + "Visible");
            // A null item hides its button and leaves its text, image and color as they were.
            if (item == null)
            {
                proptertyInfo_Visible.SetValue(this.XAML_WelcomeViewSix, false);
            }
            else
            {

                StringBuilder warning = null;
                // The item's side entry is added to the root side menu only if no existing entry
                // is it or contains it, so setting the same item twice does not add it twice.
                if (item.SideItem != null && !CaltaVo.RootPage.SideMenu.MenuItems.Where(x => x.Item == item.SideItem || x.Contains(item.SideItem)).Any())
                {
                    CaltaVo.AddRootPageItem(item.SideItem, ref warning);
                }

                PropertyInfo proptertyInfo_Text = typeof(WelcomeRectangleView).GetProperty("Button" + position + "Text");
                PropertyInfo proptertyInfo_Image = typeof(WelcomeRectangleView).GetProperty("Button" + position + "Image");
                PropertyInfo proptertyInfo_Color = typeof(WelcomeRectangleView).GetProperty("Button" + position + "BackgroundColor");




                // The button first gets the settings' main color, which is replaced below only
                // when the item has a tab item and a non-null color.
                proptertyInfo_Visible.SetValue(this.XAML_WelcomeViewSix, true);
                proptertyInfo_Color.SetValue(this.XAML_WelcomeViewSix, backgorundColor);

                if (item.TabItem != null)
                {
                    // An empty icon or title leaves the button's current image or text unchanged
                    // instead of clearing it.
                    if (!String.IsNullOrEmpty(item.TabItem.Icon))
                    {
                        proptertyInfo_Image.SetValue(this.XAML_WelcomeViewSix, item.TabItem.Icon);
                    }

                    if (!String.IsNullOrEmpty(item.TabItem.Title))
                    {
                        proptertyInfo_Text.SetValue(this.XAML_WelcomeViewSix, item.TabItem.Title);
                    }

                    if (item.Color != null)
                    {
                        proptertyInfo_Color.SetValue(this.XAML_WelcomeViewSix, item.Color);
                    }

                    // Later changes to the tab item's Title are copied onto this button's text.
                    // This keeps the button label in step with the title after setup.
                    item.TabItem.PropertyChanged += (sender, args) =>
                    {
                        if (args.PropertyName == "Title")
                        {
                            proptertyInfo_Text.SetValue(this.XAML_WelcomeViewSix, item.TabItem.Title);
                        }
                    };



                }
            }
        }

        /// <summary>
        /// Shared by all instances, and only read to decide whether a header video may load.
        /// </summary>
        static readonly INetworkManager networkManager = new NetworkManager();
        /// <summary>
        /// Setting a new image list passes it on to the welcome view and restarts the slider. The
        /// restart only happens if that view is showing and the page has already appeared, so
        /// nothing starts before OnAppearing.
        /// </summary>
        public static readonly BindableProperty HeaderImageListProperty =
            BindableProperty.Create("HeaderImageList", typeof(ObservableCollection<ZalnolixImage>), typeof(WelcomePageRectangle),
                new ObservableCollection<ZalnolixImage>(), BindingMode.TwoWay,
                propertyChanged: (bindable, oldVal, newVal) =>
                {
                    WelcomePageRectangle view = (WelcomePageRectangle)bindable;
                    view.XAML_WelcomeViewSix.HeaderImageList = (ObservableCollection<ZalnolixImage>)newVal;

                    if (view.XAML_WelcomeViewSix.IsVisible && view.hasAppearedOnce)
                    {
                        view.XAML_WelcomeViewSix.StartAutoSlider(view.speedSlider);
                    }
                });
        public ObservableCollection<ZalnolixImage> HeaderImageList
        {
            get
            {
                return (ObservableCollection<ZalnolixImage>)GetValue(HeaderImageListProperty);
            }
            set
            {
                SetValue(HeaderImageListProperty, value);
            }
        }

        public static readonly BindableProperty HeaderVideoProperty =
            BindableProperty.Create("HeaderVideo", typeof(string), typeof(WelcomePageRectangle), default,
                BindingMode.TwoWay,
                propertyChanged: (bindable, oldVal, newVal) =>
                {
                    // A null or empty value is ignored. With no internet the video is not passed
                    // on, and the media is marked as ended.
                    if (!String.IsNullOrEmpty((string)newVal))
                    {
                        var view = ((WelcomePageRectangle)bindable).XAML_WelcomeViewSix;
                        if (networkManager.InternetAvailable)
                        {
                            view.HeaderVideo = (string)newVal;
                            view.IsMediaEnded = false;
                        }
                        else
                        {
                            view.IsMediaEnded = true;
                        }
                    }
                });
        public string HeaderVideo
        {
            get
            {
                return (string)GetValue(HeaderVideoProperty);
            }
            set
            {
                SetValue(HeaderVideoProperty, value);
            }
        }

        /// <summary>
        /// Passes every new value, including null, straight on to the welcome view's FooterImage.
        /// </summary>
        public static readonly BindableProperty FooterImageProperty =
            BindableProperty.Create("FooterImage", typeof(string), typeof(WelcomePageRectangle), default, BindingMode.TwoWay,
                propertyChanged: (bindable, oldVal, newVal) =>
                {
                    var view = ((WelcomePageRectangle)bindable).XAML_WelcomeViewSix;
                    view.FooterImage = (string)newVal;
                });
        public string FooterImage
        {
            get
            {
                return (string)GetValue(FooterImageProperty);
            }
            set
            {
                SetValue(FooterImageProperty, value);
            }
        }

        /// <summary>
        /// Used as the welcome title. When it is null or empty, OpenView(0) shows the app ID
        /// instead.
        /// </summary>
        public string MainTitle { get; set; }

        #region MenuItems
        /// <summary>
        /// Each MenuItemN callback reads the property back and passes it to SetViewItem with its
        /// slot number, so assigning null hides that slot's button.
        /// </summary>
        public static readonly BindableProperty MenuItem1Property =
            BindableProperty.Create("MenuItem1", typeof(ZenmeDorMenuItem), typeof(WelcomePageRectangle), default, BindingMode.TwoWay,
                propertyChanged: (bindable, oldVal, newVal) =>
                {
                    var item = ((WelcomePageRectangle)bindable).MenuItem1;
                    ((WelcomePageRectangle)bindable).SetViewItem(item, 1);
                });
        public ZenmeDorMenuItem MenuItem1
        {
            get
            {
                return (ZenmeDorMenuItem)GetValue(MenuItem1Property);
            }
            set
            {
                SetValue(MenuItem1Property, value);
            }
        }

        public static readonly BindableProperty MenuItem2Property =
            BindableProperty.Create("MenuItem2", typeof(ZenmeDorMenuItem), typeof(WelcomePageRectangle), default, BindingMode.TwoWay,
                propertyChanged: (bindable, oldVal, newVal) =>
                {
                    var item = ((WelcomePageRectangle)bindable).MenuItem2;
                    ((WelcomePageRectangle)bindable).SetViewItem(item, 2);
                });
        public ZenmeDorMenuItem MenuItem2
        {
            get
            {
                return (ZenmeDorMenuItem)GetValue(MenuItem2Property);
            }
            set
            {
                SetValue(MenuItem2Property, value);
            }
        }

        public static readonly BindableProperty MenuItem3Property =
       BindableProperty.Create("MenuItem3", typeof(ZenmeDorMenuItem), typeof(WelcomePageRectangle), default, BindingMode.TwoWay,
           propertyChanged: (bindable, oldVal, newVal) =>
           {
               var item = ((WelcomePageRectangle)bindable).MenuItem3;
               ((WelcomePageRectangle)bindable).SetViewItem(item, 3);
           });
        public ZenmeDorMenuItem MenuItem3
        {
            get
            {
                return (ZenmeDorMenuItem)GetValue(MenuItem3Property);
            }
            set
            {
                SetValue(MenuItem3Property, value);
            }
        }

        public static readonly BindableProperty MenuItem4Property =
    BindableProperty.Create("MenuItem4", typeof(ZenmeDorMenuItem), typeof(WelcomePageRectangle), default, BindingMode.TwoWay,
        propertyChanged: (bindable, oldVal, newVal) =>
        {
            var item = ((WelcomePageRectangle)bindable).MenuItem4;
            ((WelcomePageRectangle)bindable).SetViewItem(item, 4);
        });
        public ZenmeDorMenuItem MenuItem4
        {
            get
            {
                return (ZenmeDorMenuItem)GetValue(MenuItem4Property);
            }
            set
            {
                SetValue(MenuItem4Property, value);
            }
        }

        public static readonly BindableProperty MenuItem5Property =
BindableProperty.Create("MenuItem5", typeof(ZenmeDorMenuItem), typeof(WelcomePageRectangle), default, BindingMode.TwoWay,
    propertyChanged: (bindable, oldVal, newVal) =>
    {
        var item = ((WelcomePageRectangle)bindable).MenuItem5;
        ((WelcomePageRectangle)bindable).SetViewItem(item, 5);
    });
        public ZenmeDorMenuItem MenuItem5
        {
            get
            {
                return (ZenmeDorMenuItem)GetValue(MenuItem5Property);
            }
            set
            {
                SetValue(MenuItem5Property, value);
            }
        }

        public static readonly BindableProperty MenuItem6Property =
BindableProperty.Create("MenuItem6", typeof(ZenmeDorMenuItem), typeof(WelcomePageRectangle), default, BindingMode.TwoWay,
    propertyChanged: (bindable, oldVal, newVal) =>
    {
        var item = ((WelcomePageRectangle)bindable).MenuItem6;
        ((WelcomePageRectangle)bindable).SetViewItem(item, 6);
    });
        public ZenmeDorMenuItem MenuItem6
        {
            get
            {
                return (ZenmeDorMenuItem)GetValue(MenuItem6Property);
            }
            set
            {
                SetValue(MenuItem6Property, value);
            }
        }

        #endregion

        /// <summary>
        /// Only a HypridWebViewPage has its Uri copied into the slot's web view; any other page
        /// type leaves the view unchanged. An ObjectDisposedException during the copy is ignored,
        /// so opening the slot still goes on.
        /// </summary>
        private void SetPage(Page page, HybridWebViewPullToReload view)
        {
            if (page != null && page.GetType() == typeof(HypridWebViewPage))
            {
                try
                {
                    view.Uri = ((HypridWebViewPage)page).Uri;
                }
                catch (ObjectDisposedException)
                {

                }
            }
        }
    }
}
