/*
 * Builds a square start-page tile: a background image filling the tile, an icon centred on it and
 * a white label along the bottom edge, all placed in a RelativeLayout. A tap anywhere on the
 * layout fades the icon out over 300 ms, raises Tapped with the item's NavigateType, then fades
 * the icon back in. The icon and label ignore input, so taps reach the layout.
 */
using System;
using Xamarin.Forms;

using caltaVo.Resources.layout.util;

namespace caltaVo.Resources.layout.views.StartPage
{
    public class WelcomeSquarePageWidgetView : ContentView
    {
        public event EventHandler<Type> Tapped;

        public WelcomeSquarePageWidgetView(WelcomeSquarePageItem square)
        {
            // With a null item the constructor returns before Content is set, so the view stays
            // empty and Tapped is never raised.
            if (square == null)
                return;


            var layout = new RelativeLayout();



            var iconImage = new Image { Source = new FileImageSource { File = square.IconImage }, InputTransparent = true };

            // TapGesture to change page
            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += async (s, e) =>
            {
                // Copying the event to a local keeps the null check and the call on the same
                // handler list; without subscribers no fade runs.
                var handler = Tapped;
                if (handler != null)
                {
                    await iconImage.FadeTo(.0, 300).ConfigureAwait(true);
                    handler(this, square.NavigateType);
                    await iconImage.FadeTo(1, 300).ConfigureAwait(true);
                }
            };
            layout.GestureRecognizers.Add(tapGestureRecognizer);

            var backgroundImage = new Image { Source = new FileImageSource { File = square.BackgroundImage }, InputTransparent = false, Aspect = Aspect.AspectFill };





            layout.Children.Add(backgroundImage,
            Constraint.Constant(.0), //x-position 
            Constraint.Constant(.0), //y-position 
            Constraint.RelativeToParent((parent) => parent.Width), // Width is same as the parent width 
            Constraint.RelativeToParent((parent) => parent.Height)); //Height is same as the parent height 


            // The icon is half the shorter parent side and centred; for a 200x100 parent it is
            // 50x50 at x 75, y 25.
            layout.Children.Add(iconImage,
		            Constraint.RelativeToParent(parent => parent.Width / 2 - iconImage.Width / 2),
		            Constraint.RelativeToParent(parent => parent.Height / 2 - iconImage.Height / 2),
		            Constraint.RelativeToParent(parent => parent.Width > parent.Height ? parent.Height * .5 : parent.Width * .5),
		            Constraint.RelativeToParent(parent => parent.Width > parent.Height ? parent.Height * .5 : parent.Width * .5));
		
            // Centring reads the icon's own size, known only after measuring, so a size change
            // forces the positions to be recomputed.
            iconImage.SizeChanged += (sender, e) => layout.ForceLayout();

            var label = new Label { Text = square.Text, XAlign = Xamarin.Forms.TextAlignment.Center, InputTransparent = true, TextColor = Color.White, FontFamily = Device.OnPlatform("AvenirNextCondensed-Bold", "sans-serif-condensed", null) };

            // The label's top sits 30 units above the tile's bottom and spans the full width.
            layout.Children.Add(label,
                Constraint.Constant(.0),
                Constraint.RelativeToParent(parent => parent.Height - 30),
                Constraint.RelativeToParent(parent => parent.Width),
                Constraint.RelativeToParent(parent => parent.Height));



            Content = layout;
        }

    }
}
