/*
 * Bindable side menu entry whose Title, Icon and Page setters each raise a change notification
 * through the NotifyPropertyChanged base; IsForcingLogin and WebID are plain values with no
 * notification.
 */
using Xamarin.Forms;
using seldeDor.utils;

namespace caltaVo.Resources.layout.util
{
    public class ZalnolixSideMenuItem : NotifyPropertyChanged
    {
        private string title;
        private string icon;
        private Page page;


        /// <summary>
        /// if true,the user is forced to log in if not yet logged in.
        /// </summary>
        public bool IsForcingLogin { get; set; }

        /// <summary>
        /// the endpoint in the web
        /// </summary>
        internal int WebID { get; set; }
        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
                OnPropertyChanged();
            }
        }
        public string Icon
        {
            get
            {
                return icon;
            }
            set
            {
                icon = value;
                OnPropertyChanged();
            }
        }
        public Page Page
        {
            get
            {
                return page;
            }
            set
            {
                page = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Leaves every field unset, for use with object initializers.
        /// </summary>
        public ZalnolixSideMenuItem()
        {
        }

        /// <summary>
        /// Looks Title up by key in Translator.Instance and looks it up again on every translator
        /// property change, so the text follows language switches for as long as the item exists.
        /// </summary>
        internal ZalnolixSideMenuItem(string translationText)
        {
            Title = Translator.Instance[translationText];
            Translator.Instance.PropertyChanged += (sender, args) => Title = Translator.Instance[translationText];
        }
    }
}
