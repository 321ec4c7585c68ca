/*
 * Implements a collapsible section made of a header (text, a status frame and a "+" indicator)
 * above a body that can be shown or hidden. Each bindable property has a change callback that
 * pushes the new value straight onto a named child element from the XAML, so the CLR property
 * wrappers below only get and set values. A tap toggles IsBodyVisible, whose callback shows or
 * hides the body grid and turns the indicator. The header background is then recomputed, because
 * the closed and opened colors both feed one method that reads IsBodyVisible.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace seldeDor.Resources.layout.views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccordionSectionView : ContentView
    {
        /// <summary>
        /// Color of the header while the body is hidden, transparent by default; changing it
        /// recomputes the header from the current open state rather than applying the new value
        /// directly.
        /// </summary>
        public static BindableProperty HeaderBackgroundColorProperty
                = BindableProperty.Create("HeaderBackgroundColor",
                                          typeof(Color),
                                          typeof(AccordionSectionView),
                                          Color.Transparent,
                                          BindingMode.TwoWay,
                                          null,
                                          new BindableProperty.BindingPropertyChangedDelegate((bindable, oldVal, newVal) =>
                                          {
                                              (bindable as AccordionSectionView).UpdateHeaderBackgroundColor();
                                          }),
                                          null, null);

        /// <summary>
        /// Color used for the header and the body view while the body is shown; it goes through the
        /// same state-aware update as the closed color.
        /// </summary>
        public static BindableProperty HeaderOpenedBackgroundColorProperty
                = BindableProperty.Create("HeaderOpenedBackgroundColor",
                                          typeof(Color),
                                          typeof(AccordionSectionView),
                                          Color.Transparent,
                                          BindingMode.TwoWay,
                                          null,
                                          new BindableProperty.BindingPropertyChangedDelegate((bindable, oldVal, newVal) =>
                                          {
                                              (bindable as AccordionSectionView).UpdateHeaderBackgroundColor();
                                          }),
                                          null, null);

        /// <summary>
        /// Header label text color, black by default; the callback applies the new value directly
        /// to the label.
        /// </summary>
        public static BindableProperty HeaderTextColorProperty
                = BindableProperty.Create("HeaderTextColor",
                                          typeof(Color),
                                          typeof(AccordionSectionView),
                                          Color.Black,
                                          BindingMode.TwoWay,
                                          null,
                                          new BindableProperty.BindingPropertyChangedDelegate((bindable, oldVal, newVal) =>
                                          {
                                              (bindable as AccordionSectionView).UpdateHeaderTextColor((Color)newVal);
                                          }),
                                          null, null);

        /// <summary>
        /// Header label text, null by default; the callback copies it to the label.
        /// </summary>
        public static BindableProperty HeaderTextProperty
                = BindableProperty.Create("HeaderText",
                                          typeof(string),
                                          typeof(AccordionSectionView),
                                          null,
                                          BindingMode.TwoWay,
                                          null,
                                          new BindableProperty.BindingPropertyChangedDelegate((bindable, oldVal, newVal) =>
                                          {
                                              (bindable as AccordionSectionView).UpdateHeaderText((string)newVal);
                                          }),
                                          null, null);

        /// <summary>
        /// Default is true, but the constructor sets it to false, so that change fires the callback
        /// and the body starts hidden.
        /// </summary>
        public static BindableProperty IsBodyVisibleProperty
                = BindableProperty.Create("IsBodyVisible",
                                          typeof(bool),
                                          typeof(AccordionSectionView),
                                          true,
                                          defaultBindingMode: BindingMode.TwoWay,
                                          propertyChanged: new BindableProperty.BindingPropertyChangedDelegate((bindable, oldVal, newVal) =>
                                          {
                                              (bindable as AccordionSectionView).UpdateBodyVisibility((bool)newVal);
                                          }));

        /// <summary>
        /// The callback places the view inside the body scroll view; setting null clears that
        /// content.
        /// </summary>
        public static BindableProperty BodyViewProperty
                = BindableProperty.Create("BodyView",
                                          typeof(View),
                                          typeof(AccordionSectionView),
                                          null,
                                          BindingMode.TwoWay,
                                          null,
                                          new BindableProperty.BindingPropertyChangedDelegate((bindable, oldVal, newVal) =>
                                          {
                                              (bindable as AccordionSectionView).UpdateBodyView((View)newVal);
                                          }),
                                          null, null);

        /// <summary>
        /// Fill of the status frame, Gainsboro by default.
        /// </summary>
        public static BindableProperty StatusColorProperty =
            BindableProperty.Create("StatusColor", typeof(Color), typeof(AccordionSectionView), Color.Gainsboro, BindingMode.TwoWay,
                                                 null,
                                                 new BindableProperty.BindingPropertyChangedDelegate((Bindable, oldVal, newVal) =>
                                                 {
                                                     (Bindable as AccordionSectionView).UpdateStatusColor((Color)newVal);
                                                 }),
                                                 null, null);

        /// <summary>
        /// Default is false, the same value the constructor assigns, so that assignment alone does
        /// not run the callback.
        /// </summary>
        public static BindableProperty IsStatusVisibleProperty =
            BindableProperty.Create("IsStatusVisible", typeof(bool), typeof(AccordionSectionView), false, BindingMode.TwoWay,
                                                 null,
                                                 new BindableProperty.BindingPropertyChangedDelegate((Bindable, oldVal, newVal) =>
                                                 {
                                                     (Bindable as AccordionSectionView).UpdateStatusVisibility((bool)newVal);
                                                 }),
                                                 null, null);

        public View BodyView
        {
            get { return (View)GetValue(BodyViewProperty); }
            set
            {
                SetValue(BodyViewProperty, value);
            }
        }

        public Color HeaderBackgroundColor
        {
            get { return (Color)GetValue(HeaderBackgroundColorProperty); }
            set
            {
                SetValue(HeaderBackgroundColorProperty, value);
            }
        }

        public Color HeaderOpenedBackgroundColor
        {
            get { return (Color)GetValue(HeaderOpenedBackgroundColorProperty); }
            set
            {
                SetValue(HeaderOpenedBackgroundColorProperty, value);
            }
        }

        public Color HeaderTextColor
        {
            get { return (Color)GetValue(HeaderTextColorProperty); }
            set
            {
                SetValue(HeaderTextColorProperty, value);
            }
        }

        public Color StatusColor
        {
            get { return (Color)GetValue(StatusColorProperty); }
            set
            {
                SetValue(StatusColorProperty, value);
            }
        }

        public string HeaderText
        {
            get { return (string)GetValue(HeaderTextProperty); }
            set
            {
                SetValue(HeaderTextProperty, value);
            }
        }

        public bool IsBodyVisible
        {
            get { return (bool)GetValue(IsBodyVisibleProperty); }
            set
            {
                SetValue(IsBodyVisibleProperty, value);
            }
        }


        public bool IsStatusVisible
        {
            get { return (bool)GetValue(IsStatusVisibleProperty); }
            set
            {
                SetValue(IsStatusVisibleProperty, value);
            }
        }

        /// <summary>
        /// Starts collapsed with the status frame hidden.
        /// </summary>
        public AccordionSectionView()
        {
            InitializeComponent();

            // This runs after InitializeComponent because the callback touches named XAML
            // elements, which exist only once the component is initialized.
            this.IsBodyVisible = false;
            this.IsStatusVisible = false;
            // Setting IsStatusVisible to its default of false raises no property-changed callback,
            // so the frame is hidden explicitly here.
            UpdateStatusVisibility(false);
        }

        /// <summary>
        /// Sets the header color directly, ignoring the open or closed state and the two color
        /// properties.
        /// </summary>
        public void UpdateHeaderBackgroundColor(Color color)
        {
            HeaderView.BackgroundColor = color;
        }

        /// <summary>
        /// Picks the header color from the current IsBodyVisible. For example, with the closed
        /// color set to white and the opened color to gray, an open section shows a gray header and
        /// a gray body view, and a closed one shows a white header.
        /// </summary>
        public void UpdateHeaderBackgroundColor()
        {
            if (IsBodyVisible)
            {
                HeaderView.BackgroundColor = HeaderOpenedBackgroundColor;
                // Body view may still be null if none was assigned, so it is recolored only when
                // present.
                if (this.BodyView != null)
                {
                    this.BodyView.BackgroundColor = HeaderOpenedBackgroundColor;
                }
            }
            else
            {
                // Only the header is recolored here; the body view keeps whatever background it
                // last had.
                HeaderView.BackgroundColor = HeaderBackgroundColor;
            }
        }

        public void UpdateHeaderTextColor(Color color)
        {
            this.HeaderLabel.TextColor = color;
        }

        public void UpdateHeaderText(string text)
        {
            this.HeaderLabel.Text = text;
        }

        /// <summary>
        /// Called from the IsBodyVisible callback; it does not change any background color.
        /// </summary>
        public void UpdateBodyVisibility(bool isVisible)
        {
            XAML_BodyGrid.IsVisible = isVisible;

            // The indicator is always a plus sign. The open state is shown by its rotation rather
            // than by different text.
            this.XAML_IndicatorLabel.Text = "+";

            // Rotating the plus by 45 degrees turns it into a cross when open, and 0 restores it;
            // each turn is animated over 100 ms.
            if (isVisible)
            {
                this.XAML_IndicatorLabel.RotateTo(45.0, 100, null);
            }
            else
            {
                this.XAML_IndicatorLabel.RotateTo(0.0, 100, null);
            }
        }

        /// <summary>
        /// Handler with a tap-event signature that toggles the section.
        /// </summary>
        void Handle_Tapped(object sender, System.EventArgs e)
        {
            // Flipping the property runs UpdateBodyVisibility through its callback.
            this.IsBodyVisible = !this.IsBodyVisible;
            // This must come after the toggle so the color is chosen from the new state. The
            // IsBodyVisible callback does not recolor the header itself, so without this call the
            // header would keep the old state's color.
            UpdateHeaderBackgroundColor();
        }

        /// <summary>
        /// Reached only through the BodyView property callback.
        /// </summary>
        void UpdateBodyView(View view)
        {
            XAML_BodyScrollView.Content = view;
        }

        /// <summary>
        /// Reached only through the StatusColor property callback.
        /// </summary>
        void UpdateStatusColor(Color color)
        {
            this.XAML_StatusFrame.BackgroundColor = color;
        }

        /// <summary>
        /// Used by the IsStatusVisible callback and once by the constructor.
        /// </summary>
        void UpdateStatusVisibility(bool isVisible)
        {
            this.XAML_StatusFrame.IsVisible = isVisible;
        }
    }
}
