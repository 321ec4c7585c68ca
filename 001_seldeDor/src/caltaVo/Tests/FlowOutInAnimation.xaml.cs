using System;
using System.Threading.Tasks;
using TouchTracking;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace caltaVo.Tests
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FlowOutInAnimation : ContentPage
    {
        string currentImage;
        TouchEffect touchEffect = new TouchEffect();

        string image1 = "southmountain";
        string image2 = "vendingbg";

        public FlowOutInAnimation()
        {
            InitializeComponent();
            XAML_Image.Source = image1;
            XAML_Image2.Source = image2;

            // XAML_Image is declared after XAML_Image2 in the grid, so it draws on top and is the
            // picture shown first.
            XAML_Image.Opacity = 1;
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();

            if (Parent == null)
                return;

            // Removing it first keeps a page added to the same parent again from leaving a second
            // TouchEffect there.
            Parent.Effects.Remove(touchEffect);

            // Add the TouchEffect to the parent's Effects collection
            Parent.Effects.Add(touchEffect);

            // Subscribe to the event in the TouchEffect class
            touchEffect.TouchAction -= OnTouchEffectTouchAction;
            touchEffect.TouchAction += OnTouchEffectTouchAction;

        }


        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            TranslateTo(XAML_Image, XAML_Image2);
        }

        /// <summary>
        /// Fades out over 4 s, swaps between image1 and image2, then fades back in over 4 s.
        /// currentImage starts null, so the first swap sets image1.
        /// </summary>
        async Task FadeAsync(Image image)
        {
            await image.FadeTo(0, 4000).ConfigureAwait(true);

            //set new image
            if (currentImage == image1)
            {
                image.Source = image2;
                currentImage = image2;
            }
            else
            {
                image.Source = image1;
                currentImage = image1;
            }

            //animate to show image
            await image.FadeTo(1, 4000).ConfigureAwait(true);
        }


        async Task TranslateTo(Image image, Image image2)
        {

            // A zero offset means XAML_Image is currently the visible picture.
            if (image.TranslationX == 0)
            {
                //Diese sequenz wird jedesmal ausgeführt wenn XAML_Image in das 1Fens kommt
                await image2.TranslateTo(image2.Width, 0, 0);

                // This call is not awaited, so both slides run together. Both last 1500 ms, so
                // awaiting the second covers both.
                image.TranslateTo(-image.Width, 0, 1500);
                await image2.TranslateTo(0, 0, 1500);
            }
            else
            {
                //Diese sequenz wird jedesmal ausgeführt wenn Bild2 im 1Fens kommt
                await image.TranslateTo(image2.Width, 0, 0);

                image2.TranslateTo(-image.Width, 0, 1500);
                await image.TranslateTo(0, 0, 1500);
            }

        }

        private void SwipeGestureRecognizer_Swiped(object sender, SwipedEventArgs e)
        {
            TranslateTo(XAML_Image, XAML_Image2);
        }

        void OnTouchEffectTouchAction(object sender, TouchActionEventArgs args)
        {
        }
    }
}
