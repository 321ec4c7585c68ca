using caltaVo.Resources.layout.util;
using Xamarin.Essentials;

namespace seldeDor.utils
{
    /// <summary>
    /// One push topic (group) the app can subscribe to. Name starts as the topic name; the item
    /// is visible until told otherwise. Its Subscribed state is kept in the preferences under the
    /// topic name, subscribed while nothing is stored.
    /// </summary>
    public class ZalnolixPushItem : NotifyPropertyChanged
    {
        public ZalnolixPushItem(string pushTopicName)
        {
            PushTopicName = pushTopicName;
            name = pushTopicName;
            subscribed = Preferences.Get(pushTopicName, true);
        }

        public string PushTopicName { get; }

        private string name;
        public string Name
        {
            get => name;
            set
            {
                name = value;
                OnPropertyChanged();
            }
        }

        private string description;
        public string Description
        {
            get => description;
            set
            {
                description = value;
                OnPropertyChanged();
            }
        }

        private bool isVisible = true;
        public bool IsVisible
        {
            get => isVisible;
            set
            {
                isVisible = value;
                OnPropertyChanged();
            }
        }

        private bool subscribed;
        public bool Subscribed
        {
            get => subscribed;
            set
            {
                subscribed = value;
                Preferences.Set(PushTopicName, value);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The side menu entry opened when a notification of this group is tapped.
        /// </summary>
        public ZalnolixSideMenuItem Page { get; set; }
    }
}
