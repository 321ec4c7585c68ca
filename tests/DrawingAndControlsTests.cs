/*
 * Drives the photo edit page, its colour and line pop-ups, the text note page and several custom
 * controls on the phone by tapping their native views and typing into the shown fields. It then
 * checks page state, saved bytes and stored preferences. Photo tests write a two-colour 200 x 100
 * PNG with WritePhoto and use CanvasPoint to aim strokes at picture points. They delete the photo
 * folder in finally. Tests that change the stored line colour read it first and put it back
 * through RestoreLineColor, so the shared preference does not carry over from one test to the
 * next.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using caltaVo.Resources.layout.views.custom;
using MachineTemplates;
using seldeDor.FileSystemManagement;
using seldeDor.Resources.layout.pages;
using seldeDor.Resources.layout.util.SkiaSharp;
using seldeDor.Resources.layout.views;
using seldeDor.utils;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using StandIn;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;
using AView = Android.Views.View;
using ColorPickerButton = caltaVo.Resources.layout.views.ColorPicker.ColorPickerButton;
using EditText = Android.Widget.EditText;
using Platform = Xamarin.Forms.Platform.Android.Platform;

namespace caltaVo.Tests
{
    /// <summary>Photo editing, colour picking, the text note page, and the pop-ups and controls (J31, J33-J35).</summary>
    [Collection("Phone")]
    public class DrawingAndControlsTests
    {
        /// <summary>
        /// The fixture is accepted but not stored; the tests reach the phone through the static
        /// Phone and Screen members.
        /// </summary>
        public DrawingAndControlsTests(PhoneFixture phone)
        {
        }

        /// <summary>
        /// Preference key under which the photo page keeps its line colour as a hex string; tests
        /// read it before a change and restore it afterwards.
        /// </summary>
        const string LineColorKey = "PhotoEditPage_LineColorHex";

        // J31
        [Fact]
        public void PhotoEdit_CropDrawInAChosenColourAndSaveUnderAName()
        {
            // Relative path Fotos/zaun.png under the app folder.
            string photo = WritePhoto("Fotos", "zaun.png");
            // Null when no colour is stored yet; RestoreLineColor then removes the key again.
            string storedColor = Preferences.Get(LineColorKey, null);
            // The photo is opened as it is set.
            Assert.Throws<FileNotFoundException>(() => new PhotoEditPage { ZALNOLIX_Photo = "Fotos/fehlt.png" });
            // Png quality makes the saved bytes a PNG, which is checked after the save.
            var page = new PhotoEditPage { ZALNOLIX_imageQuality = ImageQuality.Png, ZALNOLIX_Photo = photo };
            // Names in this list are refused by the save prompt below.
            page.ZALNOLIX_IrregularSaveNames.Add("Zaun alt");
            int saves = 0;
            // Counts Save events, so the test can prove that refused names raise none.
            page.ZALNOLIX_Save += (sender, e) => saves++;
            Screen.Show(page);
            try
            {
                var paint = page.FindByName<FingerPaintView>("FingerPaintView");
                // Strokes are sent to the native view behind the paint canvas.
                AView paintView = Platform.GetNativeView((VisualElement)paint.Content);

                // A stroke, then the cropper: it starts on the picture without the stroke; its
                // bottom right corner is dragged out to the picture's corner, and Done hands the
                // part inside the frame back to the paint view.
                SKPoint middle = CanvasPoint(Screen.Find<SKCanvasView>(paint), 200, 100, 100, 50);
                // A horizontal stroke through the picture centre (100, 50), from 300 canvas pixels
                // to its left to 300 to its right; the end point is given twice.
                Screen.Stroke(paintView, (middle.X - 300, middle.Y), (middle.X + 300, middle.Y), (middle.X + 300, middle.Y));
                Tap(page, "Zuschneiden");
                var cropper = Screen.Find<PhotoCropperSKCanvas>(page);
                // Canvas point of picture pixel (180, 90), the frame corner that is grabbed and
                // dragged 300 pixels right and down.
                SKPoint corner = CanvasPoint(cropper, 200, 100, 180, 90);
                Screen.Stroke(Platform.GetNativeView((VisualElement)cropper.Parent), (corner.X, corner.Y), (corner.X + 300, corner.Y + 300), (corner.X + 300, corner.Y + 300));
                Screen.Tap("Done");
                Assert.True(paint.IsVisible);
                // The part handed back by Done is 180 x 90 pixels.
                Assert.Equal((180, 90), (paint.Bitmap.Width, paint.Bitmap.Height));
                // A pixel from the photo's green half comes through the crop unchanged.
                Assert.Equal(Green, paint.Bitmap.GetPixel(70, 40));

                // Red from the palette's presets is kept for the next photo page.
                Tap(page, "ColorSetting");
                // The palette must be visible after the ColorSetting tap before a preset can be
                // pressed.
                var palette = page.FindByName<ColorPickerButton>("XAML_ColorPickerButton");
                Assert.True(palette.IsVisible);
                // XAML_ButtonTwo is the preset tapped here; the next assert shows that it gives
                // red.
                Assert.True(Phone.Tap(Platform.GetNativeView(palette.FindByName<Button>("XAML_ButtonTwo"))));
                // The choice is written to preferences at once, as the hex of Color.Red.
                Assert.Equal(Color.Red.ToHex(), Preferences.Get(LineColorKey, null));
                // Recomputed for the centre (90, 45) of the smaller 180 x 90 picture, because the
                // canvas now fits that picture.
                middle = CanvasPoint(Screen.Find<SKCanvasView>(paint), 180, 90, 90, 45);
                Screen.Stroke(paintView, (middle.X - 200, middle.Y), (middle.X + 200, middle.Y), (middle.X + 200, middle.Y));

                // Without a name the save asks for one; an empty or listed name is refused.
                Assert.True(Phone.Tap(Platform.GetNativeView(page.ToolbarItems[0])));
                // The empty name and a listed name give the same alert; each alert is dismissed
                // before the next try.
                foreach (string refused in new[] { "", "Zaun alt" })
                {
                    // Types into the first shown text field, the prompt's name field.
                    Screen.Type(0, refused);
                    Screen.Tap("Speichern");
                    // Exactly one dialog must be open: the refusal alert.
                    var alert = (AlertArguments)Platform.OpenDialogs.Single();
                    Assert.Equal("Der Aktuelle Name ist Ungültig oder bereits vergeben", alert.Message);
                    alert.SetResult(true);
                }
                // Refused names raise no Save event.
                Assert.Equal(0, saves);
                Screen.Type(0, "Zaun neu");
                Screen.Tap("Speichern");

                Assert.Equal(1, saves);
                // The accepted name is kept on the page.
                Assert.Equal("Zaun neu", page.ZALNOLIX_Name);
                // SKCodec reads the format from the saved bytes themselves.
                Assert.Equal(SKEncodedImageFormat.Png, SKCodec.Create(new MemoryStream(page.ZALNOLIX_ImageBytes)).EncodedFormat);
                using (SKBitmap saved = SKBitmap.Decode(page.ZALNOLIX_ImageBytes))
                {
                    // The saved image keeps the cropped size.
                    Assert.Equal((180, 90), (saved.Width, saved.Height));
                    // The centre carries the red stroke drawn after the colour change.
                    Assert.Equal(SKColors.Red, saved.GetPixel(90, 45));
                    // Pixel (10, 80), away from the stroke, keeps the photo's green.
                    Assert.Equal(Green, saved.GetPixel(10, 80));
                }
                // A new page that was never shown starts with the stored red line colour.
                Assert.Equal(SKColors.Red, new PhotoEditPage().FindByName<FingerPaintView>("FingerPaintView").Settings.LineColor);
            }
            finally
            {
                // Cleanup runs even when an assert fails: the page closes, the colour preference
                // goes back to its earlier value, and the photo folder is deleted with its
                // contents.
                Screen.Close(page);
                RestoreLineColor(storedColor);
                Directory.Delete(ZalnolixTemplate_FileSystemManager.TotalPath("Fotos"), true);
            }
        }

        // J31: the line popup, seeded from the paint view, sets arrow mode and width through its toggles and slider.
        [Fact]
        public void PhotoEdit_LinePopupSwitchesToArrowsOfAnotherWidth()
        {
            var page = new PhotoEditPage { ZALNOLIX_Photo = WritePhoto("Fotos", "linie.png") };
            Screen.Show(page);
            try
            {
                // Settings of the paint view; the popup's OK writes mode and width into them.
                var settings = page.FindByName<FingerPaintView>("FingerPaintView").Settings;
                Tap(page, "LineModeLine");
                var popup = page.FindByName<PopUpLineModeSettings>("PopUpLineModeSettings");
                var arrow = popup.FindByName<ToggleButton>("ArrowButton");
                var line = popup.FindByName<ToggleButton>("LineButton");
                // Seeded state: line on, arrow off, width label 5.
                Assert.Equal((false, true, "5"), (arrow.Checked, line.Checked, popup.FindByName<Label>("SliderLabel").Text));

                // The toggles exclude each other, so checking arrow unchecks line.
                Assert.True(Phone.Tap(Platform.GetNativeView(arrow)));
                Assert.Equal((true, false), (arrow.Checked, line.Checked));
                // These asserts pin the exact image file each toggle shows in this state.
                Assert.Equal("arrow_right_off.png", ((FileImageSource)Screen.Find<Image>(arrow).Source).File);
                Assert.Equal("Line_on.png", ((FileImageSource)Screen.Find<Image>(line).Source).File);
                // The finger moves the slider, as the native seek bar reports it.
                ((IElementController)popup.FindByName<Slider>("SliderLineWidth")).SetValueFromRenderer(Slider.ValueProperty, 0.3);
                // OK hides the popup and copies the chosen mode and width into the paint settings.
                Screen.Tap("OK");

                Assert.False(popup.IsVisible);
                // The slider value 0.3 arrives as a stroke width of 3.
                Assert.Equal((LineMode.Arrow, 3), (settings.LineMode, settings.LineStrokeWidth));
            }
            finally
            {
                Screen.Close(page);
                Directory.Delete(ZalnolixTemplate_FileSystemManager.TotalPath("Fotos"), true);
            }
        }

        // J31: a page whose image quality was never set saves a PNG.
        [Fact]
        public void PhotoEdit_WithoutAQualitySavesAPng()
        {
            // Only the photo and a name are set; the image quality keeps its default.
            var page = new PhotoEditPage { ZALNOLIX_Photo = WritePhoto("Fotos", "ohne.png"), ZALNOLIX_Name = "Ohne" };
            Screen.Show(page);
            try
            {
                // With the name preset, the save button saves at once, without a prompt.
                Assert.True(Phone.Tap(Platform.GetNativeView(page.ToolbarItems[0])));
                Assert.Equal(SKEncodedImageFormat.Png, SKCodec.Create(new MemoryStream(page.ZALNOLIX_ImageBytes)).EncodedFormat);
            }
            finally
            {
                Screen.Close(page);
                Directory.Delete(ZalnolixTemplate_FileSystemManager.TotalPath("Fotos"), true);
            }
        }

        // The arrow head's angles: parallel, opposite and zero-length vectors.
        [Fact]
        public void VMath_AngleBetweenVectorsLiesIn0To180()
        {
            var v = new SKPoint(0.1f, 1.1f);
            // A vector compared with itself gives the lower end, 0.
            Assert.Equal(0f, VMath.AngekBetweenVectors(v, v));
            // Its exact negation gives the upper end, 180.
            Assert.Equal(180f, VMath.AngekBetweenVectors(v, new SKPoint(-0.1f, -1.1f)));
            // A zero-length vector gives 0 rather than an undefined angle.
            Assert.Equal(0f, VMath.AngekBetweenVectors(v, new SKPoint(0, 0)));
        }

        // J33
        [Fact]
        public void PhotoEdit_MoreColoursMixesALineColour()
        {
            string storedColor = Preferences.Get(LineColorKey, null);
            var page = new PhotoEditPage { ZALNOLIX_Photo = WritePhoto("Fotos", "mix.png") };
            Screen.Show(page);
            try
            {
                Tap(page, "ColorSetting");
                // Erweitert opens the extended colour pop-up.
                Screen.Tap("Erweitert");
                Assert.True(page.FindByName<PopUpPickerColor>("PopUpColorSettings").IsVisible);
                // The hex field, which shows #000000, gets #336699; the field that then shows 153
                // (0x99, the blue of that hex) gets 255.
                Complete(Screen.Find<EditText>("#000000"), "#336699");
                Complete(Screen.Find<EditText>("153"), "255");
                Screen.Tap("OK");

                // Result #FF3366FF: red 33 and green 66 come from the hex, blue 99 is replaced by
                // FF, and alpha is full.
                Assert.Equal("#FF3366FF", Preferences.Get(LineColorKey, null));
                // The paint view takes the same opaque colour as an SKColor.
                Assert.Equal(new SKColor(0x33, 0x66, 0xFF), page.FindByName<FingerPaintView>("FingerPaintView").Settings.LineColor);
            }
            finally
            {
                Screen.Close(page);
                RestoreLineColor(storedColor);
                Directory.Delete(ZalnolixTemplate_FileSystemManager.TotalPath("Fotos"), true);
            }
        }

        // J33: the drawing settings pop-up takes a colour by its name or from the colour dialog of its colour entry.
        [Fact]
        public void SkiaSettings_NamedColourAndColourDialogFillTheColourEntry()
        {
            // Shown from the start, so its controls are laid out and can be tapped.
            var popup = new PopUpSkiaSharpSettings { IsVisible = true };
            int oks = 0;
            popup.Ok += (sender, e) => oks++;
            // Show returns the page, which is closed in finally.
            var page = Screen.Show(new ContentPage { Content = new Grid { Children = { popup } } });
            try
            {
                var names = popup.FindByName<Picker>("ColorPicker");
                ((IElementController)names).SetValueFromRenderer(Picker.SelectedIndexProperty, names.Items.IndexOf("Red"));
                Assert.Equal(Color.Red, popup.SelectedColor);
                // The colour entry shows the picked colour as ARGB hex.
                Assert.True(Screen.Shows("#FFFF0000"));

                // Tapping the entry's colour box opens the colour dialog.
                Assert.True(Phone.Tap(Platform.GetNativeView(Screen.Find<BoxView>(popup.FindByName<View>("ColorPicker_Entry")))));
                Assert.True(Screen.Shows("ColorPickerDialog"));
                // Alpha 80 with pure green replaces the red.
                Complete(Screen.Find<EditText>("#FFFF0000"), "#8000FF00");
                Screen.Tap("OK");
                // WaitFor polls until the popup's colour matches, rather than reading it once.
                Assert.True(Screen.WaitFor(() => popup.SelectedColor == Color.FromHex("#8000FF00")));
                Assert.False(Screen.Shows("ColorPickerDialog"));

                // The popup's own OK raises Ok exactly once.
                Screen.Tap("OK");
                Assert.Equal(1, oks);
            }
            finally
            {
                Screen.Close(page);
            }
        }

        // J34
        [Fact]
        public void TextNote_SavesUnderANameFromThePopup()
        {
            var page = new InputTextPage();
            page.ZALNOLIX_IrregularSaveNames.Add("Einkauf");
            int saves = 0;
            page.Save += (sender, e) => saves++;
            Screen.Show(page);
            try
            {
                // Field 0 is the note text.
                Screen.Type(0, "Milch, Brot");
                // The native save button, tapped several times below.
                AView save = Platform.GetNativeView(page.ToolbarItems[0]);

                // Cancel closes the name popup; it opens again with an empty field.
                Assert.True(Phone.Tap(save));
                // Field 1 is the name field of the popup.
                Screen.Type(1, "Notiz");
                Screen.Tap("Abbrechen");
                // After cancel only the note field remains shown.
                Assert.Single(Screen.Shown<EditText>());
                Phone.Tap(save);
                // Reopened, the name field is empty; the typed Notiz is not kept.
                Assert.Equal("", Screen.Shown<EditText>().ElementAt(1).Text);

                Screen.Type(1, "Einkauf");
                Screen.Tap("Speichern");
                // Einkauf is in the list, so the same refusal alert as on the photo page appears.
                var alert = (AlertArguments)Platform.OpenDialogs.Single();
                Assert.Equal("Der Aktuelle Name ist Ungültig oder bereits vergeben", alert.Message);
                alert.SetResult(true);
                Screen.Type(1, "Einkauf Montag");
                Screen.Tap("Speichern");

                Assert.Equal(1, saves);
                // Name and note text are both stored on the page at the save.
                Assert.Equal(("Einkauf Montag", "Milch, Brot"), (page.ZALNOLIX_Name, page.ZALNOLIX_Text));
                // The name popup closes after a successful save.
                Assert.Single(Screen.Shown<EditText>());
                // With its name the note saves at once.
                Phone.Tap(save);
                // With a name already set, the second tap saves without the popup.
                Assert.Equal(2, saves);
            }
            finally
            {
                Screen.Close(page);
            }
        }

        // J35
        [Fact]
        public void PopUpMessage_ShowsTitleAndMessage_AndReportsOk()
        {
            var popup = new PopUpMessage { Title = "Gesendet", Message = "Die Nachricht ist unterwegs.", MainColor = Color.DarkRed };
            // This handler does the hiding, so the last assert shows that OK raises
            // ButtonOKClicked.
            popup.ButtonOKClicked += (sender, e) => popup.IsVisible = false;
            var page = Screen.Show(new ContentPage { Content = new Grid { Children = { popup } } });
            try
            {
                // Built hidden, the popup shows its content only once IsVisible is set.
                Assert.False(Screen.Shows("Gesendet"));
                popup.IsVisible = true;
                Assert.True(Screen.Shows("Gesendet") && Screen.Shows("Die Nachricht ist unterwegs."));
                Screen.Tap("OK");
                Assert.False(Screen.Shows("Gesendet"));
            }
            finally
            {
                Screen.Close(page);
            }
        }

        // J35
        [Fact]
        public void AccordionSection_OpensAndClosesOnATapOfItsHeader()
        {
            var section = new AccordionSectionView
            {
                HeaderText = "Werkzeug B",
                HeaderBackgroundColor = Color.Gray,
                HeaderOpenedBackgroundColor = Color.Navy,
                BodyView = new Label { Text = "Bohrer 8 mm" }
            };
            var page = Screen.Show(new ContentPage { Content = section });
            try
            {
                // The header grid's native view, tapped to open and then to close the section.
                AView header = Platform.GetNativeView(section.FindByName<Grid>("HeaderView"));
                Assert.False(Screen.Shows("Bohrer 8 mm"));
                Assert.True(Phone.Tap(header));
                Assert.True(Screen.Shows("Bohrer 8 mm"));
                Assert.Equal(Color.Navy, section.FindByName<Grid>("HeaderView").BackgroundColor);
                // Opened, the indicator label turns by 45 degrees.
                Assert.Equal(45, section.FindByName<Label>("XAML_IndicatorLabel").Rotation);
                Assert.True(Phone.Tap(header));
                Assert.False(Screen.Shows("Bohrer 8 mm"));
                // Closed, the header returns to its normal background colour.
                Assert.Equal(Color.Gray, section.FindByName<Grid>("HeaderView").BackgroundColor);
            }
            finally
            {
                Screen.Close(page);
            }
        }

        // J35
        [Fact]
        public void Tiles_ATapRaisesClickedOnceWithTheTilesTag()
        {
            // Tags 4 and 7 identify which control raised Clicked.
            var circle = new CustomCircleImageButton { Text = "Kreis", Tag = 4 };
            var card = new CustomCardView { Text = "Karte", Tag = 7 };
            var tags = new List<int>();
            circle.Clicked += (sender, e) => tags.Add(((CustomCircleImageButton)sender).Tag);
            card.Clicked += (sender, e) => tags.Add(((CustomCardView)sender).Tag);
            var page = Screen.Show(new ContentPage { Content = new StackLayout { Children = { circle, card } } });
            try
            {
                // The circle is tapped on its inner CustomButtonFrame and the card on its Frame.
                Assert.True(Phone.Tap(Platform.GetNativeView(Screen.Find<CustomButtonFrame>(circle))));
                Assert.True(Phone.Tap(Platform.GetNativeView(Screen.Find<Frame>(card))));
                // Each tap adds its tag once, in tap order.
                Assert.Equal(new[] { 4, 7 }, tags);
            }
            finally
            {
                Screen.Close(page);
            }
        }

        // J35
        [Fact]
        public void MachineOffOn_ShowsEachMachineOnOrOff()
        {
            var page = Screen.Show(new ContentPage { Content = new MachineStatusTemplateOffOnView() });
            try
            {
                // The view's own entries: three machines, then Machine 1 again, each followed by
                // its state text.
                Assert.Equal(new[] { "Machine 1", "Aus", "Machine 2", "An", "Machine 3", "An", "Machine 1", "Aus" }, Screen.Texts(Screen.PageView));
                // Each box colour matches its text: Aus is red and An is green.
                Assert.Equal(new[] { Color.Red, Color.Green, Color.Green, Color.Red }, Screen.Descendants<BoxView>(page).Select(b => b.Color));
            }
            finally
            {
                Screen.Close(page);
            }
        }

        /// <summary>Types the text into the field and presses the keyboard's done key.</summary>
        static void Complete(EditText field, string text)
        {
            Assert.NotNull(field);
            // The field is focused by a tap, given the text, and the Done editor action then
            // commits it as the keyboard's done key would.
            Assert.True(Phone.Tap(field));
            field.Text = text;
            field.OnEditorAction(Android.Views.InputMethods.ImeAction.Done);
        }

        /// <summary>
        /// Left-half colour of every WritePhoto picture, compared pixel-exact after crops and
        /// saves.
        /// </summary>
        static readonly SKColor Green = new SKColor(0, 128, 0);

        /// <summary>A 200 x 100 photo, green on the left half and yellow on the right, saved under the app folder; returns its relative path.</summary>
        static string WritePhoto(string folder, string name)
        {
            using (var bitmap = new SKBitmap(200, 100))
            using (var canvas = new SKCanvas(bitmap))
            {
                // Clearing to yellow and then painting x 0 to 100 green gives the two halves.
                canvas.Clear(SKColors.Yellow);
                canvas.DrawRect(new SKRect(0, 0, 100, 100), new SKPaint { Color = Green });
                string path = Path.Combine(folder, name);
                // The folder is created first, because WriteAllBytes does not create directories.
                Directory.CreateDirectory(ZalnolixTemplate_FileSystemManager.TotalPath(folder));
                // PNG is lossless, so every pixel colour survives exactly.
                using (SKData png = SKImage.FromBitmap(bitmap).Encode(SKEncodedImageFormat.Png, 100))
                {
                    File.WriteAllBytes(ZalnolixTemplate_FileSystemManager.TotalPath(path), png.ToArray());
                }
                // The path is returned relative, as the pages and TotalPath take it.
                return path;
            }
        }

        /// <summary>Where the point (x, y) of a width x height picture, fitted whole and centred, lies on the canvas (pixels).</summary>
        static SKPoint CanvasPoint(SKCanvasView canvas, float width, float height, float x, float y)
        {
            SKSize size = canvas.CanvasSize;
            // The smaller ratio fits the whole picture. On a 1000 x 800 canvas a 200 x 100 picture
            // gets scale min(5, 8) = 5, becomes 1000 x 500 with 150-pixel bands above and below,
            // and its point (100, 50) lands at (500, 400).
            float scale = Math.Min(size.Width / width, size.Height / height);
            return new SKPoint((size.Width - scale * width) / 2 + scale * x, (size.Height - scale * height) / 2 + scale * y);
        }

        /// <summary>
        /// Taps the named element's native view; the name is the assert message when the tap fails.
        /// </summary>
        static void Tap(Page page, string name) => Assert.True(Phone.Tap(Platform.GetNativeView(page.FindByName<VisualElement>(name))), name);

        /// <summary>As on Android, a null string removes the key.</summary>
        static void RestoreLineColor(string stored) => Preferences.Set(LineColorKey, stored);
    }
}
