/*
 * Edits one Color in two ways: by typing a hex code and completing the entry, or by tapping the
 * preview to open ColorPickerDialog. Both paths assign the Color property, and its change callback
 * runs ShowColor to refresh the preview and the text. Invalid text is dropped by calling ShowColor
 * directly, which puts back the text of the current colour. The dialog is laid over the outermost
 * layout between this view and its page, which RootLayout finds at the time of the tap.
 */
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace seldeDor.Resources.layout.views.ColorPicker
{
    /// <summary>
    /// A hexadecimal colour editor with a preview; tapping the preview opens the
    /// ColorPickerDialog titled DialogTitle over the page's layout.
    /// </summary>
    public class ColorPickerEntry : ContentView
    {
        /// <summary>
        /// The default binding mode is TwoWay, so a bound model receives colours chosen here
        /// without any extra setting.
        /// </summary>
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(ColorPickerEntry), Color.Black, BindingMode.TwoWay,
            propertyChanged: (bindable, oldVal, newVal) => ((ColorPickerEntry)bindable).ShowColor());

        public Color Color
        {
            get => (Color)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }

        public static readonly BindableProperty DialogTitleProperty = BindableProperty.Create(nameof(DialogTitle), typeof(string), typeof(ColorPickerEntry), string.Empty);

        public string DialogTitle
        {
            get => (string)GetValue(DialogTitleProperty);
            set => SetValue(DialogTitleProperty, value);
        }

        private readonly BoxView preview = new BoxView { WidthRequest = 40, HeightRequest = 30 };
        private readonly Entry entry = new Entry { HorizontalOptions = LayoutOptions.FillAndExpand };

        public ColorPickerEntry()
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += async (sender, e) =>
            {
                Layout<View> root = RootLayout();
                // If no layout lies between this view and its page, or the view is not attached
                // yet, the tap does nothing.
                if (root != null)
                    Color = await ColorPickerDialog.Show(root, DialogTitle, Color);
            };
            preview.GestureRecognizers.Add(tap);
            entry.Completed += (sender, e) =>
            {
                string text = entry.Text?.Trim() ?? string.Empty;
                // Accepts six or eight hex digits, with or without a leading #. For example,
                // "FF8800" and "#80FF8800" both pass, while "F80" is rejected.
                if (Regex.IsMatch(text, "^#?([0-9A-Fa-f]{6}|[0-9A-Fa-f]{8})$"))
                    Color = Color.FromHex(text);
                else
                    ShowColor();
            };
            Content = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { new Frame { Padding = 1, HasShadow = false, BorderColor = Color.Black, Content = preview }, entry }
            };
            ShowColor();
        }

        private void ShowColor()
        {
            preview.Color = Color;
            // The text is always written in the eight-digit #AARRGGBB form, whatever the user
            // typed.
            entry.Text = ColorPickerUtils.ToHex(Color, true);
        }

        /// <summary>
        /// The outermost layout on the page, over which the dialog is laid.
        /// </summary>
        private Layout<View> RootLayout()
        {
            Layout<View> root = null;
            // Walks up to the Page but not into it, keeping the last layout it meets, so the
            // outermost layout wins over nearer ones.
            for (Element element = Parent; element != null && !(element is Page); element = element.Parent)
            {
                if (element is Layout<View> layout)
                    root = layout;
            }
            return root;
        }
    }
}
