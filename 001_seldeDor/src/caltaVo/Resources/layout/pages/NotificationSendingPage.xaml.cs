/*
 * Hosts a notification-sending view and passes its color, termination visibility and new push
 * items straight through to it, with the page itself as binding context.
 */
using caltaVo.Resources.layout.views;
using caltaVo.Resources.layout.views.custom;
using caltaVo.utils;
using seldeDor.utils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace caltaVo.Resources.layout.pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationSendingPage : ContentPage
    {
        /// <summary>
        /// Proxies the inner view, so nothing is stored on the page itself.
        /// </summary>
        public bool IsPushTerminationAllowed {
            get { return this.XAML_NotificationSendingView.IsTerminationVisible; }
            set { this.XAML_NotificationSendingView.IsTerminationVisible = value; }
        }

        public Color MainColor {
            get { return this.XAML_NotificationSendingView.TextColor; }
            set { this.XAML_NotificationSendingView.TextColor = value; }
        }

        public NotificationSendingPage () {
            InitializeComponent();
            BindingContext = this;
        }

        public void AddItem(ZalnolixPushItem item) {
            XAML_NotificationSendingView.AddItem(item);
        }

        /// <summary>
        /// Every appearance empties the view, so items added through AddItem before the page is
        /// shown are gone once it appears.
        /// </summary>
        protected override void OnAppearing() {
            base.OnAppearing();
            XAML_NotificationSendingView.ClearAll();
        }

        protected override void OnDisappearing() {
            base.OnDisappearing();
        }
    }
}
