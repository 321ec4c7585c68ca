/*
 * Code-behind of the sign-in form. The login button checks that a user name and password were
 * entered, and then SignIn runs CaltaVo.Login on a worker thread. The result is handed back to the
 * main thread. There a success clears the password, a PasswordChangeRequired error opens the
 * change-password popup, and any other error shows a message. When the popup reports a new
 * password, SignIn runs again, first calling LoginChangePassword and then Login with the new
 * password. Errors come back through a ref parameter rather than as exceptions.
 */
using System;
using System.Threading.Tasks;
using caltaVo;
using caltaVo.Resources;
using seldeDor.ErrorManagment;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace seldeDor.Resources.layout.views
{
    /// <summary>
    /// Sign-in form: user name, password, "stay logged in" and the login button. Loading is
    /// raised with true when a sign-in starts and with false when it has ended. When the server
    /// asks for a new password, the change-password dialog is shown and the sign-in is repeated
    /// with the new password.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginView : ContentView
    {
        /// <summary>
        /// Both raises happen on the main thread, so handlers may update views.
        /// </summary>
        public event EventHandler<bool> Loading;

        public static readonly BindableProperty Text_TitleLoginWithProperty = BindableProperty.Create(nameof(Text_TitleLoginWith), typeof(string), typeof(LoginView), null);
        /// <summary>
        /// A null or empty name hides the title image. Any other string is turned into an
        /// ImageSource by FFImageLoading's converter.
        /// </summary>
        public static readonly BindableProperty TitleImageProperty = BindableProperty.Create(nameof(TitleImage), typeof(string), typeof(LoginView), null, propertyChanged: (bindable, oldVal, newVal) =>
        {
            var view = (LoginView)bindable;
            string image = (string)newVal;
            view.XAML_TitleImage.IsVisible = !string.IsNullOrEmpty(image);
            view.XAML_TitleImage.Source = string.IsNullOrEmpty(image) ? null : (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString(image);
        });
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(LoginView), Color.Black);
        public static readonly BindableProperty BackgroundColorButtonProperty = BindableProperty.Create(nameof(BackgroundColorButton), typeof(Color), typeof(LoginView), Color.Gray);
        /// <summary>
        /// The binding is TwoWay, so the checkbox state reaches a bound model. This class never
        /// reads the value itself.
        /// </summary>
        public static readonly BindableProperty IsRememberMeCheckedProperty = BindableProperty.Create(nameof(IsRememberMeChecked), typeof(bool), typeof(LoginView), true, BindingMode.TwoWay);

        public string Text_TitleLoginWith
        {
            get => (string)GetValue(Text_TitleLoginWithProperty);
            set => SetValue(Text_TitleLoginWithProperty, value);
        }

        public string TitleImage
        {
            get => (string)GetValue(TitleImageProperty);
            set => SetValue(TitleImageProperty, value);
        }

        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }

        public Color BackgroundColorButton
        {
            get => (Color)GetValue(BackgroundColorButtonProperty);
            set => SetValue(BackgroundColorButtonProperty, value);
        }

        public bool IsRememberMeChecked
        {
            get => (bool)GetValue(IsRememberMeCheckedProperty);
            set => SetValue(IsRememberMeCheckedProperty, value);
        }

        public LoginView()
        {
            InitializeComponent();
            // The form binds to this view's properties; the view itself keeps the context it gets
            // from its page.
            XAML_Layout.BindingContext = this;
            Text_TitleLoginWith = AppResources.Login_TextTitleLoginWith;
            XAML_EntryUser.Placeholder = AppResources.Login_TextUsername;
            XAML_EntryPassword.Placeholder = AppResources.Login_TextPassword;
            XAML_LabelStayLoggedIn.Text = AppResources.Login_TextStayLoggedIn;
            XAML_ButtonLogin.Text = AppResources.Login;
        }

        private void XAML_ButtonLogin_Clicked(object sender, EventArgs e)
        {
            string user = XAML_EntryUser.Text;
            string password = XAML_EntryPassword.Text;
            // The user name must contain a non-blank character, but the password is only checked
            // for null or empty, so a password made of spaces is sent.
            if (string.IsNullOrWhiteSpace(user))
            {
                ShowError(AppResources.Login_ErrorUser);
                return;
            }
            if (string.IsNullOrEmpty(password))
            {
                ShowError(AppResources.Login_ErrorPassword);
                return;
            }
            // Passing null means no password change.
            SignIn(user, password, null);
        }

        private void XAML_PopUpChangePassword_PasswordChangeRequested(object sender, string newPassword)
        {
            XAML_PopUpChangePassword.IsVisible = false;
            // Takes the user name and old password still in the entries, because the change call
            // needs the old password.
            SignIn(XAML_EntryUser.Text, XAML_EntryPassword.Text, newPassword);
        }

        /// <summary>
        /// Runs the sign-in off the UI thread. With a new password, the password is changed first
        /// and the sign-in then uses the new one.
        /// </summary>
        private void SignIn(string user, string password, string newPassword)
        {
            // Hides any error from an earlier attempt before the new one starts.
            XAML_ErrorLabel.IsVisible = false;
            Loading?.Invoke(this, true);
            Task.Run(() =>
            {
                ZalnolixTemplate_Error error = null;
                bool changeFailed = false;
                if (newPassword != null)
                {
                    // LoginChangePassword reports a failure by setting error.
                    CaltaVo.LoginChangePassword(user, password, newPassword, ref error);
                    changeFailed = error != null;
                    // When the change fails, error is set, so Login below is skipped and never
                    // runs with a new password that was not accepted.
                    password = newPassword;
                }
                if (error == null)
                {
                    CaltaVo.Login(user, password, ref error);
                }

                // Views may only be changed on the main thread, so every result is applied there.
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (error == null)
                    {
                        // Only the password entry is cleared on success; the user name stays.
                        XAML_EntryPassword.Text = string.Empty;
                    }
                    else if (changeFailed)
                    {
                        // A failed change reopens the popup with the error message, so the user
                        // can try another password.
                        XAML_PopUpChangePassword.ErrorText = ErrorText(error);
                        XAML_PopUpChangePassword.IsVisible = true;
                    }
                    else if (error.ErrorCode == ErrorCode.PasswordChangeRequired)
                    {
                        // Null removes any message left by an earlier failed change.
                        XAML_PopUpChangePassword.ErrorText = null;
                        XAML_PopUpChangePassword.IsVisible = true;
                    }
                    else
                    {
                        ShowError(ErrorText(error));
                    }
                    // Loading false is raised after every outcome, success or error.
                    Loading?.Invoke(this, false);
                });
            });
        }

        private static string ErrorText(ZalnolixTemplate_Error error)
        {
            // Only Unauthorized gets the invalid-credentials text; every other error code gets the
            // general error text.
            return error.ErrorCode == ErrorCode.Unauthorized ? AppResources.Login_ErrorInvalid : AppResources.Login_Error;
        }

        private void ShowError(string text)
        {
            XAML_ErrorLabel.Text = text;
            XAML_ErrorLabel.IsVisible = true;
        }
    }
}
