/*
 * Hosts a login view and a waiting view, styles them from app settings each time the page appears,
 * and swaps between them while a sign-in runs. The loading handler records the current user when
 * loading starts and, when it ends, saves the remember-me choice only if the current user has
 * changed.
 */
using caltaVo;
using caltaVo.utils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace seldeDor.Resources.layout.pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {

        #region properties
        /// <summary>
        /// Passes straight through to the inner login view, so the page keeps no copy of the text.
        /// </summary>
        public string LoginText{
            get { return XAML_LoginView.Text_TitleLoginWith; }
            set { XAML_LoginView.Text_TitleLoginWith = value; }
        }
        public string TitleImage { get { return XAML_LoginView.TitleImage; } set { XAML_LoginView.TitleImage = value; } }
        #endregion

        // The user before the sign-in started, compared when it ends.
        ZalnolixUser oldUser;

        public LoginPage()
        {
            // Set before InitializeComponent so bindings in the XAML find this page as their
            // context.
            BindingContext = this;
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            XAML_LoginView.BackgroundColor = Xamarin.Forms.Color.White;
            XAML_LoginView.TextColor = Xamarin.Forms.Color.Black;
            XAML_LoginView.BackgroundColorButton = CaltaVo.Settings.Colors.MainColor;
            XAML_WaitinViewIndicator.Color = CaltaVo.Settings.Colors.MainColor;
            // Restores the checkbox from the saved setting each time the page appears.
            XAML_LoginView.IsRememberMeChecked = CaltaVo.Settings.RememberMe;
            Title = caltaVo.Resources.AppResources.Login;
            base.OnAppearing();
        }

        private void LoadingView_Loading(object sender, bool e){
            // Hides the navigation bar while loading (e true) and shows it again when loading
            // ends.
            NavigationPage.SetHasNavigationBar(this, !e);
            if (e) { // loading starting -> show WaitingView and remove LoginView
                oldUser = CaltaVo.CurrentUser;
                XAML_LoginView.IsVisible = false;
                XAML_WaitingView.IsVisible = true;
            }
            else
            { // loading finished -> show LoginView and remove WaitingView 
                XAML_LoginView.IsVisible = true;
                XAML_WaitingView.IsVisible = false;
                // If the sign-in leaves the same current user, the saved remember-me setting is
                // not changed.
                if (oldUser != CaltaVo.CurrentUser)
                {
                    CaltaVo.Settings.RememberMe = XAML_LoginView.IsRememberMeChecked;
                }
            }
        }

    }
}
