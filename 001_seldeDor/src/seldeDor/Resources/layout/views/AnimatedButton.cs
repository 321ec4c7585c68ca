/*
 * A tappable content view that shows an optional image stacked above an optional text label. A tap
 * anywhere on the view runs a lazily created command, which starts a short shrink-and-restore
 * animation, raises Clicked and then executes the bound Command with CommandParameter. The visual
 * tree is built from the current property values in the constructor and rebuilt each time the
 * parent is set. No property-changed callbacks are registered, so later changes to Image or Text
 * show up only on the next rebuild. A single CachedImage instance is reused across rebuilds.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Command = Xamarin.Forms.Command;
using Layout = Xamarin.Forms.Layout;

namespace seldeDor.Resources.layout.views
{
    public class AnimatedButton : ContentView
    {
        /// <summary>
        /// Backing field for ToogleCommand, filled on first read so the tap recognizer always gets
        /// the same command instance.
        /// </summary>
        private ICommand toggleCommand;
        /// <summary>
        /// Created once in Initialize; each rebuild only reassigns its Source and options instead
        /// of creating a new image.
        /// </summary>
        private CachedImage toggleImage;

        public AnimatedButton()
        {
            Initialize();
        }

        public event EventHandler Clicked;

        /// <summary>
        /// Steps run in order: Animation returns at its first await, so Clicked subscribers and the
        /// bound Command run while the scale is still in progress. Clicked is raised with null
        /// event args.
        /// </summary>
        public ICommand ToogleCommand => toggleCommand ?? (toggleCommand = new Command(() =>
                                                  {
                                                      Animation(this);
                                                      Clicked?.Invoke(this,
                                                          null);

                                                      if (Command != null) Command.Execute(CommandParameter);
                                                  }));

        public static readonly BindableProperty CommandProperty = BindableProperty.Create("Command", typeof(ICommand),
            typeof(ToggleButton));

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create("CommandParameter",
            typeof(object), typeof(ToggleButton));

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        public static readonly BindableProperty UnCheckedImageProperty = BindableProperty.Create("Image",
            typeof(ImageSource), typeof(ToggleButton));

        public ImageSource Image
        {
            get => (ImageSource)GetValue(UnCheckedImageProperty);
            set => SetValue(UnCheckedImageProperty, value);
        }

        public static readonly BindableProperty TextProperty = BindableProperty.Create("Text",
            typeof(string), typeof(ToggleButton));

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public static readonly BindableProperty TextSizeProperty = BindableProperty.Create("TextSize",
            typeof(double), typeof(ToggleButton), 15.0);

        public double TextSize
        {
            get => (double)GetValue(TextSizeProperty);
            set => SetValue(TextSizeProperty, value);
        }

        public static readonly BindableProperty TextFontAttributeProperty = BindableProperty.Create(
            "TextFontAttribute",
            typeof(FontAttributes), typeof(ToggleButton));

        public FontAttributes TextFontAttribute
        {
            get => (FontAttributes)GetValue(TextFontAttributeProperty);
            set => SetValue(TextFontAttributeProperty, value);
        }

        private void Initialize()
        {
            toggleImage = new CachedImage();

            // The recognizer sits on the whole view, so taps on the image, the label or empty
            // space all trigger the command.
            GestureRecognizers.Add(new TapGestureRecognizer { Command = ToogleCommand });

            // Uses only values present during construction, so Image and Text may still be unset
            // and the layout can come out empty.
            Content = CreateLayout();
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            // Rebuilding here picks up properties assigned after construction; each call replaces
            // Content with a new StackLayout and Label.
            Content = CreateLayout();
        }

        /// <summary>
        /// Timing: 50 ms shrink to 0.9, a 100 ms hold, then 50 ms back to 1, about 200 ms in all.
        /// </summary>
        private static async void Animation(BindableObject bindable)
        {
            var toggleButton = (AnimatedButton)bindable;

            await toggleButton.ScaleTo(0.9, 50, Easing.Linear);
            await Task.Delay(100);
            await toggleButton.ScaleTo(1, 50, Easing.Linear);
        }

        private Layout CreateLayout()
        {
            var layout = new StackLayout
            {
                BackgroundColor = BackgroundColor,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
                Orientation = StackOrientation.Vertical,
            };

            // The image is added first, so in this vertical stack it sits above the text. With
            // Image set and Text empty, only the image appears.
            if (Image != null)
            {
                toggleImage.Source = Image;
                toggleImage.VerticalOptions = LayoutOptions.Center;
                toggleImage.HorizontalOptions = LayoutOptions.Center;

                layout.Children.Add(toggleImage);
            }

            // A null or empty Text adds no label at all, rather than an empty one.
            if (!string.IsNullOrEmpty(Text))
            {
                var toggleText = new Label
                {
                    BackgroundColor = BackgroundColor,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    FontAttributes = TextFontAttribute,
                    FontSize = TextSize,
                    Text = Text
                };

                layout.Children.Add(toggleText);
            }

            return layout;
        }
    }
}
