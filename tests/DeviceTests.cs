using System.Linq;
using caltaVo.Resources;
using seldeDor.Resources.layout.menu;
using seldeDor.Resources.layout.pages;
using StandIn;
using valreTo.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace caltaVo.Tests
{
    /// <summary>The app's start on the phone: the launcher's MainActivity.</summary>
    [Collection("Phone")]
    public class DeviceTests
    {
        public DeviceTests(PhoneFixture phone)
        {
        }

        [Fact]
        public void Start_ShowsRootPageWithItsSideMenu()
        {
            Assert.IsType<MainActivity>(Phone.ForegroundActivity);
            RootPage root = Assert.IsType<RootPage>(Application.Current.MainPage);
            Assert.Same(root, CaltaVo.RootPage);
            Assert.IsType<NavigationPage>(root.Detail);

            // The drawer button of the toolbar opens the side menu.
            Assert.True(Phone.Tap(Platform.ShownToolbar.NavigationButton));
            try
            {
                SideMenuRootPage menu = Assert.IsType<SideMenuRootPage>(Platform.ShownMenu);
                string[] rows = Screen.Texts(Platform.GetRenderer(menu).View);
                Assert.Contains("Home", rows);
                Assert.Contains(Translator.Instance["Login"], rows);
                Assert.Equal(Translator.Instance["Settings"], rows.Last());
            }
            finally
            {
                root.IsPresented = false;
            }
        }
    }
}
