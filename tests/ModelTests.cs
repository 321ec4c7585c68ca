/*
 * Checks three client building blocks without the phone: JSON contracts read and written through
 * DeSerializeJson and JSONContent, a collection that forwards its items' property changes, and the
 * colour template's derived shades. Each test builds its own objects and shares no state with the
 * others. The Hex and Channel helpers turn each Color into an #AARRGGBB string, so the expected
 * shades can be compared as text.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using seldeDor.JSON;
using seldeDor.utils;
using Xamarin.Forms;
using Xunit;

namespace caltaVo.Tests
{
    /// <summary>The base types every job rests on: JSON contracts, item-tracking collections, the colour template.</summary>
    public class ModelTests
    {
        [Fact]
        public void Json_RoundTripKeepsDataMemberNamesAndReadsServerCasing()
        {
            // A standard OAuth2 server sends lower-case names; the client's members are Access_token etc.
            JSON_ResponseOAuth2Token token = JSON_ResponseOAuth2Token.DeSerializeJson(
                "{\"access_token\":\"abc\",\"token_type\":\"Bearer\",\"expires_in\":3600,\"refresh_token\":\"r1\"}", out string error);
            Assert.Null(error);
            // The server's lower-case names land in the capitalised members.
            Assert.Equal("abc", token.Access_token);
            Assert.Equal(3600, token.Expires_in);

            // Reading JSONContent back checks that the capitalised names the client writes are
            // also accepted when read.
            JSON_ResponseOAuth2Token again = JSON_ResponseOAuth2Token.DeSerializeJson(token.JSONContent, out error);
            Assert.Null(error);
            Assert.Equal("Bearer", again.Token_type);
            Assert.Equal("r1", again.Refresh_token);
            // JSONContent writes the members' own capitalised names, not the lower-case form the
            // server sent.
            Assert.Contains("\"Access_token\":\"abc\"", token.JSONContent);

            var wrapped = JSON_BaseResponse<JSON_AppStructure>.DeSerializeJson("{\"ResultCode\":7,\"Message\":\"fehlt\"}", out error);
            // The numeric code 7 is expected to map to DataNotFound; code and message are read
            // even though no data part is present.
            Assert.Equal(RestServiceResultCode.DataNotFound, wrapped.ResultCode);
            Assert.Equal("fehlt", wrapped.Message);

            // A notification without an end is read back without one.
            var notification = new caltaVo.JSON.JSON_NotificationRequest { Title = "Hallo" };
            Assert.Null(caltaVo.JSON.JSON_NotificationRequest.DeSerializeJson(notification.JSONContent, out error).TerminationDate);
        }

        [Theory]
        [InlineData("")]
        [InlineData("{kein json")]
        public void Json_InvalidInputGivesNullAndAnErrorInsteadOfThrowing(string json)
        {
            // Both an empty string and a cut-off object return null together with a non-empty
            // error text instead of an exception.
            Assert.Null(JSON_ResponseOAuth2Token.DeSerializeJson(json, out string error));
            Assert.False(string.IsNullOrEmpty(error));
        }

        [Fact]
        public void ObservableCollectionEx_ReportsItemChangesOnlyWhileTheItemIsIn()
        {
            var first = new ZalnolixPushItem("a");
            var second = new ZalnolixPushItem("b");
            var items = new ObservableCollectionEx<ZalnolixPushItem>(new[] { first });
            var seen = new List<(object, string)>();
            items.ItemPropertyChanged += (sender, args) => seen.Add((sender, args.PropertyName));

            first.Subscribed = false;
            items.Add(second);
            second.Name = "B";
            items[0] = new ZalnolixPushItem("c");
            first.Subscribed = true;
            items.Remove(second);
            second.Description = "weg";

            // Trace: first's change counts while it is in the collection, and second's Name change
            // counts after Add. Replacing index 0 with "c" takes first out, so its later change is
            // not reported, and neither is second's after Remove. That leaves exactly these two
            // entries, in this order.
            Assert.Equal(new List<(object, string)> { (first, nameof(ZalnolixPushItem.Subscribed)), (second, nameof(ZalnolixPushItem.Name)) }, seen);
        }

        [Fact]
        public void ColorTemplate_AutoCalculateStepsTowardWhiteAndNotifies()
        {
            var colors = new ColorTemplate();
            var changed = new List<string>();
            ((INotifyPropertyChanged)colors).PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            // In the expected shades, red runs 0x08, 0x39 (57), 0x7B (123), 0xBD (189), 0xFF
            // (255). From the second shade on, the distance to white is split into three equal
            // steps of 66, and the fifth shade is pure white.
            colors.ChangeColorAutoCalculate(Color.FromHex("#08296B"));

            Assert.Equal(new[] { "#FF08296B", "#FF395489", "#FF7B8DB0", "#FFBDC6D8", "#FFFFFFFF" },
                new[] { colors.MainColor, colors.SecondaryColor, colors.ThirdColor, colors.FourthColor, colors.FifthColor }.Select(Hex));
            Assert.Contains(nameof(ColorTemplate.MainColor), changed);
            Assert.Contains(nameof(ColorTemplate.FifthColor), changed);
        }

        /// <summary>#AARRGGBB with each channel rounded (Color.ToHex truncates).</summary>
        static string Hex(Color c) => string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", Channel(c.A), Channel(c.R), Channel(c.G), Channel(c.B));

        /// <summary>
        /// For example, 0.2235 * 255 = 56.99 rounds to 57 (0x39), where the cast alone would give
        /// 56.
        /// </summary>
        static int Channel(double value) => (int)System.Math.Round(value * 255);
    }
}
