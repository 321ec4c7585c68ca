using Xamarin.Forms;
using seldeDor.utils;

namespace caltaVo.Resources.layout.util
{
    /// <summary>
    /// One tab entry; SideMenuItem links it to the side-menu group shown for it.
    /// </summary>
    public class ZalnolixTabMenuItem : NotifyPropertyChanged
    {
        private string title;
        private string icon;
        /// <summary>
        /// if true, the tab will not be visible for a turned off and not logged in user.
        /// </summary>
        public bool IsForcingLogin { get; set; }

        public string Title
        {
            get { return title; }
            set { title = value; OnPropertyChanged(); }
        }

        public string Icon
        {
            get { return icon; }
            set { icon = value; OnPropertyChanged(); }
        }


        /// <summary>
        /// wether the tab should have its navigation top bar visible.
        /// </summary>
        public bool IsNavigationVisible { get; set; } = true;


        /// <summary>
        /// Caution: do not reset this property
        /// </summary>
        public ZalnolixSideMenuGroup SideMenuItem { get; internal set; }

        public ZalnolixTabMenuItem()
        {
        }

        /// <summary>
        /// The title is looked up again on every translator change, so it follows the chosen
        /// language.
        /// </summary>
        internal ZalnolixTabMenuItem(string translationText)
        {
            Title = Translator.Instance[translationText];
            Translator.Instance.PropertyChanged += (sender, args) => Title = Translator.Instance[translationText];
        }

    }
}
