/*
 * Displays a list of license views: setting LicenzViews triggers the property's change callback,
 * which rebuilds the page's stack layout from the new list.
 */
using seldeDor.Resources.layout.views;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace seldeDor.Resources.layout.pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LizenzPage : ContentPage
    {
        /// <summary>
        /// The change callback runs on each new value and refills the layout.
        /// </summary>
        public static BindableProperty LicenzViewsProperty = BindableProperty.Create("LicenzViews", typeof(List<LizenzView>), typeof(SettingsPushPage), new List<LizenzView>(), BindingMode.OneWayToSource, null, (bindable, oldVal, newVal) =>
        {
            (bindable as LizenzPage).UpdateList();
        });
        public List<LizenzView> LicenzViews
        {
            get
            {
                return (List<LizenzView>)GetValue(LicenzViewsProperty);
            }
            internal set
            {
                SetValue(LicenzViewsProperty, value);
            }
        }
        public LizenzPage()
        {
            InitializeComponent();
            // Lets the XAML bind to the page's own properties.
            BindingContext = this;
        }
        private void UpdateList()
        {
            // Clearing first means only the current list's views stay, in list order.
            XAML_LizenzStackLayout.Children.Clear();
            foreach (LizenzView lizenzView in LicenzViews)
            {
                XAML_LizenzStackLayout.Children.Add(lizenzView);
            }
        }
    }
}
