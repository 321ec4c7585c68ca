/*
 * A settings row with a title, a description and a toggle state. Each of these notifies bindings
 * when it is set.
 */
namespace seldeDor.Resources.layout.util
{
    public class ZenmeDorSettingsItem_Switch : seldeDor.utils.NotifyPropertyChanged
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
        /// The row starts switched off.
        /// </summary>
        private bool isToogled = false;
        public bool IsToggled
        {
            get => isToogled;
            set { isToogled = value; OnPropertyChanged(nameof(IsToggled)); }
        }
    }
}
