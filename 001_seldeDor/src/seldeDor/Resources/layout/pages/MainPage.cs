/*
 * A tabbed home page that takes its title and bar colours from CaltaVo.Settings each time it
 * appears. While it is visible, it turns on the swipe gesture of the app's master-detail menu and
 * turns it off again when it disappears. The master-detail page is found either as the main page
 * itself or as the current page inside a main NavigationPage. On its first appearance it
 * subscribes to the root page's side-menu clicks and switches to the clicked page when that page
 * is one of its tabs.
 */
using caltaVo;
using caltaVo.Resources.layout.util;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace seldeDor.Resources.layout.pages {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : TabbedPage {
        public MainPage () {
            InitializeComponent();
        }

        /// <summary>
        /// OnAppearing runs every time the page is shown, so this flag keeps the side-menu handler
        /// from being added more than once.
        /// </summary>
        bool firstTime = true;
        protected override void OnAppearing () {
            base.OnAppearing();

            XAML_HomePage.Title = CaltaVo.Settings.AppID;
            XAML_HomePage.BarBackgroundColor = CaltaVo.Settings.Colors.MainColor;
            XAML_HomePage.BarTextColor = CaltaVo.Settings.Colors.FifthColor;

            // Main pages of any other type, or a navigation stack whose current page is not
            // master-detail, leave gestures untouched.
            if (Application.Current.MainPage is MasterDetailPage) {
                ((MasterDetailPage)Application.Current.MainPage).IsGestureEnabled = true;
            } else if (Application.Current.MainPage is NavigationPage) {
                if (((NavigationPage)Application.Current.MainPage).CurrentPage is MasterDetailPage) {
                    ((MasterDetailPage)((NavigationPage)Application.Current.MainPage).CurrentPage).IsGestureEnabled = true;
                }
            }
            if (firstTime) {
                CaltaVo.RootPage.Clicked_SideMenuItem += (sender, args) => {
                    if (args != null) {
                        if (args.Page != null) {
                            // A clicked page that is not one of this page's tabs is ignored, so
                            // the selected tab stays the same.
                            if (Children.ToList().Contains(args.Page)) {
                                CurrentPage = args.Page;
                            }
                        }
                    }
                };
                firstTime = false;
            }
        }

        /// <summary>
        /// Mirrors OnAppearing, so the menu cannot be swiped open while other pages are in front.
        /// </summary>
        protected override void OnDisappearing () {
            base.OnDisappearing();

            if (Application.Current.MainPage is MasterDetailPage) {
                ((MasterDetailPage)Application.Current.MainPage).IsGestureEnabled = false;
            } else if (Application.Current.MainPage is NavigationPage) {
                if (((NavigationPage)Application.Current.MainPage).CurrentPage is MasterDetailPage) {
                    ((MasterDetailPage)((NavigationPage)Application.Current.MainPage).CurrentPage).IsGestureEnabled = false;
                }
            }
        }

        /// <summary>
        /// Applies the same null and membership checks as the handler subscribed in OnAppearing.
        /// </summary>
        void SideMenuItem_Clicked (object sender , ZalnolixSideMenuItem args) {
            if (args != null) {
                if (args.Page != null) {
                    if (Children.ToList().Contains(args.Page)) {
                        CurrentPage = args.Page;
                    }
                }
            }
        }
    }
}
