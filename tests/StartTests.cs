using System.Collections.ObjectModel;
using System.Linq;
using caltaVo.Resources.layout.pages;
using caltaVo.Resources.layout.util;
using CarouselView.FormsPlugin.Abstractions;
using seldeDor.Resources.layout.views;
using Xamarin.Forms;
using Xunit;

namespace caltaVo.Tests
{
    [Collection("Phone")]
    public class StartTests
    {
        public StartTests(PhoneFixture phone)
        {
        }

        /// <summary>
        /// The welcome page's auto slider moves the header carousel to the structure's next image
        /// (every 8 s while the page shows; the step itself is called here).
        /// </summary>
        [Fact]
        public void HeaderCarouselStepsThroughTheStructureImages()
        {
            var welcome = (WelcomePage)CaltaVo.RootPage.NavigationPage.RootPage;
            var view = (WelcomeViewSix)((Grid)welcome.Content).Children[0];
            CarouselViewControl carousel = Screen.Descendants<CarouselViewControl>(view).Single();
            ObservableCollection<ZalnolixImage> images = view.HeaderImageList;
            Assert.True(images.Count > 1);
            int shown = images.IndexOf(((ObservableCollection<ZalnolixImage>)carousel.ItemsSource).Single());

            view.SliderMoveNext();

            Assert.Same(images[(shown + 1) % images.Count], ((ObservableCollection<ZalnolixImage>)carousel.ItemsSource).Single());
        }
    }
}
