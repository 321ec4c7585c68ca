/*
 * Draws the header row of one side-menu group and drives its expanding and collapsing. Each
 * bindable property pushes its new value straight into a XAML element: the frame colour, icon,
 * title label and frame tag. Expanded instead rotates the icon and empties or refills Item from
 * its OrginalItem list. A tap either raises ClickedButton for a group with no children but a
 * single item, or flips that group's own Expanded flag.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using caltaVo.Resources.layout.pages;
using caltaVo.Resources.layout.util;

namespace caltaVo.Resources.layout.menu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SideMenuHeader : ContentView
    {
        public SideMenuHeader()
        {
            InitializeComponent();
        }

        public bool Expanded
        {
            get { return (bool)GetValue(ExpandedProperty); }
            set { SetValue(ExpandedProperty, value); }
        }

        public Color Color
        {
            get { return (Color)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }

        public string Icon
        {
            get { return (string)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        /// <summary>
        /// The setter is internal, so only code in this assembly can attach a group to the header.
        /// </summary>
        public ZalnolixSideMenuGroup Item
        {
            get { return (ZalnolixSideMenuGroup)GetValue(ItemProperty); }
            internal set { SetValue(ItemProperty, value); }
        }

        /// <summary>
        /// The default is false, and the change callback runs only when the value really changes.
        /// So a header that starts collapsed does not run ExpandChanged until it is first set to
        /// true.
        /// </summary>
        public static BindableProperty ExpandedProperty = BindableProperty.Create("Expanded",
                                                                          typeof(bool),
                                                                          typeof(SideMenuHeader),
                                                                          false,
                                                                          propertyChanged: (bindable, oldVal, newVal) =>
                                                                          {
                                                                              ((SideMenuHeader)bindable).ExpandChanged((bool)newVal);
                                                                          },
                                                                          defaultBindingMode: BindingMode.OneWay);
        /// <summary>
        /// Colour is not kept on the view itself. It is copied onto the button frame's background
        /// each time it changes.
        /// </summary>
        public static BindableProperty ColorProperty = BindableProperty.Create("Color",
                                                                          typeof(Color),
                                                                          typeof(SideMenuHeader),
                                                                          Color.Transparent,
                                                                          propertyChanged: (bindable, oldVal, newVal) =>
                                                                          {
                                                                              ((SideMenuHeader)bindable).XAML_ButtonFrame.BackgroundColor = (Color)newVal;
                                                                          },
                                                                          defaultBindingMode: BindingMode.OneWay);
        public static BindableProperty IconProperty = BindableProperty.Create("Icon",
                                                                          typeof(string),
                                                                          typeof(SideMenuHeader),
                                                                          string.Empty,
                                                                          propertyChanged: (bindable, oldVal, newVal) =>
                                                                          {
                                                                              ((SideMenuHeader)bindable).XAML_ItemIcon.Source = (string)newVal;
                                                                          },
                                                                          defaultBindingMode: BindingMode.OneWay);
        public static BindableProperty TitleProperty = BindableProperty.Create("Title",
                                                                          typeof(string),
                                                                          typeof(SideMenuHeader),
                                                                          string.Empty,
                                                                          propertyChanged: (bindable, oldVal, newVal) =>
                                                                          {
                                                                              ((SideMenuHeader)bindable).XAML_TitleLable.Text = (string)newVal;
                                                                          },
                                                                          defaultBindingMode: BindingMode.OneWay);
        /// <summary>
        /// The group is copied onto the frame's Tag, which keeps the group reachable from the frame
        /// element.
        /// </summary>
        public static BindableProperty ItemProperty = BindableProperty.Create("Item",
                                                                          typeof(ZalnolixSideMenuGroup),
                                                                          typeof(SideMenuHeader),
                                                                          null,
                                                                          propertyChanged: (bindable, oldVal, newVal) =>
                                                                          {
                                                                              ((SideMenuHeader)bindable).XAML_ButtonFrame.Tag = newVal;
                                                                          },
                                                                          defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// Keeps the icon angle and Item's contents in step. Collapsed means rotation 0 and an
        /// empty Item, and expanded means rotation 90 and a copy of OrginalItem.
        /// </summary>
        void ExpandChanged(bool newVal)
        {
            if (!newVal)
            {
                // RotateTo is not awaited, so the 100 ms animation runs while the list is being
                // changed below.
                XAML_ItemIcon.RotateTo(0, 100);
                // Collapsing only empties Item. The entries return from OrginalItem on the next
                // expand.
                Item.Clear();
            }
            else
            {
                XAML_ItemIcon.RotateTo(90, 100);

                // With no OrginalItem, an expand only turns the icon and leaves Item as it is.
                if (Item.OrginalItem != null)
                {
                    // Clearing first stops entries being added twice when the header is expanded
                    // more than once in a row.
                    Item.Clear();
                    foreach (var item in Item.OrginalItem)
                    {
                        Item.Add(item);
                    }
                }

            }
        }

        /// <summary>
        /// Raised only for a leaf group, with the item it holds. Subscribers get the header as
        /// sender.
        /// </summary>
        public event EventHandler<ZalnolixSideMenuItem> ClickedButton;
        /// <summary>
        /// A null argument, or an object that is not a ZalnolixSideMenuGroup, is ignored with no
        /// event and no toggle.
        /// </summary>
        private void XAML_ButtonFrame_ClickedButton(object sender, object e)
        {
            if (e != null)
            {
                var group = (e as ZalnolixSideMenuGroup);

                if (group == null)
                {
                    return;
                }

                // Leaf test: a group with 0 children but a set Item raises the event, while a
                // group with 3 children toggles. A group with 0 children and no Item also toggles,
                // because it fails the second condition.
                if (group.OrginalItem.Count == 0 && group.OrginalItem.Item != null)
                {
                    ClickedButton?.Invoke(this, group.OrginalItem.Item);
                }
                else
                {
                    // Only the group's flag is flipped here. The header's own Expanded and the
                    // icon change only if that flag reaches this view's ExpandedProperty.
                    group.Expanded = !group.Expanded;
                }
            }

        }
    }
}
