/*
 * Holds the bindable language items and lets the page refresh all of them at once.
 */
using caltaVo.utils;
using seldeDor.utils;

namespace caltaVo.Resources.layout.pages {
    public class ViewModelLanguageSelectorPage : NotifyPropertyChanged {

        public ObservableCollectionEx<ZalnolixLanguage> Items { get; internal set; } = new ObservableCollectionEx<ZalnolixLanguage>();

        public ViewModelLanguageSelectorPage () {

        }

        /// <summary>
        /// Invokes each item's name-change notification. The language page calls this after a new
        /// culture is stored.
        /// </summary>
        public void CallPropertyChanged () {
            foreach (ZalnolixLanguage item in Items) {
                item.CallNotifyChangedForname();
                _ = item.Name;
            }
        }
    }
}
