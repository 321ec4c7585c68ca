using caltaVo.Resources.layout.util;

namespace seldeDor.utils
{
    /// <summary>
    /// One push topic (group) the app can subscribe to. Name starts as the topic name; the item
    /// is visible and subscribed until told otherwise.
    /// </summary>
    public class ZalnolixPushItem : NotifyPropertyChanged
    {
        public ZalnolixPushItem(string pushTopicName)
        {
            PushTopicName = pushTopicName;
            name = pushTopicName;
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

        private bool subscribed = true;
        public bool Subscribed
        {
            get => subscribed;
            set
            {
                subscribed = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The side menu entry opened when a notification of this group is tapped.
        /// </summary>
        public ZalnolixSideMenuItem Page { get; set; }
    }
}
