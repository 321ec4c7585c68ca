/*
 * Base for settings rows that are either a toggle switch or a link to a page. The constructor
 * fixes which kind it is, and the display properties notify bindings when they change.
 */
using seldeDor.utils;
using System;
using Xamarin.Forms;

namespace seldeDor.Resources.layout.util
{
    internal abstract class ZenmeDorSettingsItem : NotifyPropertyChanged
    {
        /// <summary>
        /// Set only in the constructor. Exactly one of these two is true.
        /// </summary>
        public bool IsSwitch { get; private set; }
        public bool IsPage { get; private set; }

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

        private bool isToogled = false;
        public bool IsToggled
        {
            get => isToogled;
            set { isToogled = value; OnPropertyChanged(nameof(IsToggled)); }
        }

        /// <summary>
        /// Raises no change notification.
        /// </summary>
        public Page Page { get; set; }

        internal ZenmeDorSettingsItem(bool isSwitch, bool isPage)
        {
            // Both true or both false is rejected with a plain Exception, so a row must be exactly
            // one kind.
            if (isSwitch == isPage)
            {
                throw new Exception("Das Item muss entweder ein Switch, oder ein Link sein");
            }

            IsSwitch = isSwitch;
            IsPage = isPage;
        }
    }
}
