/*
 * Shows a list of languages and, when one is tapped, stores its culture in the shared settings and
 * refreshes the page title and the rows' names. The constructor tints each supplied language with
 * the main color before the view model is bound. The tap handler then drives the refresh through
 * ViewModelLanguageSelectorPage.
 */
using System.Collections.Generic;
using caltaVo.utils;
using seldeDor.utils;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace caltaVo.Resources.layout.pages {
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class LanguageSelectorPage : ContentPage {

        public LanguageSelectorPage (List<ZalnolixLanguage> languages) {
            ViewModelLanguageSelectorPage vm = new ViewModelLanguageSelectorPage();
            // A null list leaves the page bound to an empty view model.
            if(languages != null) {
                foreach(ZalnolixLanguage item in languages) {
                    item.TextColor = CaltaVo.Settings.Colors.MainColor;
                    vm.Items.Add(item);
                }
            }
            BindingContext = vm;
            InitializeComponent();
            Title = AppResources.Settings;

        }

        private void XAML_LanguageListView_ItemTapped (object sender, ItemTappedEventArgs e) {
            if (e.Item != null) {
                ZalnolixLanguage item = e.Item as ZalnolixLanguage;
                CaltaVo.Settings.CultureInfo = item.CultureInfo;
                // Title is reassigned after the culture is stored so it re-reads the resource
                // string.
                Title = AppResources.Settings;
                (sender as ListView).SelectedItem = null;
                (BindingContext as ViewModelLanguageSelectorPage).CallPropertyChanged();
            }
        }
    }
}
