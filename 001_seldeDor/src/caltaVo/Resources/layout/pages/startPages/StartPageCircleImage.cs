/*
 * Builds a start page on one RelativeLayout whose children are all positioned by constraints
 * relative to the page size. The top 30% of the height is a header made of a dimmed background
 * photo. A dome image, a centred face image and two icons sit on or just below the header's bottom
 * edge. The rest of the page is filled by a WelcomeViewSix with its header hidden and six silver
 * buttons. The face's position depends on its own size, so a size change forces the layout to run
 * again.
 */
using Xamarin.Forms;
using seldeDor.Resources.layout.views;

namespace caltaVo.Resources.layout.pages.startPages
{
    public class StartPageCircleImage : ContentPage
    {
        public StartPageCircleImage()
        {
            BackgroundColor = Color.White;

            // Fraction of the parent height taken by the header; every header-relative constraint
            // multiplies by it, e.g. a parent 800 high puts the header edge at y = 240.
            double headerHight = 0.3;

            var subview = new WelcomeViewSix
            {
                IsHeaderVisible = false,
                IsButton1Visible = true,
                Button1BackgroundColor = Color.Silver,
                IsButton2Visible = true,
                Button2BackgroundColor = Color.Silver,
                IsButton3Visible = true,
                Button3BackgroundColor = Color.Silver,
                IsButton4Visible = true,
                Button4BackgroundColor = Color.Silver,
                IsButton5Visible = true,
                Button5BackgroundColor = Color.Silver,
                IsButton6Visible = true,
                Button6BackgroundColor = Color.Silver
            };
            // The photo at 0.8 opacity is overlaid by the half-alpha black box below, darkening
            // the header.
            var background = new Image { Source = new FileImageSource { File = "southmountain.jpg" }, Aspect = Aspect.AspectFill, Opacity = 0.8, IsOpaque = true };
            var backgroundColorView = new BoxView { Color = Color.Black.MultiplyAlpha(0.5) };

            var face = new Image { Aspect = Aspect.AspectFill, Source = new FileImageSource { File = "face.png" } };
            var dome = new Image { Aspect = Aspect.AspectFill, Source = new FileImageSource { File = "dome.png" } };
            var chat = new Image { Source = new FileImageSource { File = "chat.png" } };
            var pin = new Image { Source = new FileImageSource { File = "pindrop.png" } };

            var externalBlockLayout = new RelativeLayout { HeightRequest = 100 };

            // Children added later are drawn over earlier ones, so this order stacks the dimming
            // box above the photo and the face above the dome.
            externalBlockLayout.Children.Add(
                background,
                Constraint.Constant(0),
                Constraint.Constant(0),
                Constraint.RelativeToParent(parent => parent.Width),
                Constraint.RelativeToParent(parent => parent.Height* headerHight));

            externalBlockLayout.Children.Add(
                backgroundColorView,
                Constraint.Constant(0),
                Constraint.Constant(0),
                Constraint.RelativeToParent(parent => parent.Width),
                Constraint.RelativeToParent(parent => parent.Height * headerHight));

            // Starts 10 left of the parent and is 10 wider, so it spans x -10 to W. It is 75 high,
            // starting 50 above the header edge, e.g. y 190 to 265 when the height is 800.
            externalBlockLayout.Children.Add(
                dome,
                Constraint.Constant(-10),
                Constraint.RelativeToParent(parent => parent.Height*headerHight-50),
                Constraint.RelativeToParent(parent => parent.Width+10),
                Constraint.Constant(75));

            // Square icon 15% of the width, inset 5% from the left, top on the header edge; width
            // 400 gives x = 20 and size 60.
            externalBlockLayout.Children.Add(
                chat,
                Constraint.RelativeToParent(parent => parent.Width * 0.05),
                Constraint.RelativeToParent(parent => parent.Height * headerHight),
                Constraint.RelativeToParent(parent => parent.Width * 0.15),
                Constraint.RelativeToParent(parent => parent.Width * 0.15));

            // Mirrors the chat icon: x = 0.95W - 0.15W = 0.8W, so a width of 400 places it from
            // 320 to 380.
            externalBlockLayout.Children.Add(
                pin,
                Constraint.RelativeToParent(parent => parent.Width * 0.95 - parent.Width * 0.15),
                Constraint.RelativeToParent(parent => parent.Height * headerHight),
                Constraint.RelativeToParent(parent => parent.Width * 0.15),
                Constraint.RelativeToParent(parent => parent.Width * 0.15));

            // Centres the face on its own current size, a square half the page width. Its middle
            // sits 25 above the header edge.
            externalBlockLayout.Children.Add(
                face,
                Constraint.RelativeToParent(parent => (parent.Width / 2) - (face.Width / 2)),
                Constraint.RelativeToParent(parent => parent.Height * headerHight - face.Height/2-25),
                Constraint.RelativeToParent(parent => parent.Width*0.5),
                Constraint.RelativeToParent(parent => parent.Width*0.5));

            // Placed at 0.3 of the height, matching headerHight, and as high as the rest of the
            // page.
            externalBlockLayout.Children.Add(
                subview,
                xConstraint: Constraint.Constant(0),
                yConstraint: Constraint.RelativeToParent(parent => (parent.Height * headerHight)),
                widthConstraint: Constraint.RelativeToParent(parent => (parent.Width)),
                heightConstraint: Constraint.RelativeToParent(parent => (parent.Height * 0.7))
            );

            // The face's x and y read face.Width and face.Height. Re-running the layout once the
            // face is sized reapplies those constraints with the real values.
            face.SizeChanged += (sender, e) => externalBlockLayout.ForceLayout();

            Content = externalBlockLayout;
        }
    }
}
