/*
 * Builds a tappable card: a rounded, shadowed Frame holding a two-row grid, with the image in a
 * star row that takes the remaining height and the caption in an auto-sized row below it. Each
 * bindable property's change callback pushes its new value straight into the frame, image or
 * label, so those child views must already exist when a property changes. The background colour
 * also sets the caption colour through GetWritingColorBasedBackground. Taps on the frame are
 * forwarded as Clicked, with the card as sender.
 */
using System;
using FFImageLoading.Forms;
using seldeDor.utils;
using Xamarin.Forms;

namespace caltaVo.Resources.layout.views.custom
{
    /// <summary>
    /// A card-shaped tile: the image fills the card above its caption. Same API as
    /// CustomCircleImageButton; a tap raises Clicked.
    /// </summary>
    public class CustomCardView : ContentView
    {
        public event EventHandler Clicked;

        /// <summary>
        /// This callback runs only on a change, so the default Green is never passed through it;
        /// the constructor applies that colour to the frame and caption itself.
        /// </summary>
        public static BindableProperty ButtonBackgroundColorProperty = BindableProperty.Create(nameof(ButtonBackgroundColor), typeof(Color), typeof(CustomCardView), Color.Green, BindingMode.OneWay, null, (bindable, oldVal, newVal) =>
        {
            var card = (CustomCardView)bindable;
            card.frame.BackgroundColor = (Color)newVal;
            card.label.TextColor = ((Color)newVal).GetWritingColorBasedBackground();
        });

        public Color ButtonBackgroundColor
        {
            get { return (Color)GetValue(ButtonBackgroundColorProperty); }
            set { SetValue(ButtonBackgroundColorProperty, value); }
        }

        /// <summary>
        /// A file name, path or URI string for the CachedImage.
        /// </summary>
        public static BindableProperty ImageProperty = BindableProperty.Create(nameof(Image), typeof(string), typeof(CustomCardView), string.Empty, BindingMode.OneWay, null, (bindable, oldVal, newVal) =>
        {
            ((CustomCardView)bindable).image.Source = (string)newVal;
        });

        public string Image
        {
            get { return (string)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }

        public static BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(CustomCardView), string.Empty, BindingMode.OneWay, null, (bindable, oldVal, newVal) =>
        {
            ((CustomCardView)bindable).label.Text = (string)newVal;
        });

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// Caller-defined number for telling cards apart in a shared Clicked handler.
        /// </summary>
        public static BindableProperty TagProperty = BindableProperty.Create(nameof(Tag), typeof(int), typeof(CustomCardView), 0);

        public int Tag
        {
            get { return (int)GetValue(TagProperty); }
            set { SetValue(TagProperty, value); }
        }

        private readonly Frame frame;
        private readonly CachedImage image;
        private readonly Label label;

        public CustomCardView()
        {
            // AspectFit keeps the whole image visible inside the star row, with empty bands on the
            // sides where the proportions differ, plus a 10-unit margin all round.
            image = new CachedImage { Aspect = Aspect.AspectFit, Margin = new Thickness(10) };
            label = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                Margin = new Thickness(2, 0, 2, 5)
            };
            // RowSpacing 0 places the caption directly under the image row.
            var grid = new Grid { RowSpacing = 0 };
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.Children.Add(image, 0, 0);
            grid.Children.Add(label, 0, 1);

            // Padding 0 lets the grid reach the frame's rounded edges. The frame's BackgroundColor
            // is the card colour the user sees.
            frame = new Frame
            {
                Padding = 0,
                Margin = 5,
                CornerRadius = 10,
                HasShadow = true,
                BackgroundColor = ButtonBackgroundColor,
                Content = grid
            };
            // Repeats the property callback's caption colouring for the initial colour, which
            // never triggers that callback.
            label.TextColor = ButtonBackgroundColor.GetWritingColorBasedBackground();
            var tap = new TapGestureRecognizer();
            // The card, not the frame, is passed as sender, so a shared handler can cast it and
            // read Tag. The tap's own EventArgs are passed on unchanged.
            tap.Tapped += (sender, e) => Clicked?.Invoke(this, e);
            frame.GestureRecognizers.Add(tap);
            Content = frame;
        }
    }
}
