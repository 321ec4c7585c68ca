using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using Xunit.Abstractions;

namespace caltaVo.Tests
{
    [Collection("Phone")]
    public class StartTests
    {
        readonly PhoneFixture phone;
        readonly ITestOutputHelper output;

        public StartTests(PhoneFixture phone, ITestOutputHelper output)
        {
            this.phone = phone;
            this.output = output;
        }

        [Fact]
        public void Smoke()
        {
            output.WriteLine(Application.Current?.MainPage?.GetType().FullName);
            output.WriteLine(Platform.ShownPage?.GetType().FullName + " " + Platform.ShownPage?.Title);
            output.WriteLine(string.Join("\n", StandIn.Phone.LogLines));
            output.WriteLine(string.Join(",", Plugin.FirebasePushNotification.CrossFirebasePushNotification.Current.SubscribedTopics));
            Assert.True(CaltaVo.IsInitialized);
        }
    }
}
