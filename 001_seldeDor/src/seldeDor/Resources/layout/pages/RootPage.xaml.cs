/*
 * Hosts the app's master-detail layout. The side menu is the master pane, and a navigation stack
 * is the detail pane, which starts on a loading page. Picking a side-menu item closes the menu and
 * pushes that item's page, or shows the login page when the item needs a signed-in user and there
 * is none, then raises Clicked_SideMenuItem. A language button can be added to or removed from the
 * toolbar, and it opens a language picker built from Languages. The navPage field stays in step
 * with Detail whether NavigationPage is set here or Detail is replaced elsewhere.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading.Tasks;
using caltaVo;
using caltaVo.Resources.layout.pages;
using caltaVo.Resources.layout.util;
using caltaVo.utils;
using seldeDor.ErrorManagment;
using seldeDor.Resources.layout.menu;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace seldeDor.Resources.layout.pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RootPage : MasterDetailPage
    {
        NavigationPage navPage = null;
        readonly ToolbarItem languageItem;
        static string toolbarSymbol = "toolbar_bars.png";

        /// <summary>
        /// A change only re-raises a StatusBarColor property change through UpdateStatusBarColor,
        /// so bound views can react.
        /// </summary>
        internal static readonly BindableProperty StatusBarColorProperty = BindableProperty.Create(nameof(StatusBarColor), typeof(Color), typeof(RootPage), Color.Transparent, propertyChanged: (bindable, oldVal, newVal) =>
        {
            ((RootPage)bindable).UpdateStatusBarColor();
        }, defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Each new value is loaded as an embedded resource and becomes the toolbar language icon.
        /// </summary>
        internal static readonly BindableProperty LanguageFlagProperty = BindableProperty.Create(nameof(LanguageFlag), typeof(string), typeof(RootPage), caltaVo.Resources.AppResources.Image_Flag, propertyChanged: (bindable, oldVal, newVal) => {
            ((RootPage)bindable).languageItem.IconImageSource = ImageSource.FromResource((string)newVal);
        }, defaultBindingMode: BindingMode.TwoWay);


        internal string LanguageFlag
        {
            get => (string)GetValue(LanguageFlagProperty);
            set => SetValue(LanguageFlagProperty, value);
        }
        public SideMenuRootPage SideMenu
        {
            get => sideMenu;
            internal set
            {
                sideMenu = value;
                OnPropertyChanged();
            }
        }
        SideMenuRootPage sideMenu;


        internal Color StatusBarColor
        {
            get => (Color)GetValue(StatusBarColorProperty);
            set => SetValue(StatusBarColorProperty, value);
        }
        /// <summary>
        /// The setter writes both the field and Detail, so the detail pane shows whatever
        /// navigation page is assigned here.
        /// </summary>
        internal NavigationPage NavigationPage
        {
            get => navPage;
            set
            {
                navPage = value;
                Detail = navPage;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Starts empty and is handed unchanged to the language picker.
        /// </summary>
        internal List<ZalnolixLanguage> Languages { get; set; } = new List<ZalnolixLanguage>();
        /// <summary>
        /// Raised with a null sender after every non-null selection, even if navigation failed or
        /// went to the login page instead.
        /// </summary>
        public event System.EventHandler<ZalnolixSideMenuItem> Clicked_SideMenuItem;
        public RootPage()
        {
            InitializeComponent();
            // Binding to itself lets the XAML bind to this page's own properties, such as
            // LanguageFlag and StatusBarColor.
            BindingContext = this;
            SideMenu = new SideMenuRootPage()
            {
                IconImageSource = toolbarSymbol,
            };
            Master = SideMenu;
            SideMenu.ItemSelected += ListView_ItemSelectedAsync;
            // The loading page is wrapped in a NavigationPage so later pushes have a stack to go
            // onto.
            NavigationPage = new NavigationPage(new LoadingPage());
            // Built once here but not shown until ActivateLanguageSelection adds it to
            // ToolbarItems.
            languageItem = new ToolbarItem()
            {
                IconImageSource = ImageSource.FromResource(LanguageFlag),
                Command = new Command(
                    () => {
                        LanguageSelectorClicked();
                    }),
            };
            // Keeps navPage in step when Detail is replaced directly. If Detail is not a
            // NavigationPage, navPage keeps its old value.
            PropertyChanged += (sender, args) => {
                if (args.PropertyName == nameof(Detail))
                {
                    if (typeof(NavigationPage).IsAssignableFrom(Detail.GetType()))
                    {
                        navPage = (NavigationPage)Detail;
                        OnPropertyChanged(nameof(NavigationPage));
                    }
                }
            };
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        void ListView_ItemSelectedAsync(object sender, ZalnolixSideMenuItem e)
        {
            ClickSideMenu(e);
        }
        void LanguageSelectorClicked()
        {
            // Pushes onto the NavigationPage property's stack without awaiting the push.
            NavigationPage.PushAsync(new LanguageSelectorPage(Languages));
        }
        internal void UpdateStatusBarColor()
        {
            OnPropertyChanged(nameof(StatusBarColor));
        }
        /// <summary>
        /// Because this is async void, exceptions are caught and logged here so none escapes to the
        /// caller.
        /// </summary>
        internal async void ClickSideMenu(ZalnolixSideMenuItem item)
        {
            if (item == null) return;
            // Closes the flyout before navigating, even if navigation fails later.
            IsPresented = false;
            try
            {
                if (item != null && item.Page != null)
                {
                    try
                    {
                        // Goes to login only when all three hold: the auth service is in use, the
                        // item requires login, and no user is signed in.
                        if (CaltaVo.Settings.IsUsingAuthService && item.IsForcingLogin && CaltaVo.CurrentUser == null)
                        {
                            CaltaVo.ShowLoginPage();
                        }
                        else
                        {
                            // Pushes through Detail's own Navigation. ConfigureAwait(true) resumes
                            // on the captured UI context.
                            await Detail.Navigation.PushAsync(item.Page).ConfigureAwait(true);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A navigation failure is logged with the item title and does not stop the
                        // event from being raised below.
                        ZalnolixTemplate_Logger.Log(LogLevel.ErrorLog, ex.Message + " " + item.Title + " " + ex.StackTrace);
                    }
                }
                if (Clicked_SideMenuItem != null)
                    Clicked_SideMenuItem.Invoke(null, item);
            }
            catch (Exception ex)
            {
                ZalnolixTemplate_Logger.Log(LogLevel.ErrorLog, ex);
            }
        }
        internal void ActivateLanguageSelection()
        {
            // The Contains check means repeated calls add the item only once.
            if (!ToolbarItems.Contains(languageItem))
            {
                ToolbarItems.Add(languageItem);
            }
        }
        internal void DeActivateLanguageSelection()
        {
            // Removes the item only if it is present, so calling this again does nothing.
            if (ToolbarItems.Contains(languageItem))
            {
                ToolbarItems.Remove(languageItem);
            }
        }

        /// <summary>
        /// Sets the stored side menu back as the master pane.
        /// </summary>
        public void AcitvateSideMenu()
        {
            Master = sideMenu;
        }
    }
}
