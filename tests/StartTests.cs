using System.Collections.ObjectModel;
using System.Linq;
using caltaVo.Resources.layout.pages;
using caltaVo.Resources.layout.pages.startPages;
using caltaVo.Resources.layout.util;
using caltaVo.Resources.layout.views.StartPage;
using CarouselView.FormsPlugin.Abstractions;
using seldeDor.Resources.layout.views;
using Xamarin.Forms;
using Xunit;
using Platform = Xamarin.Forms.Platform.Android.Platform;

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

        /// <summary>The rectangle start view steps through the list it has now, also after a shorter or an empty one replaced it.</summary>
        [Fact]
        public void RectangleHeaderStepsThroughTheCurrentList()
        {
            var view = new WelcomeRectangleView();
            CarouselViewControl carousel = Screen.Descendants<CarouselViewControl>(view).Single();
            var images = new ObservableCollection<ZalnolixImage>(new[] { "a.png", "b.png", "c.png" }.Select(i => new ZalnolixImage { Image = i }));
            view.HeaderImageList = images;
            view.SliderMoveNext();
            view.SliderMoveNext();

            view.HeaderImageList = new ObservableCollection<ZalnolixImage> { images[0], images[1] };
            view.SliderMoveNext();
            Assert.Same(images[1], ((ObservableCollection<ZalnolixImage>)carousel.ItemsSource).Single());

            view.HeaderImageList = new ObservableCollection<ZalnolixImage>();
            view.SliderMoveNext();
            Assert.Same(images[1], ((ObservableCollection<ZalnolixImage>)carousel.ItemsSource).Single());
        }

        /// <summary>The welcome page hands a header video to its view; a tile whose item has a page but no tab item opens that page.</summary>
        [Fact]
        public void WelcomePageShowsAVideoAndATileWithoutTabItem()
        {
            var welcome = (WelcomePage)CaltaVo.RootPage.NavigationPage.RootPage;
            var view = (WelcomeViewSix)((Grid)welcome.Content).Children[0];
            string video = view.HeaderVideo;
            ZenmeDorMenuItem tile = welcome.MenuItem6;
            var page = new ContentPage { Title = "Ohne Kachel" };
            try
            {
                welcome.HeaderVideo = "http://127.0.0.1/film.mp4";
                Assert.Equal(("http://127.0.0.1/film.mp4", false), (view.HeaderVideo, view.IsMediaEnded));

                welcome.MenuItem6 = new ZenmeDorMenuItem { Page = page };
                welcome.OpenView(6);
                Screen.WaitFor(() => Platform.ShownPage == page, "Seite der Kachel");
            }
            finally
            {
                Screen.Back(p => p is WelcomePage);
                welcome.MenuItem6 = tile;
                view.HeaderVideo = video;
                welcome.OpenView(0);
            }
        }

        /// <summary>The circle start page's button panel starts below the header and ends at the page's bottom.</summary>
        [Fact]
        public void CircleStartPageButtonsEndAtTheBottom()
        {
            var page = Screen.Show(new StartPageCircleImage());
            try
            {
                var layout = (RelativeLayout)page.Content;
                Rectangle panel = Screen.Descendants<WelcomeViewSix>(page).Single().Bounds;
                Assert.True(layout.Height > 0);
                Assert.Equal(layout.Height, panel.Bottom, 3);
            }
            finally
            {
                Screen.Close(page);
            }
        }
    }
}
