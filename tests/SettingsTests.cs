using System.Globalization;
using Xunit;

namespace caltaVo.Tests
{
    /// <summary>CaltaVoSettings: the server addresses it composes and the choices it stores on the phone.</summary>
    [Collection("Phone")]
    public class SettingsTests
    {
        public SettingsTests(PhoneFixture phone)
        {
        }

        [Fact]
        public void AddressesFollowTheGivenBaseOrTheLiveServer()
        {
            var settings = new CaltaVoSettings { OAuthLoginServerUserBase = "http://h/zalnolixAppUser", OAuthLoginServerDeviceBase = "http://d/zalnolixAppUser" };
            Assert.Equal("http://h/zalnolixAppUser/public/password.php/access_token", settings.OAuthLoginServerUserPassword);
            Assert.Equal("http://d/zalnolixAppUser/public/password.php/access_token", settings.OAuthLoginServerDevicePassword);
            Assert.Equal("http://h/zalnolixAppUser/public/passwordChange.php/changePassword", settings.OAuthPasswordChangeLogin);
            Assert.Equal("http://h/zalnolixAppUser/REST/", settings.OAuthServerResourcesUser);
            Assert.Equal("http://d/zalnolixAppUser/REST/NotificationMessages.aspx", settings.NotificationMessagesTap);

            settings.OAuthLoginServerUserPassword = "/eigener/pfad";
            Assert.Equal("http://h/zalnolixAppUser/eigener/pfad", settings.OAuthLoginServerUserPassword);

            // An empty base counts as unset: the live server's folder is used.
            settings.OAuthLoginServerDeviceBase = string.Empty;
            Assert.EndsWith("/zalnolixAppUser/REST/", settings.OAuthServerResourcesDevice);
            Assert.StartsWith("https://", settings.OAuthServerResourcesDevice);
        }

        [Fact]
        public void ChoicesAreStoredAndReadByTheNextSettings()
        {
            var first = new CaltaVoSettings();
            bool push = first.IsPushServiceOn;
            CultureInfo culture = first.CultureInfo;
            try
            {
                first.IsPushServiceOn = !push;
                first.RememberMe = false;
                first.CultureInfo = new CultureInfo("en-US");

                var next = new CaltaVoSettings();
                Assert.Equal(!push, next.IsPushServiceOn);
                Assert.False(next.RememberMe);
                Assert.Equal("en-US", next.CultureInfo.Name);
            }
            finally
            {
                first.IsPushServiceOn = push;
                first.RememberMe = true;
                first.CultureInfo = culture;
            }
        }
    }
}
