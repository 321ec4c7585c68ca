/*
 * Builds a page whose only content is a stack layout holding the label "Page 8".
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace caltaVo.Tests
{
    public class Page8 : ContentPage
    {
        public Page8()
        {
            var layout = new StackLayout();
            layout.Children.Add(new Label { Text = "Page 8" });
            Content = layout;
        }
    }
}
