/*
 * Side-menu page that forwards its public properties and item operations to a private view model
 * set as its BindingContext, and raises ItemSelected when a list row or a header button is picked.
 * The view model keeps MenuItems as the working list, headerItems as the entries shown first, and
 * Items as a rebuilt collection of copies that the list displays. Info and Settings entries are
 * treated as footers: every add takes them out and appends them again, so they stay last.
 */
using caltaVo.Resources.layout.util;
using caltaVo.Resources.layout.menu;
using seldeDor;
using seldeDor.ErrorManagment;
using seldeDor.Resources.layout.views.custom;
using seldeDor.utils;
using FFImageLoading.Forms;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace seldeDor.Resources.layout.menu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SideMenuRootPage : ContentPage
    {
        /// <summary>
        /// Raised with the chosen menu item, either from a list row or from a header button click.
        /// </summary>
        public EventHandler<ZalnolixSideMenuItem> ItemSelected { get; set; }

        /// <summary>
        /// Setting this also changes the view model's Margin: zero when true, a 15-unit top margin
        /// when false.
        /// </summary>
        public bool IsHeaderBackgroundVisible
        {
            get => ViewModel.IsHeaderBackgroundVisible;
            set => ViewModel.IsHeaderBackgroundVisible = value;
        }
        public string Image_Background
        {
            get => ViewModel.Image_Background;
            set => ViewModel.Image_Background = value;
        }
        public string Image_Overlay
        {
            get => ViewModel.Image_Overlay;
            set => ViewModel.Image_Overlay = value;
        }
        public string Image_ItemsBackground
        {
            get => ViewModel.Image_ItemsBackground;
            set => ViewModel.Image_ItemsBackground = value;
        }

        /// <summary>
        /// Assigning a login group removes the previous one, puts the new one among the header
        /// entries and re-appends the footers.
        /// </summary>
        public ZalnolixSideMenuGroup LoginItem
        {
            get => ViewModel.LoginItem;
            internal set => ViewModel.LoginItem = value;
        }
        public ZalnolixSideMenuGroup InfoItem
        {
            get => ViewModel.InfoItem;
            internal set => ViewModel.InfoItem = value;
        }
        public ZalnolixSideMenuGroup SettingsItem {
            get => ViewModel.SettingsItem;
            internal set => ViewModel.SettingsItem = value;
        }
        internal ObservableCollection<ZalnolixSideMenuGroup> MenuItems => ViewModel.MenuItems;

        /// <summary>
        /// The cast requires BindingContext to still hold the view model assigned in the
        /// constructor.
        /// </summary>
        RootPageMasterViewModel ViewModel
        {
            get => (RootPageMasterViewModel)BindingContext;
            set => BindingContext = value;
        }

        public SideMenuRootPage()
        {
            try
            {
                InitializeComponent();
                ViewModel = new RootPageMasterViewModel();

                // Keeps the stack layout's background the same as the page's whenever the page
                // BackgroundColor changes.
                PropertyChanged += delegate (Object sender, System.ComponentModel.PropertyChangedEventArgs args) {
                    if (args.PropertyName == "BackgroundColor")
                    {
                        XAML_StackLayout.BackgroundColor = BackgroundColor;
                        BackgroundColor.ToHex();
                    }
                };
            }
            catch (Exception e)
            {
                // A failure here is logged with the outer and inner message and not rethrown, so
                // the page is still created.
                ZalnolixTemplate_Logger.Log(LogLevel.ErrorLog, e.Message + " " + e.InnerException?.Message);
            }
        }
        public void AddItem(ZalnolixSideMenuGroup item)
        {
            ViewModel.AddItem(item);
        }
        internal void AddHeaderItem(ZalnolixSideMenuGroup item)
        {
            ViewModel.AddHeaderItem(item);
        }
        public void RemoveItem(ZalnolixSideMenuGroup item)
        {
            ViewModel.RemoveItem(item);
        }
        internal void RemoveItem(string itemTitle)
        {
            ViewModel.RemoveItem(itemTitle);
        }
        /// <summary>
        /// Clearing SelectedItem lets the same row be tapped again. The clear can itself raise this
        /// handler with no selection, which then takes the null branch.
        /// </summary>
        private void XAML_MenuItemsListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = XAML_MenuItemsListView.SelectedItem as ZalnolixSideMenuItem;
            // Group headers and non-menu entries have no ZalnolixSideMenuItem; the selection is
            // cleared and the list refreshed so no row stays highlighted.
            if (item == null)
            {
                XAML_MenuItemsListView.SelectedItem = null;
                XAML_MenuItemsListView.BeginRefresh();
                XAML_MenuItemsListView.EndRefresh();
                return;
            }
            XAML_MenuItemsListView.SelectedItem = null;
            ItemSelected?.Invoke(sender, item);
        }
        /// <summary>
        /// Header buttons bypass the list and report their item straight to subscribers.
        /// </summary>
        private void SideMenuHeader_ClickedButton(object sender, ZalnolixSideMenuItem e)
        {
            ItemSelected?.Invoke(sender, e);
        }

        #region Private Classes

        /// <summary>
        /// MenuItems and headerItems hold the caller's instances, while Items holds copies rebuilt
        /// on most changes. Because of that, removal from Items goes by Title.
        /// </summary>
        class RootPageMasterViewModel : NotifyPropertyChanged
        {
            bool isHeaderBackgroundVisible = true;

            /// <summary>
            /// Set to 25 in the constructor only on iOS; it stays at the getter's default on other
            /// platforms.
            /// </summary>
            public int HeaderStartHeight { get => Get<int>("HeaderStartHeight"); set => Set(value, "HeaderStartHeight"); }
            public string Image_ItemsBackground { get => Get<string>("Image_ItemsBackground"); set => Set(value, "Image_ItemsBackground"); }

            public bool IsHeaderBackgroundVisible 
            { 
                get => isHeaderBackgroundVisible;
                set 
                { 
                    isHeaderBackgroundVisible = value;

                    if (isHeaderBackgroundVisible == true)
                        Margin = new Thickness(0, 0, 0, 0); 
                    else
                        Margin = new Thickness(0, 15, 0, 0);
                     
                    // Margin is assigned through Set and then announced again, so bindings see
                    // both properties change together.
                    OnPropertyChanged(nameof(IsHeaderBackgroundVisible));
                    OnPropertyChanged(nameof(Margin));
                } 
            }
            public string Image_Background { get => Get<string>("Image_Background"); set => Set(value, "Image_Background"); }
            public string Image_Overlay { get => Get<string>("Image_Overlay"); set => Set(value, "Image_Overlay"); }
            public Thickness Margin { get => Get<Thickness>("Margin"); set => Set(value, "Margin"); }

            /// <summary>
            /// Old footers are removed before the new value is stored and added back after it. A
            /// replaced Info group therefore leaves the lists, and a null value leaves no Info
            /// entry.
            /// </summary>
            public ZalnolixSideMenuGroup InfoItem
            {
                get => Get<ZalnolixSideMenuGroup>("InfoItem");
                set
                {
                    RemoveTemplateFooterItems();
                    Set(value, "InfoItem");
                    AddTemplateFooterItems();
                }
            }
            public ZalnolixSideMenuGroup LoginItem
            {
                get => Get<ZalnolixSideMenuGroup>("LoginItem");
                set
                {
                    RemoveItem(LoginItem);
                    Set(value, "LoginItem");
                    // The new group is only added if it is non-null and not yet in MenuItems.
                    AddHeaderItem(value);
                    AddTemplateFooterItems();
                }
            }
            public ZalnolixSideMenuGroup SettingsItem {
                get => Get<ZalnolixSideMenuGroup>("SettingsItem");
                set
                {
                    RemoveTemplateFooterItems();
                    Set(value, "SettingsItem");
                    AddTemplateFooterItems();
                }
            }
            /// <summary>
            /// Collection the list binds to. It is replaced with a new instance on most adds, and a
            /// property-change notice is raised on each replacement.
            /// </summary>
            public ObservableCollection<ZalnolixSideMenuGroup> Items { get => Get<ObservableCollection<ZalnolixSideMenuGroup>>("Items"); set => Set(value, "Items"); }
            /// <summary>
            /// Original instances in insertion order. Info and Settings are kept at the end by the
            /// footer remove/re-add steps.
            /// </summary>
            public ObservableCollection<ZalnolixSideMenuGroup> MenuItems { get; private set; } = new ObservableCollection<ZalnolixSideMenuGroup>();
            /// <summary>
            /// Entries placed before all others in Items, in the order they were added.
            /// </summary>
            public List<ZalnolixSideMenuGroup> headerItems = new List<ZalnolixSideMenuGroup>();

            public RootPageMasterViewModel()
            {
                Margin = new Thickness(0, 0, 0, 0);

                if (LoginItem != null)
                    AddItem(LoginItem);

                AddTemplateFooterItems();

                if(DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    HeaderStartHeight = 25;
                }
            }

            #region Public Methodes
            /// <summary>
            /// Example: with headerItems [L] and MenuItems [L, A], adding B gives MenuItems [L, A,
            /// B] and Items built from copies of L, A, B.
            /// </summary>
            private void AddItem_Real(ZalnolixSideMenuGroup item)
            {
                MenuItems.Add(item);

                // Items is rebuilt as fresh copies of every entry, the header entries first and
                // then the rest in MenuItems order, so the ListView gets a new collection and
                // never holds the MenuItems instances.
                Items = new ObservableCollection<ZalnolixSideMenuGroup>();
                foreach (var x in headerItems.Concat(MenuItems.Except(headerItems)))
                    Items.Add(x.Copy());
            }
            /// <summary>
            /// Null and already-present items are ignored. Otherwise, for MenuItems [A, Info,
            /// Settings], adding B gives [A, Info] then [A] after footer removal, then [A, B], then
            /// [A, B, Info, Settings].
            /// </summary>
            public void AddItem(ZalnolixSideMenuGroup item)
            {
                if(MenuItems.Contains(item) == false && item != null)
                {
                    RemoveTemplateFooterItems();
                    AddItem_Real(item);
                    AddTemplateFooterItems();
                }
            }
            /// <summary>
            /// Unlike AddItem, this does not take the footers out first, so MenuItems keeps
            /// whatever order it already has. Items is still ordered headers first.
            /// </summary>
            public void AddHeaderItem(ZalnolixSideMenuGroup item)
            {
                if (MenuItems.Contains(item) == false && item != null)
                {
                    var tempList = new ObservableCollection<ZalnolixSideMenuGroup>();

                    if (headerItems.Contains(item) == false)
                        headerItems.Add(item);

                    if (MenuItems.Contains(item) == false)
                        MenuItems.Add(item);

                    // Working copy of MenuItems from which header entries are taken out as they
                    // are emitted, so each appears once.
                    List<ZalnolixSideMenuGroup> rest = new List<ZalnolixSideMenuGroup>(MenuItems);

                    foreach (var x in this.headerItems)
                    {
                        if (tempList.Contains(x) == false)
                        {
                            tempList.Add(x.Copy());

                            if (rest.Contains(x))
                                rest.Remove(x);
                        }
                    }
                    foreach (var y in rest)
                        tempList.Add(y.Copy());

                    Items = tempList;
                }
            }
            /// <summary>
            /// The matches are copied to a list first because RemoveItem changes MenuItems while
            /// they are being enumerated.
            /// </summary>
            public void RemoveItem(string ItemTitle)
            {
                foreach (var x in MenuItems.Where(x => x.Title == ItemTitle).ToList())
                    RemoveItem(x);
            }
            /// <summary>
            /// Removal from MenuItems and headerItems is by equality. A null item is removed from
            /// those lists if present, but nothing is removed from Items.
            /// </summary>
            public void RemoveItem(ZalnolixSideMenuGroup item)
            {
                if (MenuItems.Contains(item))
                    MenuItems.Remove(item);
                if (headerItems.Contains(item))
                    headerItems.Remove(item);

                // Items holds copies, so entries are matched by Title. Every displayed entry with
                // that title goes, including copies of other groups that share it.
                if (item != null)
                    foreach (var x in Items.Where(x => x.Title == item.Title).ToList())
                        Items.Remove(x);
                   
            }
            #endregion

            #region Private Methodes
            /// <summary>
            /// Each footer is appended with AddItem_Real, which rebuilds Items each time. Info
            /// lands before Settings, and a footer already in MenuItems is not duplicated.
            /// </summary>
            private void AddTemplateFooterItems()
            {
                if (InfoItem != null && MenuItems.Contains(InfoItem) == false)
                    AddItem_Real(InfoItem);
                if (SettingsItem != null && MenuItems.Contains(SettingsItem) == false)
                    AddItem_Real(SettingsItem);
            }
            /// <summary>
            /// Called before an add or a footer change, so that AddTemplateFooterItems can append
            /// the footers again at the end.
            /// </summary>
            private void RemoveTemplateFooterItems()
            {
                RemoveItem(InfoItem);
                RemoveItem(SettingsItem);
            }
            #endregion
        }

        #endregion
    }
}
