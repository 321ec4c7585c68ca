/*
 * A settings row with a title and a description that fires Pressed when Pres is called.
 */
using seldeDor.utils;
using System;

namespace seldeDor.Resources.layout.util
{
    public class ZenmeDorSettingsItem_Button : NotifyPropertyChanged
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

        public event EventHandler Pressed;

        internal void Pres()
        {
            // Passes null event args. Pres is internal, so only code in this assembly can fire the
            // event.
            Pressed?.Invoke(this, null);
        }
    }
}
