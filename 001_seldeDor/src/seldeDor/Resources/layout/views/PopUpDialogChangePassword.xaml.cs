/*
 * Pop-up view that asks for a new password twice, binding its title, both entries and error text
 * to a private view model. On OK it either shows a mismatch error or raises
 * PasswordChangeRequested with the password, and callers can set ErrorText from outside.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using seldeDor.utils;

namespace seldeDor.Resources.layout.views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopUpDialogChangePassword : ContentView
    {


        /// <summary>
        /// Raised only when both entries match, with the first entry as the argument; if both are
        /// empty this can be null.
        /// </summary>
        public event EventHandler<String> PasswordChangeRequested;


        private PopUpDialogChangePasswordViewModel viewModel = new PopUpDialogChangePasswordViewModel();


        /// <summary>
        /// Forwards to the view model so text set by a caller shows up in the bound view.
        /// </summary>
        public String ErrorText 
        { 
            get { return viewModel.ErrorText; } 
            set { viewModel.ErrorText = value; }
        }


        class PopUpDialogChangePasswordViewModel : NotifyPropertyChanged
        {
            public String TitleText { get => Get<String>();  set => Set(value); }
            public String TextPassword1 { get => Get<String>();  set => Set(value); }
            public String TextPassword2 { get => Get<String>();  set => Set(value); }
            public String ErrorText { get => Get<String>();  set => Set(value); }
        }



        public PopUpDialogChangePassword()
        {
            InitializeComponent();
            // XAML bindings resolve against this view model from here on.
            BindingContext = viewModel;
            viewModel.TitleText = "Sie müssen ihr Passwort ändern. Bitte geben sie ein neues Passwort ein";
        }


        private void XAML_ButtonOK_Clicked(object sender, System.EventArgs e)
        {
            // Compares by value; a previous ErrorText is not cleared when they match.
            if (viewModel.TextPassword1 != viewModel.TextPassword2)
            {
                viewModel.ErrorText = "Die beiden Passwörter stimmen nicht miteinander überein";
                return;
            }

            PasswordChangeRequested?.Invoke(this, viewModel.TextPassword1);
        }


    }
}
