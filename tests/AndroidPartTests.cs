/*
 * Checks the Android pieces the shared code reaches through Xamarin.Forms. Each dependency service
 * must resolve to its Android class, and the locale service must follow the phone's Java locale.
 * Each custom view must get its Android renderer, which then follows the element's colours and
 * touches. The web view renderer must load with the device token and inject the page functions,
 * and the finger paint view and the touch effect must turn strokes into drawing and touch events.
 * Tests show a page through Screen, act on its native views through Platform and Phone, close it
 * in finally and share the "Phone" collection's fixture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.Views;
using caltaVo.DependencyServices;
using caltaVo.Resources.layout.views.custom;
using seldeDor.DependencyServices;
using seldeDor.Resources.layout.pages;
using seldeDor.Resources.layout.views;
using seldeDor.Resources.layout.views.custom;
using SkiaSharp;
using StandIn;
using TouchTracking;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using AWebView = Android.Webkit.WebView;
using View = Android.Views.View;

namespace caltaVo.Tests
{
    [Collection("Phone")]
    public class AndroidPartTests
    {
        readonly PhoneFixture phone;

        public AndroidPartTests(PhoneFixture phone)
        {
            this.phone = phone;
        }

        // Device id, toast, file save, database path and close app are each a job's own test (AndroidJobTests).
        [Fact]
        public void ServicesResolveToTheAndroidOnesAndTheLocaleFollowsThePhone()
        {
            // Each Get must return the Android class itself, not just any implementation of the
            // interface.
            Assert.IsType<seldeDor.Droid.DependencyServices.AudioManager_Android>(DependencyService.Get<IAudioManager>());
            Assert.IsType<seldeDor.Droid.DependencyServices.DatabaseConnection_Android>(DependencyService.Get<IDatabaseConnection>());
            Assert.IsType<seldeDor.Droid.DependencyServices.DisplayMessage_Android>(DependencyService.Get<IDisplayMessage>());
            Assert.IsType<seldeDor.Droid.DependencyServices.FileManagment_Android>(DependencyService.Get<IZalnolix_FileManagment>());
            Assert.IsType<seldeDor.Droid.DependencyServices.IdentifierForDevice_Android>(DependencyService.Get<IIdentifierForDevice>());
            Assert.IsType<seldeDor.Droid.DependencyServices.ZalnolixNFC>(DependencyService.Get<INFC>());
            Assert.IsType<caltaVo.Droid.DependencyServices.CloseApplication_Android>(DependencyService.Get<ICloseApplication>());
            ILocalize localize = DependencyService.Get<ILocalize>();
            Assert.IsType<caltaVo.Droid.DependencyServices.Localize_Android>(localize);

            Java.Util.Locale phoneLocale = Java.Util.Locale.Default;
            CultureInfo culture = CultureInfo.CurrentCulture;
            try
            {
                // Android's "gsw_CH" and "ms_MY" have no .NET culture of that name.
                Java.Util.Locale.Default = new Java.Util.Locale("gsw", "CH");
                // The service therefore maps gsw_CH to de-CH, while ms_MY falls back to the
                // language alone, ms.
                Assert.Equal("de-CH", localize.GetCurrentCultureInfo().Name);
                Java.Util.Locale.Default = new Java.Util.Locale("ms", "MY");
                Assert.Equal("ms", localize.GetCurrentCultureInfo().Name);
                Java.Util.Locale.Default = new Java.Util.Locale("fr", "CA");
                // SetLocale with the culture read from fr_CA must set both CurrentUICulture and
                // CurrentCulture.
                localize.SetLocale(localize.GetCurrentCultureInfo());
                Assert.Equal("fr-CA", CultureInfo.CurrentUICulture.Name);
                Assert.Equal("fr-CA", CultureInfo.CurrentCulture.Name);
            }
            finally
            {
                // The Java locale and both .NET cultures go back to what they were, since later
                // tests run in the same process.
                Java.Util.Locale.Default = phoneLocale;
                CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = culture;
            }
        }

        [Fact]
        public void EachRendererIsTheOneFormsCreatesAndFollowsItsElement()
        {
            var entry = new CostumeEntry { UnderlineColor = Color.FromHex("#C02020") };
            var editor = new CostumeEditor { UnderlineColor = Color.FromHex("#20C020") };
            var toggle = new CustomSwitch { SwitchThumbColor = Color.FromHex("#2020C0"), SwitchOffColor = Color.FromHex("#808080") };
            var frame = new CustomButtonFrame { BackgroundColor = Color.FromRgb(0.8, 0.6, 0.4), HeightRequest = 60, Tag = "Rahmen" };
            var list = new ListView
            {
                ItemsSource = new[] { "Erste", "Zweite" },
                ItemTemplate = new DataTemplate(() => new CustomViewCell { SelectedItemBackgroundColor = Color.FromHex("#FFD700"), View = new Label() })
            };
            var picker = new CostumePicker { ItemsSource = new[] { "A" } };
            var date = new CustomDatePicker();
            var page = Screen.Show(new ContentPage { Content = new StackLayout { Children = { entry, editor, toggle, frame, list, picker, date } } });
            try
            {
                // The renderer Forms creates for each custom element must be the registered
                // Android one; the list's cells are checked further down through their behaviour.
                Assert.IsType<caltaVo.Droid.Renderer.CostumEntryRenderer_Android>(Platform.GetRenderer(entry));
                Assert.IsType<caltaVo.Droid.Renderer.CostumEditorRenderer_Android>(Platform.GetRenderer(editor));
                Assert.IsType<caltaVo.Droid.Renderer.CustomSwitchRenderer_Android>(Platform.GetRenderer(toggle));
                Assert.IsType<caltaVo.Droid.Renderer.CustomButtonFrame_Android>(Platform.GetRenderer(frame));
                Assert.IsType<seldeDor.Droid.Renderer.CostumePickerRenderer_Android>(Platform.GetRenderer(picker));
                Assert.IsType<caltaVo.Droid.Renderer.CustomDatePicker_Android>(Platform.GetRenderer(date));
                // The picker's native text is centred horizontally.
                Assert.Equal(GravityFlags.CenterHorizontal, ((Android.Widget.TextView)Platform.GetNativeView(picker)).Gravity);

                // The underline takes the element's colour while the field has the focus.
                var entryField = (Android.Widget.EditText)Platform.GetNativeView(entry);
                var editorField = (Android.Widget.EditText)Platform.GetNativeView(editor);
                // Only the focused field tints its underline: focusing the editor clears the
                // entry's tint, and clearing the editor's focus clears its own.
                Phone.Tap(entryField);
                Assert.Equal(entry.UnderlineColor.ToAndroid(), entryField.BackgroundTintList.DefaultColor);
                Phone.Tap(editorField);
                Assert.Null(entryField.BackgroundTintList);
                Assert.Equal(editor.UnderlineColor.ToAndroid(), editorField.BackgroundTintList.DefaultColor);
                editorField.ClearFocus();
                Assert.Null(editorField.BackgroundTintList);

                // The switch shows the thumb colour when on and the off colour when off.
                var nativeSwitch = (Android.Widget.Switch)Platform.GetNativeView(toggle);
                // The first tap turns the switch on, so the track shows SwitchThumbColor; the
                // second turns it off, so the thumb shows SwitchOffColor.
                Phone.Tap(nativeSwitch);
                Assert.True(toggle.IsToggled);
                Assert.Equal(toggle.SwitchThumbColor.ToAndroid(), ((Android.Graphics.PorterDuffColorFilter)nativeSwitch.TrackDrawable.ColorFilter).Color);
                Phone.Tap(nativeSwitch);
                Assert.Equal(toggle.SwitchOffColor.ToAndroid(), ((Android.Graphics.PorterDuffColorFilter)nativeSwitch.ThumbDrawable.ColorFilter).Color);

                // A pressed frame is darker; lifting the finger inside it clicks it.
                object clicked = null;
                frame.ClickedButton += (sender, tag) => clicked = tag;
                View frameView = Platform.GetNativeView(frame);
                long t = Environment.TickCount;
                frameView.DispatchTouchEvent(MotionEvent.Obtain(t, t, MotionEventActions.Down, 20, 20, MetaKeyStates.None));
                // Pressing lowers each channel by 0.5, stopping at 0: (0.8, 0.6, 0.4) gives (0.3,
                // 0.1, 0.0); values are rounded to 3 places to drop floating-point noise.
                Assert.Equal((0.3, 0.1, 0.0), (Math.Round(frame.BackgroundColor.R, 3), Math.Round(frame.BackgroundColor.G, 3), Math.Round(frame.BackgroundColor.B, 3)));
                // Lifting at the same spot 50 ms later restores the colour and raises
                // ClickedButton with the frame's Tag.
                frameView.DispatchTouchEvent(MotionEvent.Obtain(t, t + 50, MotionEventActions.Up, 20, 20, MetaKeyStates.None));
                Assert.Equal(Color.FromRgb(0.8, 0.6, 0.4), frame.BackgroundColor);
                Assert.Equal("Rahmen", clicked);

                // The tapped row takes the cell's selected colour, and loses it when the selection goes.
                Cell second = list.TemplatedItems[1];
                Phone.Tap(Platform.GetNativeView(second));
                View row = ((Android.Views.ViewGroup)Platform.GetNativeView(second)).GetChildAt(0);
                Assert.Equal(Color.FromHex("#FFD700").ToAndroid(), ((Android.Graphics.Drawables.ColorDrawable)row.Background).Color);
                list.SelectedItem = null;
                Assert.Null(row.Background);
            }
            finally
            {
                Screen.Close(page);
            }
        }

        [Fact]
        public void TheWebViewRendererLoadsTheUrlWithTheDeviceTokenAndInjectsTheFunctions()
        {
            // IsUsingDeviceAuth makes the first load carry an Authorization header equal to the
            // device's token in Bearer form.
            var page = Screen.Show(new HypridWebViewPage { Uri = Screen.WebPage(phone, "neuigkeiten"), IsUsingDeviceAuth = true });
            try
            {
                var element = Screen.Find<HybridWebView>(page);
                Assert.IsType<seldeDor.Droid.Renderer.HybridWebViewRenderer_Android>(Platform.GetRenderer(element));
                AWebView web = Screen.WebViewOf(page);
                seldeDor.ErrorManagment.ZalnolixTemplate_Error error = null;
                Android.Webkit.LoadedUrl first = web.LoadedUrls.First();
                Assert.Equal(Screen.WebPage(phone, "neuigkeiten"), first.Url);
                Assert.Equal(CaltaVo.CurrentDevice.GetAuthToken(ref error), first.Headers["Authorization"]);
                Assert.StartsWith("Bearer ", first.Headers["Authorization"]);
                // A secure page takes no script or image over plain http.
                Assert.Equal(Android.Webkit.MixedContentHandling.NeverAllow, web.Settings.MixedContentMode);
                // PageText and the registered jsBridge interface show that the page loaded and can
                // call back into the app.
                Assert.Contains("Hier stehen die neuesten Beiträge.", web.PageText);
                Assert.Contains("jsBridge", web.JavascriptInterfaces.Keys);
                // For each JavaScriptFunctions key, a wrapper of that name that forwards its data
                // to jsBridge.invokeAction must be evaluated in the page; getAppObj then answers
                // through that path with resultCode 0.
                foreach (string function in element.JavaScriptFunctions.Keys)
                {
                    Assert.Contains("function " + function + "(data){ jsBridge.invokeAction('" + function + "', data);}", web.EvaluatedScripts);
                }
                Assert.Equal(0, (int)Screen.CallJs(web, "getAppObj")["resultCode"]);
            }
            finally
            {
                Screen.Close(page);
            }
        }

        [Fact]
        public void AFingerStrokeOnTheFingerPaintViewDrawsOnItsCanvas()
        {
            var view = new FingerPaintView();
            int firstPaints = 0;
            view.FirstPaint += (sender, e) => firstPaints++;
            var page = Screen.Show(new ContentPage { Content = view });
            try
            {
                // The stroke runs right from (100, 300) to (700, 300).
                Screen.Stroke(Platform.GetNativeView((VisualElement)view.Content), (100, 300), (400, 300), (700, 300), (700, 300));
                var canvas = Screen.Find<SkiaSharp.Views.Forms.SKCanvasView>(view);
                using (SKBitmap picture = SKBitmap.FromImage(canvas.Snapshot))
                {
                    // (550, 300) lies on the stroke and turns blue, while (550, 330), 30 px below
                    // it, stays white, so the line is narrower than 60 px.
                    Assert.Equal(SKColors.Blue, picture.GetPixel(550, 300));
                    Assert.Equal(SKColors.White, picture.GetPixel(550, 330));
                }
                // One stroke raises FirstPaint once.
                Assert.Equal(1, firstPaints);
            }
            finally
            {
                Screen.Close(page);
            }
        }

        [Theory]
        [InlineData(true, "Pressed Moved Moved Released")]
        [InlineData(false, "Pressed Exited Entered Moved Released")]
        public void WithoutCaptureAFingerLeavingTheViewIsReportedAsExitedAndEntered(bool capture, string expected)
        {
            // Runs once with Capture on and once with it off, giving the event order each case
            // must produce.
            var effect = new TouchEffect { Capture = capture };
            var seen = new List<TouchActionEventArgs>();
            effect.TouchAction += (sender, args) => seen.Add(args);
            var box = new BoxView { HeightRequest = 100, WidthRequest = 100, HorizontalOptions = LayoutOptions.Start, Effects = { effect } };
            var page = Screen.Show(new ContentPage { Content = new StackLayout { Children = { box } } });
            try
            {
                // Touch coordinates are in pixels, so 50 units times Density is the centre of the
                // 100 x 100 box, and the reported Location comes back in units as (50, 50).
                float inside = (float)(50 * Phone.Density);
                // The second point, at 150 units, lies below the box: with Capture the finger
                // keeps reporting Moved; without it, leaving shows as Exited and coming back as
                // Entered, then Moved.
                Screen.Stroke(Platform.GetNativeView(box), (inside, inside), (inside, 3 * inside), (inside, inside), (inside, inside));
                Assert.Equal(expected, string.Join(" ", seen.Select(a => a.Type)));
                Assert.Equal(new Point(50, 50), seen[0].Location);
                // Every event except Released has the finger in contact.
                Assert.All(seen, a => Assert.Equal(a.Type != TouchActionType.Released, a.IsInContact));
            }
            finally
            {
                Screen.Close(page);
            }
        }
    }
}
