/*
 * Observable list of side menu items that also carries its own header state (Expanded, Title,
 * Icon, Color), each setter raising PropertyChanged. Copy builds a one-way linked mirror.
 * Removals, resets and the four header properties flow from the source to the copy, while added
 * items flow only while the copy is expanded. Changing the copy never touches the source.
 */
using seldeDor.utils;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using Xamarin.Forms;

namespace caltaVo.Resources.layout.util
{
    public class ZalnolixSideMenuGroup : System.Collections.ObjectModel.ObservableCollection<ZalnolixSideMenuItem>, INotifyPropertyChanged
    {
        /// <summary>
        /// Each new group starts with an icon loaded from an embedded image; the Icon setter
        /// replaces it.
        /// </summary>
        private string icon = EmbeddedResources.GetEmbeddedImage("tabbar_chevron_right_black.png");


        private bool expanded;
        public bool Expanded
        {
            get
            {
                return expanded;
            }
            // Only code in this assembly can expand or collapse a group; a copy receives the value
            // through the handler set up in Copy.
            internal set
            {
                expanded = value;
                OnPropertyChanged();
            }
        }

        private string title;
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

        private Color color = Color.SlateGray;
        /// <summary>
        /// color used for picture icon  in this side menu item.
        /// </summary>
        public Color Color
        {
            get { return color; }
            set { color = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Set only by Copy, on the copy, pointing back at the group it mirrors.
        /// </summary>
        internal ZalnolixSideMenuGroup OrginalItem { get; set; }
        internal ZalnolixSideMenuItem Item { get; set; }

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

        public ZalnolixSideMenuGroup()
        {
        }

        internal ZalnolixSideMenuGroup(string translationText)
        {
            Title = Translator.Instance[translationText];
            // Fires on any translator property, not only a language change, and re-reads the same
            // key.
            Translator.Instance.PropertyChanged += (sender, args) => Title = Translator.Instance[translationText];
        }

        public override string ToString()
        {
            return Title + " " + base.ToString();
        }

        internal ZalnolixSideMenuGroup Copy()
        {
            // The copy starts with no items and Expanded false, so it shows nothing until
            // expanded.
            var copy = new ZalnolixSideMenuGroup { Title = Title, Icon = Icon, Color = Color };
            copy.OrginalItem = this;

            CollectionChanged += (sender, args) =>
            {
                try
                {
                    // Additions reach the copy only while it is expanded; this handler does not
                    // add items that arrived while it was collapsed. A Replace of A by B on an
                    // expanded copy appends B here and then removes A below.
                    if (args.NewItems != null && copy.Expanded)
                    {
                        foreach (var newItem in args.NewItems)
                        {
                            copy.Add((ZalnolixSideMenuItem)newItem);
                        }
                    }
                    if (args.OldItems != null)
                    {
                        foreach (var oldItem in args.OldItems)
                        {
                            copy.Remove((ZalnolixSideMenuItem)oldItem);
                        }
                    }
                    // Clearing the source clears the copy and collapses the source, and that
                    // Expanded change is forwarded to the copy by the handler below.
                    if (args.Action == NotifyCollectionChangedAction.Reset)
                    {
                        copy.Clear();
                        Expanded = false;
                    }
                }
                catch (Exception ex)
                {
                    // Any failure is rethrown wrapped, with the original as inner exception.
                    throw new Exception("", ex);
                }
            };

            // Each forwarded set raises the copy's own PropertyChanged, so bindings on the copy
            // update too.
            PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == nameof(Expanded))
                {
                    copy.Expanded = Expanded;
                    return;
                }
                if (args.PropertyName == nameof(Title))
                {
                    copy.Title = Title;
                    return;
                }
                if (args.PropertyName == nameof(Icon))
                {
                    copy.Icon = Icon;
                    return;
                }
                if (args.PropertyName == nameof(Color))
                {
                    copy.Color = Color;
                }
            };

            return copy;
        }

        /// <summary>
        /// PropertyChanged event.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// method for raising the property changed event.
        /// </summary>
        /// <param name="propertyName"></param>
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {

            var handler = PropertyChanged;
            if (handler == null) return;
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));

        }
    }
}
