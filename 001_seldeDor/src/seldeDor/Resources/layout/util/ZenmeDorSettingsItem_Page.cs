/*
 * A settings row that links to a page. Title and Description notify bindings when they change.
 */
using seldeDor.utils;
using Xamarin.Forms;

namespace seldeDor.Resources.layout.util
{
    public class ZenmeDorSettingsItem_Page : NotifyPropertyChanged
    {
        private string title = string.Empty;
        public string Title
        {
            get => title;
            set { title = value; OnPropertyChanged(nameof(Title)); }
        }

        private string description = string.Empty;
        public string Description
        {
            get => description;
            set { description = value; OnPropertyChanged(nameof(Description)); }
        }

        /// <summary>
        /// Raises no notification, so it should be set before the row is bound.
        /// </summary>
        public Page Page { get; set; }
    }
}
