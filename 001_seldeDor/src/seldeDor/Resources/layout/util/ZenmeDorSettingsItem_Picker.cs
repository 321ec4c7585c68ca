/*
 * A settings row with a value picker. Title, Description and SelectedValue notify bindings when
 * they change.
 */
using System.Collections.Generic;

namespace seldeDor.Resources.layout.util
{
    public class ZenmeDorSettingsItem_Picker : seldeDor.utils.NotifyPropertyChanged
    {
        /// <summary>
        /// 200 unless it is set.
        /// </summary>
        public int PickerWidth { get; set; } = 200;

        private string selectedValue = string.Empty;
        public string SelectedValue
        {
            get => selectedValue;
            // Not checked against Possiblevalues, so any string is accepted.
            set { selectedValue = value; OnPropertyChanged(nameof(SelectedValue)); }
        }

        /// <summary>
        /// Null until assigned. Changing it raises no notification.
        /// </summary>
        public List<string> Possiblevalues { get; set; }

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
    }
}
