/*
 * A tappable image that flips Checked on each tap and shows CheckedImage or UnCheckedImage to
 * match. Changing Checked or either image source triggers UpdateImage, so the picture follows
 * bindings as well as taps. Checked binds two-way by default, so a tap is passed back to the bound
 * source.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace seldeDor.Resources.layout.views
{
    /// <summary>
    /// An image that toggles Checked on each tap and then shows CheckedImage or UnCheckedImage.
    /// With Animate set, a tap also shrinks and restores the image briefly.
    /// </summary>
    public class ToggleButton : ContentView
    {
        /// <summary>
        /// The property-changed callback runs only when the value actually changes, so setting the
        /// same value does not touch the image.
        /// </summary>
        public static readonly BindableProperty CheckedProperty = BindableProperty.Create(nameof(Checked), typeof(bool), typeof(ToggleButton), false, BindingMode.TwoWay,
            propertyChanged: (bindable, oldVal, newVal) => ((ToggleButton)bindable).UpdateImage());

        public bool Checked
        {
            get => (bool)GetValue(CheckedProperty);
            set => SetValue(CheckedProperty, value);
        }

        public static readonly BindableProperty AnimateProperty = BindableProperty.Create(nameof(Animate), typeof(bool), typeof(ToggleButton), false);

        public bool Animate
        {
            get => (bool)GetValue(AnimateProperty);
            set => SetValue(AnimateProperty, value);
        }

        public static readonly BindableProperty CheckedImageProperty = BindableProperty.Create(nameof(CheckedImage), typeof(ImageSource), typeof(ToggleButton), null,
            propertyChanged: (bindable, oldVal, newVal) => ((ToggleButton)bindable).UpdateImage());

        public ImageSource CheckedImage
        {
            get => (ImageSource)GetValue(CheckedImageProperty);
            set => SetValue(CheckedImageProperty, value);
        }

        public static readonly BindableProperty UnCheckedImageProperty = BindableProperty.Create(nameof(UnCheckedImage), typeof(ImageSource), typeof(ToggleButton), null,
            propertyChanged: (bindable, oldVal, newVal) => ((ToggleButton)bindable).UpdateImage());

        public ImageSource UnCheckedImage
        {
            get => (ImageSource)GetValue(UnCheckedImageProperty);
            set => SetValue(UnCheckedImageProperty, value);
        }

        private readonly Image image = new Image { Aspect = Aspect.AspectFit };

        public ToggleButton()
        {
            var tap = new TapGestureRecognizer();
            // Checked flips before the animation starts, so the image swaps at once. With Animate
            // the image shrinks to 80 % and grows back, about 200 ms in all.
            tap.Tapped += async (sender, e) =>
            {
                Checked = !Checked;
                if (Animate)
                {
                    await image.ScaleTo(0.8, 100);
                    await image.ScaleTo(1, 100);
                }
            };
            GestureRecognizers.Add(tap);
            Content = image;
        }

        private void UpdateImage()
        {
            // Without an image for the current state, Source becomes null and nothing is shown.
            image.Source = Checked ? CheckedImage : UnCheckedImage;
        }
    }
}
