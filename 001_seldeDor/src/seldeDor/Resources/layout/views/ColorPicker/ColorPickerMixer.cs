/*
 * Lets the user set a colour one channel at a time. The Color property is the single source:
 * slider moves, number entries and the hex entry each build a new Color and assign it. Color's
 * change callback runs ShowColor, which writes all sliders, entries, the preview and the hex text
 * back from it. While ShowColor runs, the updating flag makes the sliders' ValueChanged events be
 * ignored, so values written for display are not fed back into Color. Channels are stored in Color
 * as doubles from 0 to 1 and shown as integers from 0 to 255.
 */
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace seldeDor.Resources.layout.views.ColorPicker
{
    /// <summary>
    /// Mixes a colour: a preview, one slider and number editor per channel (alpha, red, green,
    /// blue; alpha only with EditAlpha) and a hexadecimal editor. Every change updates Color and
    /// every change of Color updates the editors.
    /// </summary>
    public class ColorPickerMixer : ContentView
    {
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(ColorPickerMixer), Color.Black, BindingMode.TwoWay,
            propertyChanged: (bindable, oldVal, newVal) => ((ColorPickerMixer)bindable).ShowColor());

        public Color Color
        {
            get => (Color)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }

        /// <summary>
        /// Changing EditAlpha only hides or shows the alpha row and switches the hex format. An
        /// alpha value already in Color is kept.
        /// </summary>
        public static readonly BindableProperty EditAlphaProperty = BindableProperty.Create(nameof(EditAlpha), typeof(bool), typeof(ColorPickerMixer), true,
            propertyChanged: (bindable, oldVal, newVal) => ((ColorPickerMixer)bindable).ShowColor());

        public bool EditAlpha
        {
            get => (bool)GetValue(EditAlphaProperty);
            set => SetValue(EditAlphaProperty, value);
        }

        /// <summary>
        /// The order A, R, G, B matches the channel index that SetChannel and ShowColor use.
        /// </summary>
        private static readonly string[] channelNames = { "A", "R", "G", "B" };
        private readonly BoxView preview = new BoxView { WidthRequest = 60, HeightRequest = 40 };
        private readonly Frame previewFrame;
        private readonly StackLayout[] rows = new StackLayout[4];
        private readonly Label[] labels = new Label[4];
        private readonly Slider[] sliders = new Slider[4];
        private readonly Entry[] entries = new Entry[4];
        private readonly Entry hexEntry = new Entry { WidthRequest = 120 };
        /// <summary>
        /// This flag is true only while ShowColor is writing the editors.
        /// </summary>
        private bool updating;

        /// <summary>
        /// The getter reads the first label, and the setter applies the same colour to all four
        /// labels.
        /// </summary>
        public Color TextColor
        {
            get => labels[0].TextColor;
            set { foreach (Label label in labels) label.TextColor = value; }
        }

        public Color EditorsColor
        {
            get => hexEntry.TextColor;
            set
            {
                hexEntry.TextColor = value;
                foreach (Entry entry in entries) entry.TextColor = value;
            }
        }

        public Color ColorPreviewBorderColor
        {
            get => previewFrame.BorderColor;
            set => previewFrame.BorderColor = value;
        }

        public double SliderWidth
        {
            get => sliders[0].WidthRequest;
            set { foreach (Slider slider in sliders) slider.WidthRequest = value; }
        }

        public double ARGBEditorsWidth
        {
            get => entries[0].WidthRequest;
            set { foreach (Entry entry in entries) entry.WidthRequest = value; }
        }

        public double ColorEditorWidth
        {
            get => hexEntry.WidthRequest;
            set => hexEntry.WidthRequest = value;
        }

        public ColorPickerMixer()
        {
            previewFrame = new Frame { Padding = 1, HasShadow = false, BorderColor = Color.Black, HorizontalOptions = LayoutOptions.Center, Content = preview };
            var stack = new StackLayout { Spacing = 5 };
            stack.Children.Add(previewFrame);
            for (int i = 0; i < 4; i++)
            {
                // A copy of the loop variable for the lambdas. Capturing i itself would give every
                // handler its final value of 4.
                int channel = i;
                labels[i] = new Label { Text = channelNames[i], WidthRequest = 20, VerticalTextAlignment = TextAlignment.Center, TextColor = Color.Black };
                // The 0 to 255 range makes a slider value equal to the channel byte.
                sliders[i] = new Slider(0, 255, 0) { WidthRequest = 256, VerticalOptions = LayoutOptions.Center };
                entries[i] = new Entry { Keyboard = Keyboard.Numeric, WidthRequest = 65 };
                sliders[i].ValueChanged += (sender, e) =>
                {
                    // Skips the events that ShowColor causes when it sets Value.
                    if (!updating)
                        SetChannel(channel, e.NewValue);
                };
                entries[i].Completed += (sender, e) =>
                {
                    // Only whole numbers from 0 to 255 are accepted. Any other text is replaced by
                    // the current value through ShowColor.
                    if (int.TryParse(entries[channel].Text, out int value) && value >= 0 && value <= 255)
                        SetChannel(channel, value);
                    else
                        ShowColor();
                };
                rows[i] = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { labels[i], sliders[i], entries[i] } };
                stack.Children.Add(rows[i]);
            }
            hexEntry.Completed += (sender, e) =>
            {
                string text = hexEntry.Text?.Trim() ?? string.Empty;
                if (Regex.IsMatch(text, "^#?([0-9A-Fa-f]{6}|[0-9A-Fa-f]{8})$"))
                    Color = Color.FromHex(text);
                else
                    ShowColor();
            };
            stack.Children.Add(hexEntry);
            Content = stack;
            ShowColor();
        }

        /// <summary>
        /// Sets one channel (0 alpha, 1 red, 2 green, 3 blue) to value (0 to 255).
        /// </summary>
        private void SetChannel(int channel, double value)
        {
            // Slider values are doubles, so a dragged channel can be fractional. For example,
            // 127.6 becomes 127.6/255 here. ShowColor then displays 128, but Color keeps the
            // fraction.
            double[] argb = { Color.A, Color.R, Color.G, Color.B };
            argb[channel] = value / 255;
            // Color's constructor takes red, green, blue and then alpha, hence the reordering from
            // the alpha-first array.
            Color = new Color(argb[1], argb[2], argb[3], argb[0]);
        }

        private void ShowColor()
        {
            updating = true;
            Color color = Color;
            double[] argb = { color.A, color.R, color.G, color.B };
            for (int i = 0; i < 4; i++)
            {
                // Example: 0.5 × 255 = 127.5, which Math.Round turns into 128 (ties go to the even
                // number).
                int value = (int)System.Math.Round(argb[i] * 255);
                sliders[i].Value = value;
                entries[i].Text = value.ToString();
            }
            rows[0].IsVisible = EditAlpha;
            preview.Color = color;
            hexEntry.Text = ColorPickerUtils.ToHex(color, EditAlpha);
            updating = false;
        }
    }
}
