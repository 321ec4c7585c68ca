/*
 * Loads an image file into a drawing view and a cropping view, lets the user draw on it with a
 * chosen line mode, width and colour or crop it, then encodes the drawing view's bitmap into bytes
 * that the save event hands on. Setting ZALNOLIX_Photo decodes the file and gives one bitmap to
 * both views, and a finished crop puts the cropped bitmap back into both. Saving needs a name:
 * without one, a name popup appears, and an accepted name re-enters the save path. DisplayView and
 * DisplayWithStandardView switch which overlay views are visible, and the line colour is kept in
 * Preferences across page instances.
 */
using seldeDor.ErrorManagment;
using seldeDor.FileSystemManagement;
using seldeDor.Resources.layout.views;
using seldeDor.utils;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using System;
using System.Collections.Generic;
using System.IO;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace seldeDor.Resources.layout.pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhotoEditPage : ContentPage
    {
        /// <summary>
        /// Raised with null event args only after ZALNOLIX_ImageBytes has been filled, so a handler
        /// can read the bytes and ZALNOLIX_Name from the sender.
        /// </summary>
        public event EventHandler ZALNOLIX_Save;
        /// <summary>
        /// Raised from the trash toolbar item; the image and bytes are left as they are.
        /// </summary>
        public event EventHandler ZALNOLIX_Delte;
        /// <summary>
        /// These two fields are kept in step by the ZALNOLIX_imageQuality setter and both start as
        /// Png.
        /// </summary>
        ImageQuality imageQuality = ImageQuality.Png;
        SKEncodedImageFormat imageFormat = SKEncodedImageFormat.Png;

        private string zalnolix_Photo;
        public string ZALNOLIX_Photo
        {
            get
            {
                return zalnolix_Photo;
            }
            set
            {
                // The field is assigned before the file is opened, so if opening throws, the
                // getter returns the new value while the views keep their previous bitmap.
                zalnolix_Photo = value;

                // The value is resolved through TotalPath, and FileMode.Open throws if the
                // resulting file does not exist.
                using (Stream stream = new FileStream(ZalnolixTemplate_FileSystemManager.TotalPath(value), FileMode.Open))
                {
                    if (stream != null)
                    {
                        SKBitmap bitmap = SKBitmap.Decode(stream);
                        FingerPaintView.Bitmap = bitmap;

                        // Both views receive the same SKBitmap instance.
                        PhotoCropperView.Bitmap = bitmap;
                    }
                }
            }
        }

        public string ZALNOLIX_Name
        {
            get;set;
        }
         
        /// <summary>
        /// Written only by Save_Clicked, so it stays null until the first completed save.
        /// </summary>
        public byte[] ZALNOLIX_ImageBytes
        {
            get;private set;
        }

        public ImageQuality ZALNOLIX_imageQuality
        {
            get { return imageQuality; }
            set
            {
                // Maps the quality to an encoder format, for example JPG to Jpeg. Any other value
                // throws before imageQuality is assigned, so both fields keep their old values.
                if (value == ImageQuality.Bmp)
                    imageFormat = SKEncodedImageFormat.Bmp;
                else if (value == ImageQuality.JPG)
                    imageFormat = SKEncodedImageFormat.Jpeg;
                else if (value == ImageQuality.Png)
                    imageFormat = SKEncodedImageFormat.Png;
                else
                    throw new NotImplementedException("PhotoEditPage ZALNOLIX_imageQuality");
                imageQuality = value;
            }
        }

        string LineColorHex
        {
            set
            {
                // The key is "PhotoEditPage_LineColorHex", so the last chosen colour is shared by
                // every instance of this page, with the hex of Color.Blue as the default.
                Preferences.Set($"{nameof(PhotoEditPage)}_LineColorHex",value);
            }
            get
            {
                return Preferences.Get($"{nameof(PhotoEditPage)}_LineColorHex", Color.Blue.ToHex());
            }
        }


        /// <summary>
        /// Names the popup refuses. The setter is internal and the check in PopupLoginView_Save
        /// tolerates null.
        /// </summary>
        public List<string> ZALNOLIX_IrregularSaveNames { get; internal set; } = new List<string>();

        public PhotoEditPage()
        {
            // Any exception during setup is logged and swallowed, leaving the page only partly
            // initialised.
            try
            {
                InitializeComponent();
                XAML_StacKLayout.BackgroundColor = caltaVo.CaltaVo.Settings.Colors.MainColor;

                ToolbarItem save = new ToolbarItem() { IconImageSource = ImageSource.FromResource("caltaVo.Resources.Images.toolbar_save_white.png") };
                // The toolbar commands call the click handlers with a null sender and null args.
                save.Command = new Command(() => { Save_Clicked(null,null); });
                ToolbarItem delte = new ToolbarItem() { IconImageSource = ImageSource.FromResource("caltaVo.Resources.Images.toolbar_trash_white.png") };
                delte.Command = new Command(() => { Delte_Clicked(null, null); });
                ToolbarItems.Add(save);
                ToolbarItems.Add(delte);

                // After a crop, both views get the cropped bitmap and the drawing view is shown
                // alone again.
                PhotoCropperView.ZALNOLIX_Done += (sender, bitmap) => { FingerPaintView.Bitmap = bitmap;
                                                                  PhotoCropperView.Bitmap = bitmap;

                                                                  DisplayView(FingerPaintView);
                };

                // The settings popup starts from the drawing view's current mode and width.
                PopUpLineModeSettings.LineMode = FingerPaintView.Settings.LineMode;
                PopUpLineModeSettings.LineWidth = FingerPaintView.Settings.LineStrokeWidth;

                // Applies the stored colour, which also leaves FingerPaintView as the only visible
                // view.
                ChangeColor(LineColorHex);
            }          
            catch (Exception e)
            {
                ZalnolixTemplate_Logger.Log(LogLevel.ErrorLog, e.Message);
            }
        }
 

        private void Clear_Clicked(object sender, EventArgs e)
        {
            FingerPaintView.Clear();
        }

        private void Save_Clicked(object sender, EventArgs e)
        {
            // Without a name, the save is deferred until PopupLoginView_Save accepts one and calls
            // back here.
            if (string.IsNullOrEmpty(ZALNOLIX_Name))
            {
                this.popupLoginView.IsVisible = true;
                this.popupLoginView.FocusKeyboard();
                return;
            }

            // Encodes the bitmap as currently held by FingerPaintView, so crops applied through
            // ZALNOLIX_Done are included; quality 100 matters for Jpeg and is ignored by lossless
            // formats. If ZALNOLIX_imageQuality was never set, the image is encoded as Png.
            SKData data = SKImage.FromBitmap(FingerPaintView.Bitmap).Encode(imageFormat, 100);

            this.ZALNOLIX_ImageBytes = data.ToArray();

            ZALNOLIX_Save?.Invoke(this, null);
        }

        private void Delte_Clicked(object sender, EventArgs e)
        {
            ZALNOLIX_Delte?.Invoke(this, null);
        }

        private void Zuschneiden_Clicked(object sender, EventArgs e)
        {
            // The drawing view is cleared and its bitmap is handed to the cropper, which then
            // replaces it on screen until ZALNOLIX_Done fires.
            FingerPaintView.Clear();

            this.PhotoCropperView.Bitmap = FingerPaintView.Bitmap;

            this.FingerPaintView.IsVisible = false;
            this.PhotoCropperView.IsVisible = true;
        }

        private void PopupLoginView_Save(object sender, string e)
        {
            // An empty name is refused with the same alert as a listed name.
            if (string.IsNullOrEmpty(e))
            {
                DisplayAlert("Alert", "Der Aktuelle Name ist Ungültig oder bereits vergeben", "OK");
                return;
            }
            // A name is refused when empty or listed in ZALNOLIX_IrregularSaveNames; the popup
            // stays open so the user can try another name.
            if (ZALNOLIX_IrregularSaveNames != null)
                if (ZALNOLIX_IrregularSaveNames.Contains(e))
                {
                    DisplayAlert("Alert", "Der Aktuelle Name ist Ungültig oder bereits vergeben", "OK");
                    return;
                }

            ZALNOLIX_Name = e;
            popupLoginView.IsVisible = false;

            // Re-enters Save_Clicked now that ZALNOLIX_Name is non-empty, so the popup branch is
            // not taken a second time.
            if(sender!=null)
                Save_Clicked(sender,null);
            else
                Save_Clicked(this, null);
        }

        /// <summary>
        /// Cancelling the name popup returns to the drawing view without saving.
        /// </summary>
        private void PopupLoginView_Break(object sender, System.EventArgs e)
        {
            DisplayView(FingerPaintView);
        }

        private void LineModeLine_Clicked(object sender, EventArgs e)
        {
            DisplayWithStandardView(PopUpLineModeSettings);
        }

        private void PopUpLineModeSettings_Ok(object sender, EventArgs e)
        {
            FingerPaintView.Settings.LineMode = PopUpLineModeSettings.LineMode;
            // The slider width is rounded to whole pixels with Math.Round's default to-even rule,
            // for example 2.5 becomes 2 and 3.5 becomes 4.
            FingerPaintView.Settings.LineStrokeWidth = (int)Math.Round(PopUpLineModeSettings.LineWidth);

            DisplayView(FingerPaintView);
        }

        private void PopUpLineModeSettings_Chancel(object sender, EventArgs e)
        {
            DisplayView(FingerPaintView);
        }

        private void PopUpColorSettings_Ok(object sender, EventArgs e)
        {
            // Both the popup and the quick-pick colour go through ChangeColor, so either choice is
            // persisted.
            ChangeColor(PopUpColorSettings.Color.ToHex());
        }
         
        private void XAML_ColorPickerButton_Clicked_Color(object sender, Color e)
        {
            ChangeColor(e.ToHex());
        }

        private void XAML_ColorPickerButton_Clicked_More(object sender, EventArgs e)
        {
            DisplayView(PopUpColorSettings);
        }

        private void PopUpColorSettings_Cancel(object sender, EventArgs e)
        {
            DisplayView(FingerPaintView);
        }

        private void ColorSetting_Clicked(object sender, EventArgs e)
        {
            DisplayWithStandardView(XAML_ColorPickerButton);
        }

        private void DisplayView(View view)
        {
            // Hides all six views, then shows only the given one; popupLoginView is among those
            // hidden.
            this.PhotoCropperView.IsVisible = false;
            this.FingerPaintView.IsVisible = false;
            this.PopUpLineModeSettings.IsVisible = false;
            this.PopUpColorSettings.IsVisible = false;
            this.popupLoginView.IsVisible = false;
            this.XAML_ColorPickerButton.IsVisible = false;
            view.IsVisible = true;
        }

        private void DisplayWithStandardView(View view)
        {
            // Leaves the drawing view visible underneath the given view and does not change
            // popupLoginView.
            this.PhotoCropperView.IsVisible = false;
            this.PopUpLineModeSettings.IsVisible = false;
            this.PopUpColorSettings.IsVisible = false;
            this.XAML_ColorPickerButton.IsVisible = false;
            this.FingerPaintView.IsVisible = true;

            view.IsVisible = true;
        }

        private void ChangeColor(string hexValue)
        {
            // The hex string is stored before it is parsed, so a string that fails to parse is
            // still saved and offered again on the next construction, while the line colour stays
            // unchanged.
            LineColorHex = hexValue;

            if (SKColor.TryParse(hexValue, out var color))
            {
                FingerPaintView.Settings.LineColor = color;
            }

            DisplayView(FingerPaintView);
        }
    }
}
