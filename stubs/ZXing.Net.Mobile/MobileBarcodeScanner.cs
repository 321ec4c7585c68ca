// Stand-in for ZXing.Net.Mobile: the scanner opens a camera screen over the app and decodes
// what the phone stand-in's camera sees with ZXing.Net, until a code is read or the user
// goes back (then Scan returns null, as the plugin does on cancel).
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using StandIn;

namespace ZXing.Mobile
{
    public class MobileBarcodeScanningOptions
    {
        public List<BarcodeFormat> PossibleFormats { get; set; } = new List<BarcodeFormat>();
        public bool? TryHarder { get; set; }
    }

    public class MobileBarcodeScanner
    {
        CancellationTokenSource cancel;

        public string TopText { get; set; }
        /// <summary>
        /// BottomText is stored but never shown in this stub, while the plugin's default overlay
        /// shows it below the camera view.
        /// </summary>
        public string BottomText { get; set; }

        [Obsolete("Use Xamarin.Essentials.Platform.Init instead")]
        public static void Initialize(Android.App.Application app)
        {
            Xamarin.Essentials.Platform.Init(app);
        }

        public Task<Result> Scan() => Scan(new MobileBarcodeScanningOptions());

        public async Task<Result> Scan(MobileBarcodeScanningOptions options)
        {
            var reader = new BarcodeReaderGeneric();
            reader.Options.TryHarder = options?.TryHarder ?? false;
            if (options?.PossibleFormats != null && options.PossibleFormats.Count > 0)
            {
                reader.Options.PossibleFormats = options.PossibleFormats;
            }
            var source = new CancellationTokenSource();
            cancel = source;
            var screen = new SystemScreen("Scanner " + (TopText ?? string.Empty), () => source.Cancel());
            Phone.Show(screen);
            try
            {
                CameraPicture last = null;
                while (!source.IsCancellationRequested)
                {
                    CameraPicture picture = Phone.Camera;
                    if (picture != null && picture != last)
                    {
                        last = picture;
                        Result result = reader.Decode(new RGBLuminanceSource(picture.Pixels, picture.Width, picture.Height, RGBLuminanceSource.BitmapFormat.BGRA32));
                        if (result != null)
                        {
                            return result;
                        }
                    }
                    await Task.Delay(50).ConfigureAwait(false);
                }
                return null;
            }
            finally
            {
                Phone.Remove(screen);
            }
        }

        public void Cancel()
        {
            cancel?.Cancel();
        }
    }
}

namespace ZXing.Net.Mobile.Forms.Android
{
    public static class Platform
    {
        public static bool IsInitialized { get; private set; }

        public static void Init()
        {
            IsInitialized = true;
        }
    }
}

namespace ZXing.Net.Mobile.Android
{
    public static class PermissionsHandler
    {
        [Obsolete("Use Xamarin.Essentials.Platform.OnRequestPermissionsResult instead")]
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, global::Android.Content.PM.Permission[] grantResults)
        {
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
    }
}
