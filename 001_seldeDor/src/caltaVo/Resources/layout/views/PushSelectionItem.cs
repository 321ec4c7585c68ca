using seldeDor.utils;
using Xamarin.Forms;

namespace caltaVo.Resources.layout.views
{
    /// <summary>
    /// One checkbox row of NotificationSendingView: the push group Item, shown by Name, is chosen
    /// while PushItem is true.
    /// </summary>
    public class PushSelectionItem : NotifyPropertyChanged
    {
        public string Name { get => Get<string>(); set => Set(value); }

        public bool PushItem { get => Get<bool>(); set => Set(value); }

        public ZalnolixPushItem Item { get; set; }

        public Color TextColor { get => Get<Color>(); set => Set(value); }
    }
}
