/*
 * Builds a welcome screen view with six round image buttons, two sets of three social buttons, and
 * a header that shows either a video or an image carousel. Almost every visual setting is a
 * bindable property, and the constructor makes the view its own BindingContext, so the XAML binds
 * straight to these properties. Every tap fades the tapped control out, raises the one
 * Button_Clicked event with an integer code, and fades the control back in. Header state lives in
 * IsMediaEnded and the social visibility flags. StopVideoPlay and Show_headerimage set the header
 * to ended and reveal the social buttons. A header tap either clears IsMediaEnded or advances the
 * carousel.
 */
using Plugin.FirebasePushNotification;
using System;
using System.Collections.ObjectModel;
using System.Threading;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using FFImageLoading;
using caltaVo.Resources.layout.views.custom;
using seldeDor.ErrorManagment;
using caltaVo.Resources.layout.util;

namespace seldeDor.Resources.layout.views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WelcomeViewSix : ContentView
    {
        #region Eigenschaften
        /// <summary>
        /// Visibility flags for the six main buttons. By default buttons 1, 2, 4 and 5 are shown
        /// and buttons 3 and 6 are hidden. TwoWay is the default binding mode, so a bound source is
        /// updated whenever the view itself writes one of these, as the constructor and
        /// StopVideoPlay do.
        /// </summary>
        public static BindableProperty IsButton1VisibleProperty = BindableProperty.Create(nameof(IsButton1Visible), typeof(bool), typeof(WelcomeViewSix), true, BindingMode.TwoWay);
        public static BindableProperty IsButton2VisibleProperty = BindableProperty.Create(nameof(IsButton2Visible), typeof(bool), typeof(WelcomeViewSix), true, BindingMode.TwoWay);
        public static BindableProperty IsButton3VisibleProperty = BindableProperty.Create(nameof(IsButton3Visible), typeof(bool), typeof(WelcomeViewSix), false, BindingMode.TwoWay);
        public static BindableProperty IsButton4VisibleProperty = BindableProperty.Create(nameof(IsButton4Visible), typeof(bool), typeof(WelcomeViewSix), true, BindingMode.TwoWay);
        public static BindableProperty IsButton5VisibleProperty = BindableProperty.Create(nameof(IsButton5Visible), typeof(bool), typeof(WelcomeViewSix), true, BindingMode.TwoWay);
        public static BindableProperty IsButton6VisibleProperty = BindableProperty.Create(nameof(IsButton6Visible), typeof(bool), typeof(WelcomeViewSix), false, BindingMode.TwoWay);
        /// <summary>
        /// Both social sets start hidden: Social1–3 and the SocialQuer1–3 variants. The view's own
        /// code is what later switches them on or off in groups of three.
        /// </summary>
        public static BindableProperty IsButtonSocial1VisibleProperty = BindableProperty.Create(nameof(IsButtonSocial1Visible), typeof(bool), typeof(WelcomeViewSix), false, BindingMode.TwoWay);
        public static BindableProperty IsButtonSocial2VisibleProperty = BindableProperty.Create(nameof(IsButtonSocial2Visible), typeof(bool), typeof(WelcomeViewSix), false, BindingMode.TwoWay);
        public static BindableProperty IsButtonSocial3VisibleProperty = BindableProperty.Create(nameof(IsButtonSocial3Visible), typeof(bool), typeof(WelcomeViewSix), false, BindingMode.TwoWay);
        public static BindableProperty IsButtonSocialQuer1VisibleProperty = BindableProperty.Create(nameof(IsButtonSocialQuer1Visible), typeof(bool), typeof(WelcomeViewSix), false, BindingMode.TwoWay);
        public static BindableProperty IsButtonSocialQuer2VisibleProperty = BindableProperty.Create(nameof(IsButtonSocialQuer2Visible), typeof(bool), typeof(WelcomeViewSix), false, BindingMode.TwoWay);
        public static BindableProperty IsButtonSocialQuer3VisibleProperty = BindableProperty.Create(nameof(IsButtonSocialQuer3Visible), typeof(bool), typeof(WelcomeViewSix), false, BindingMode.TwoWay);
        /// <summary>
        /// Defaults to true. No code in this class reads or writes it, so it only takes effect
        /// through XAML bindings.
        /// </summary>
        public static BindableProperty IsSocialMediaProperty = BindableProperty.Create(nameof(IsSocialMedia), typeof(bool), typeof(WelcomeViewSix), true, BindingMode.TwoWay);

        /// <summary>
        /// Every button caption defaults to the same text until the host assigns one.
        /// </summary>
        public static BindableProperty Button1TextProperty = BindableProperty.Create(nameof(Button1Text), typeof(string), typeof(WelcomeViewSix), "Welcome", BindingMode.TwoWay);
        public static BindableProperty Button2TextProperty = BindableProperty.Create(nameof(Button2Text), typeof(string), typeof(WelcomeViewSix), "Welcome", BindingMode.TwoWay);
        public static BindableProperty Button3TextProperty = BindableProperty.Create(nameof(Button3Text), typeof(string), typeof(WelcomeViewSix), "Welcome", BindingMode.TwoWay);

        public static BindableProperty Button4TextProperty = BindableProperty.Create(nameof(Button4Text), typeof(string), typeof(WelcomeViewSix), "Welcome", BindingMode.TwoWay);
        public static BindableProperty Button5TextProperty = BindableProperty.Create(nameof(Button5Text), typeof(string), typeof(WelcomeViewSix), "Welcome", BindingMode.TwoWay);
        public static BindableProperty Button6TextProperty = BindableProperty.Create(nameof(Button6Text), typeof(string), typeof(WelcomeViewSix), "Welcome", BindingMode.TwoWay);

        /// <summary>
        /// Default icon file names. Buttons 4–6 reuse the same three icons as buttons 1–3.
        /// </summary>
        public static BindableProperty Button1ImageProperty = BindableProperty.Create(nameof(Button1Image), typeof(string), typeof(WelcomeViewSix), "newlist_76x76.png", BindingMode.TwoWay);
        public static BindableProperty Button2ImageProperty = BindableProperty.Create(nameof(Button2Image), typeof(string), typeof(WelcomeViewSix), "calendar_76x76.png", BindingMode.TwoWay);
        public static BindableProperty Button3ImageProperty = BindableProperty.Create(nameof(Button3Image), typeof(string), typeof(WelcomeViewSix), "list_icon_76x76.png", BindingMode.TwoWay);

        public static BindableProperty Button4ImageProperty = BindableProperty.Create(nameof(Button4Image), typeof(string), typeof(WelcomeViewSix), "newlist_76x76.png", BindingMode.TwoWay);
        public static BindableProperty Button5ImageProperty = BindableProperty.Create(nameof(Button5Image), typeof(string), typeof(WelcomeViewSix), "calendar_76x76.png", BindingMode.TwoWay);
        public static BindableProperty Button6ImageProperty = BindableProperty.Create(nameof(Button6Image), typeof(string), typeof(WelcomeViewSix), "list_icon_76x76.png", BindingMode.TwoWay);

        /// <summary>
        /// The constructor writes these three social icon names again before InitializeComponent,
        /// with the same values as the defaults.
        /// </summary>
        public static BindableProperty ButtonSocial1ImageProperty = BindableProperty.Create(nameof(ButtonSocial1Image), typeof(string), typeof(WelcomeViewSix), "facebook_40x40.png", BindingMode.TwoWay);
        public static BindableProperty ButtonSocial2ImageProperty = BindableProperty.Create(nameof(ButtonSocial2Image), typeof(string), typeof(WelcomeViewSix), "twitter_40x40.png", BindingMode.TwoWay);
        public static BindableProperty ButtonSocial3ImageProperty = BindableProperty.Create(nameof(ButtonSocial3Image), typeof(string), typeof(WelcomeViewSix), "instagram_40x40.png", BindingMode.TwoWay);

        /// <summary>
        /// All six buttons share one default background color, given as a hex string.
        /// </summary>
        public static BindableProperty Button1BackgroundColorProperty = BindableProperty.Create(nameof(Button1BackgroundColor), typeof(Color), typeof(WelcomeViewSix), Color.FromHex("#ABBCBA"), BindingMode.TwoWay);
        public static BindableProperty Button2BackgroundColorProperty = BindableProperty.Create(nameof(Button2BackgroundColor), typeof(Color), typeof(WelcomeViewSix), Color.FromHex("#ABBCBA"), BindingMode.TwoWay);
        public static BindableProperty Button3BackgroundColorProperty = BindableProperty.Create(nameof(Button3BackgroundColor), typeof(Color), typeof(WelcomeViewSix), Color.FromHex("#ABBCBA"), BindingMode.TwoWay);

        public static BindableProperty Button4BackgroundColorProperty = BindableProperty.Create(nameof(Button4BackgroundColor), typeof(Color), typeof(WelcomeViewSix), Color.FromHex("#ABBCBA"), BindingMode.TwoWay);
        public static BindableProperty Button5BackgroundColorProperty = BindableProperty.Create(nameof(Button5BackgroundColor), typeof(Color), typeof(WelcomeViewSix), Color.FromHex("#ABBCBA"), BindingMode.TwoWay);
        public static BindableProperty Button6BackgroundColorProperty = BindableProperty.Create(nameof(Button6BackgroundColor), typeof(Color), typeof(WelcomeViewSix), Color.FromHex("#ABBCBA"), BindingMode.TwoWay);

        /// <summary>
        /// Only HideMiddelRow reads this flag. Changing it does not resize the grid until that
        /// method is called.
        /// </summary>
        public static BindableProperty MiddleRowVisibleProperty = BindableProperty.Create(nameof(MiddleRowVisible), typeof(bool), typeof(WelcomeViewSix), false, BindingMode.TwoWay);
        /// <summary>
        /// False means the header is in its video state. StopVideoPlay and Show_headerimage set it
        /// to true, and a header tap with a video set puts it back to false.
        /// </summary>
        public static BindableProperty IsMediaEndedProperty = BindableProperty.Create(nameof(IsMediaEnded), typeof(bool), typeof(WelcomeViewSix), false, BindingMode.TwoWay);
        public static BindableProperty IsHeaderVisibleProperty = BindableProperty.Create(nameof(IsHeaderVisible), typeof(bool), typeof(WelcomeViewSix), false, BindingMode.TwoWay);
        /// <summary>
        /// Empty by default, so no header image is shown unless a host assigns one.
        /// </summary>
        public static BindableProperty HeaderImageProperty = BindableProperty.Create(nameof(HeaderImage), typeof(string), typeof(WelcomeViewSix), "", BindingMode.TwoWay);
        /// <summary>
        /// The default is a non-empty string, so unless a host clears it, OnImageNameTapped takes
        /// the video branch rather than advancing the carousel.
        /// </summary>
        public static BindableProperty HeaderVideoProperty = BindableProperty.Create(nameof(HeaderVideo), typeof(string), typeof(WelcomeViewSix), "https://appserver.example//Images//Gallery//DemoVideo.mp4", BindingMode.TwoWay);
        public static BindableProperty FooterImageProperty = BindableProperty.Create(nameof(FooterImage), typeof(string), typeof(WelcomeViewSix), "", BindingMode.TwoWay);

        /// <summary>
        /// The constructor always overwrites this default: 20 on every side on iOS, 0 on other
        /// platforms.
        /// </summary>
        public static BindableProperty ButtonPaddingProperty = BindableProperty.Create(nameof(ButtonPadding), typeof(Thickness), typeof(WelcomeViewSix), new Thickness(0, 0, 0, 0), BindingMode.TwoWay);
        /// <summary>
        /// BorderRadius and BorderLength use the default binding mode rather than TwoWay. The
        /// constructor keeps the radius at half the length, for example 70 gives 35.
        /// </summary>
        public static BindableProperty BorderRadiusProperty = BindableProperty.Create(nameof(BorderRadius), typeof(int), typeof(WelcomeViewSix), 35);
        public static BindableProperty BorderLengthProperty = BindableProperty.Create(nameof(BorderLength), typeof(int), typeof(WelcomeViewSix), 70);
        /// <summary>
        /// The callback runs only when a different collection instance is assigned to the property.
        /// Adding items to the current collection does not trigger it.
        /// </summary>
        public static BindableProperty HeaderImageListProperty = BindableProperty.Create(nameof(HeaderImageList), typeof(ObservableCollection<ZalnolixImage>), typeof(WelcomeViewSix), new ObservableCollection<ZalnolixImage>(), BindingMode.TwoWay, null, (bindable, oldVal, newVal) =>
        {
            // newVal is not read. The handler reads the already-updated HeaderImageList property
            // instead, which refers to the same collection.
            var currentObject = (WelcomeViewSix)bindable;
            // A new list starts again at its first image.
            currentObject.currentCarouselPosition = 0;

            // As in WelcomeRectangleView: the carousel gets a one-item collection, whose item
            // SliderMoveNext swaps.
            if (currentObject.HeaderImageList.Count > 0)
            {
                // When the list is empty, this step is skipped and the carousel keeps whatever
                // ItemsSource it had before.
                currentObject.StartBild.ItemsSource = new ObservableCollection<ZalnolixImage>() { currentObject.HeaderImageList[0] };
            }
        });
        bool autoSliderRunning = false;
        /// <summary>
        /// Position in HeaderImageList of the image now on the carousel. The HeaderImageList
        /// callback resets it whenever a new list is assigned.
        /// </summary>
        int currentCarouselPosition = 0;
        double width = 0;
        double height = 0;
        CancellationTokenSource tokenSource;
        #endregion Eigenschaften

        #region Click Properties

        /// <summary>
        /// Single notification for every tap in the view. The int is a WelcomevModelButton code or,
        /// for the generic handler, the tapped button's Tag. The sender is the tapped control, so
        /// subscribers can use it to tell apart buttons that send the same code.
        /// </summary>
        public event EventHandler<int> Button_Clicked;

        #endregion Click Properties
        #region Eigenschaften
        /// <summary>
        /// Each property below only wraps GetValue and SetValue on its BindableProperty. It adds no
        /// logic, so changes always go through the binding system.
        /// </summary>
        public bool IsButton1Visible
        {
            get
            {
                return (bool)base.GetValue(IsButton1VisibleProperty);
            }
            set
            {
                base.SetValue(IsButton1VisibleProperty, value);
            }
        }

        public bool IsButton2Visible
        {
            get
            {
                return (bool)base.GetValue(IsButton2VisibleProperty);
            }
            set
            {
                base.SetValue(IsButton2VisibleProperty, value);
            }
        }

        public bool IsButton3Visible
        {
            get
            {
                return (bool)base.GetValue(IsButton3VisibleProperty);
            }
            set
            {
                base.SetValue(IsButton3VisibleProperty, value);
            }
        }

        public bool IsButton4Visible
        {
            get
            {
                return (bool)base.GetValue(IsButton4VisibleProperty);
            }
            set
            {
                base.SetValue(IsButton4VisibleProperty, value);
            }
        }

        public bool IsButton5Visible
        {
            get
            {
                return (bool)base.GetValue(IsButton5VisibleProperty);
            }
            set
            {
                base.SetValue(IsButton5VisibleProperty, value);
            }
        }

        public bool IsButton6Visible
        {
            get
            {
                return (bool)base.GetValue(IsButton6VisibleProperty);
            }
            set
            {
                base.SetValue(IsButton6VisibleProperty, value);
            }
        }

        public bool IsButtonSocial1Visible
        {
            get
            {
                return (bool)base.GetValue(IsButtonSocial1VisibleProperty);
            }
            set
            {
                base.SetValue(IsButtonSocial1VisibleProperty, value);
            }
        }

        public bool IsButtonSocial2Visible
        {
            get
            {
                return (bool)base.GetValue(IsButtonSocial2VisibleProperty);
            }
            set
            {
                base.SetValue(IsButtonSocial2VisibleProperty, value);
            }
        }

        public bool IsButtonSocial3Visible
        {
            get
            {
                return (bool)base.GetValue(IsButtonSocial3VisibleProperty);
            }
            set
            {
                base.SetValue(IsButtonSocial3VisibleProperty, value);
            }
        }


        public bool IsButtonSocialQuer1Visible
        {
            get
            {
                return (bool)base.GetValue(IsButtonSocialQuer1VisibleProperty);
            }
            set
            {
                base.SetValue(IsButtonSocialQuer1VisibleProperty, value);
            }
        }

        public bool IsButtonSocialQuer2Visible
        {
            get
            {
                return (bool)base.GetValue(IsButtonSocialQuer2VisibleProperty);
            }
            set
            {
                base.SetValue(IsButtonSocialQuer2VisibleProperty, value);
            }
        }

        public bool IsButtonSocialQuer3Visible
        {
            get
            {
                return (bool)base.GetValue(IsButtonSocialQuer3VisibleProperty);
            }
            set
            {
                base.SetValue(IsButtonSocialQuer3VisibleProperty, value);
            }
        }

        public bool IsSocialMedia
        {
            get
            {
                return (bool)base.GetValue(IsSocialMediaProperty);
            }
            set
            {
                base.SetValue(IsSocialMediaProperty, value);
            }
        }

        public string Button1Text
        {
            get
            {
                return (string)base.GetValue(Button1TextProperty);
            }
            set
            {
                base.SetValue(Button1TextProperty, value);
            }
        }
        public string Button2Text
        {
            get
            {
                return (string)base.GetValue(Button2TextProperty);
            }
            set
            {
                base.SetValue(Button2TextProperty, value);
            }
        }
        public string Button3Text
        {
            get
            {
                return (string)base.GetValue(Button3TextProperty);
            }
            set
            {
                base.SetValue(Button3TextProperty, value);
            }
        }

        public string Button4Text
        {
            get
            {
                return (string)base.GetValue(Button4TextProperty);
            }
            set
            {
                base.SetValue(Button4TextProperty, value);
            }
        }
        public string Button5Text
        {
            get
            {
                return (string)base.GetValue(Button5TextProperty);
            }
            set
            {
                base.SetValue(Button5TextProperty, value);
            }
        }
        public string Button6Text
        {
            get
            {
                return (string)base.GetValue(Button6TextProperty);
            }
            set
            {
                base.SetValue(Button6TextProperty, value);
            }
        }

        public string Button1Image
        {
            get
            {
                return (string)base.GetValue(Button1ImageProperty);
            }
            set
            {
                base.SetValue(Button1ImageProperty, value);
            }
        }
        public string Button2Image
        {
            get
            {
                return (string)base.GetValue(Button2ImageProperty);
            }
            set
            {
                base.SetValue(Button2ImageProperty, value);
            }
        }
        public string Button3Image
        {
            get
            {
                return (string)base.GetValue(Button3ImageProperty);
            }
            set
            {
                base.SetValue(Button3ImageProperty, value);
            }
        }

        public string Button4Image
        {
            get
            {
                return (string)base.GetValue(Button4ImageProperty);
            }
            set
            {
                base.SetValue(Button4ImageProperty, value);
            }
        }
        public string Button5Image
        {
            get
            {
                return (string)base.GetValue(Button5ImageProperty);
            }
            set
            {
                base.SetValue(Button5ImageProperty, value);
            }
        }
        public string Button6Image
        {
            get
            {
                return (string)base.GetValue(Button6ImageProperty);
            }
            set
            {
                base.SetValue(Button6ImageProperty, value);
            }
        }
        public string ButtonSocial1Image
        {
            get
            {
                return (string)base.GetValue(ButtonSocial1ImageProperty);
            }
            set
            {
                base.SetValue(ButtonSocial1ImageProperty, value);
            }
        }
        public string ButtonSocial2Image
        {
            get
            {
                return (string)base.GetValue(ButtonSocial2ImageProperty);
            }
            set
            {
                base.SetValue(ButtonSocial2ImageProperty, value);
            }
        }
        public string ButtonSocial3Image
        {
            get
            {
                return (string)base.GetValue(ButtonSocial3ImageProperty);
            }
            set
            {
                base.SetValue(ButtonSocial3ImageProperty, value);
            }
        }

        public Color Button1BackgroundColor
        {
            get
            {
                return (Color)base.GetValue(Button1BackgroundColorProperty);
            }
            set
            {
                base.SetValue(Button1BackgroundColorProperty, value);
            }
        }
        public Color Button2BackgroundColor
        {
            get
            {
                return (Color)base.GetValue(Button2BackgroundColorProperty);
            }
            set
            {
                base.SetValue(Button2BackgroundColorProperty, value);
            }
        }
        public Color Button3BackgroundColor
        {
            get
            {
                return (Color)base.GetValue(Button3BackgroundColorProperty);
            }
            set
            {
                base.SetValue(Button3BackgroundColorProperty, value);
            }
        }

        public Color Button4BackgroundColor
        {
            get
            {
                return (Color)base.GetValue(Button4BackgroundColorProperty);
            }
            set
            {
                base.SetValue(Button4BackgroundColorProperty, value);
            }
        }
        public Color Button5BackgroundColor
        {
            get
            {
                return (Color)base.GetValue(Button5BackgroundColorProperty);
            }
            set
            {
                base.SetValue(Button5BackgroundColorProperty, value);
            }
        }
        public Color Button6BackgroundColor
        {
            get
            {
                return (Color)base.GetValue(Button6BackgroundColorProperty);
            }
            set
            {
                base.SetValue(Button6BackgroundColorProperty, value);
            }
        }

        public Thickness ButtonPadding
        {
            get
            {
                return (Thickness)base.GetValue(ButtonPaddingProperty);
            }
            set
            {
                base.SetValue(ButtonPaddingProperty, value);
            }
        }
        public string HeaderImage
        {
            get
            {
                return (string)base.GetValue(HeaderImageProperty);
            }
            set
            {
                base.SetValue(HeaderImageProperty, value);
            }
        }

        /// <summary>
        /// Replacing the whole collection resets the carousel through the property callback.
        /// Editing the existing collection in place does not.
        /// </summary>
        public ObservableCollection<ZalnolixImage> HeaderImageList
        {
            get
            {
                return (ObservableCollection<ZalnolixImage>)base.GetValue(HeaderImageListProperty);
            }
            set
            {
                base.SetValue(HeaderImageListProperty, value);
            }
        }

        public string HeaderVideo
        {
            get
            {
                return (string)base.GetValue(HeaderVideoProperty);
            }
            set
            {
                base.SetValue(HeaderVideoProperty, value);
            }
        }
        
        public bool IsHeaderVisible
        {
            get
            {
                return (bool)base.GetValue(IsHeaderVisibleProperty);
            }
            set
            {
                base.SetValue(IsHeaderVisibleProperty, value);
            }
        }
        public bool IsMediaEnded
        {
            get
            {
                return (bool)base.GetValue(IsMediaEndedProperty);
            }
            set
            {
                base.SetValue(IsMediaEndedProperty, value);
            }
        }

        public string FooterImage
        {
            get
            {
                return (string)base.GetValue(FooterImageProperty);
            }
            set
            {
                base.SetValue(FooterImageProperty, value);
            }
        }

        /// <summary>
        /// Setting this alone changes nothing on screen. HideMiddelRow reads it and applies the
        /// column widths.
        /// </summary>
        public bool MiddleRowVisible
        {
            get
            {
                return (bool)base.GetValue(MiddleRowVisibleProperty);
            }
            set
            {
                base.SetValue(MiddleRowVisibleProperty, value);
            }
        }

        public int BorderLength
        {
            get { return (int)GetValue(BorderLengthProperty); }
            set { SetValue(BorderLengthProperty, value); }
        }
        public int BorderRadius
        {
            get { return (int)GetValue(BorderRadiusProperty); }
            set { SetValue(BorderRadiusProperty, value); }
        }
        #endregion Eigenschaften

        /// <summary>
        /// Sizing properties are set before InitializeComponent so the first binding pass sees the
        /// final values. Only then is BindingContext pointed at the view itself.
        /// </summary>
        public WelcomeViewSix()
        {
            // Created here but never cancelled or read anywhere else in this class.
            tokenSource = new CancellationTokenSource();

            // On iOS the buttons get 20 units of padding and an 80-unit size. Other platforms get
            // no padding and a 70-unit size.
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                ButtonPadding = new Thickness(20, 20, 20, 20);
                // Starts with a count of zero, so Wait blocks until the main-thread action calls
                // Release. This makes the constructor wait until the display info has been read
                // and both sizes have been set.
                SemaphoreSlim sem = new SemaphoreSlim(0);
                // Xamarin.Essentials runs this action right away when the caller is already on the
                // main thread. Otherwise the action is queued to the main thread.
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    var MainDisplayInfo = DeviceDisplay.MainDisplayInfo;
                    // Iphone 5,5s
                    if(MainDisplayInfo.Height == 1136 && MainDisplayInfo.Width == 640)
                    {
                        // 80 / 2 gives a BorderRadius of 40, so the button is drawn as a circle of
                        // diameter 80.
                        BorderLength = 80;
                        BorderRadius = BorderLength / 2;
                    }
                    // Alle anderen
                    else
                    {
                        // The same result as the branch above: length 80, radius 40.
                        BorderLength = 80;
                        BorderRadius = BorderLength / 2;
                    } 
                   
                    sem.Release();
                });
                // Must come after BeginInvokeOnMainThread. Without it, InitializeComponent could
                // run before BorderLength and BorderRadius have their iOS values.
                sem.Wait();
            }
            else
            {
                ButtonPadding = new Thickness(0, 0, 0, 0);
                // 70 / 2 gives 35, which matches the property defaults.
                BorderLength = 70;
                BorderRadius = BorderLength / 2;
            }

            // Each social icon is given its name, and both versions of that button (SocialN and
            // SocialQuerN) start hidden. Nothing is shown until the header media ends or a host
            // enables the buttons.
            ButtonSocial1Image = "facebook_40x40.png";
            IsButtonSocial1Visible = false;
            IsButtonSocialQuer1Visible = false;
            ButtonSocial2Image = "twitter_40x40.png";
            IsButtonSocial2Visible = false;
            IsButtonSocialQuer2Visible = false;
            ButtonSocial3Image = "instagram_40x40.png";
            IsButtonSocial3Visible = false;
            IsButtonSocialQuer3Visible = false;
            InitializeComponent();
            // The view is its own binding source, so XAML bindings resolve against the properties
            // above.
            BindingContext = this;
        }

        /// <summary>
        /// Runs only while IsMediaEnded is false, so repeated calls change nothing after the first
        /// one. Only the Social1–3 set is revealed. The SocialQuer set keeps its current
        /// visibility.
        /// </summary>
        public void StopVideoPlay()
        {
            if (!IsMediaEnded)
            {
                IsMediaEnded = true;
                IsButtonSocial1Visible = true;
                IsButtonSocial2Visible = true;
                IsButtonSocial3Visible = true;
            }
        }

        #region Fire Button Click Events
        /// <summary>
        /// Generic tap handler. It sends the tapped button's Tag as the event code instead of a
        /// fixed enum value. The sender must be a CustomCircleImageButton, otherwise the cast
        /// throws.
        /// </summary>
        private async void XAML_Button_Clicked(object sender, EventArgs e)
        {
            // Field-Button is filled with TAG value 
            var button = (CustomCircleImageButton)sender;
            // The event is raised only after the 300 ms fade-out finishes. The fade-in starts only
            // after all subscribers have returned.
            await button.FadeTo(0, 300);
            Button_Clicked?.Invoke(sender, button.Tag);
            await button.FadeTo(1, 300);
        }
        private async void XAML_Button1_Clicked(object sender, EventArgs e)
        {
            await XAML_Button1.FadeTo(0, 300);
            // Buttons 1 and 2 both send Login (2). Subscribers can tell them apart only by the
            // sender.
            Button_Clicked?.Invoke(sender, (int)WelcomevModelButton.Login);
            await XAML_Button1.FadeTo(1, 300);
        }
        private async void XAML_Button2_Clicked(object sender, EventArgs e)
        {
            await XAML_Button2.FadeTo(0, 300);
            Button_Clicked?.Invoke(sender, (int)WelcomevModelButton.Login);
            await XAML_Button2.FadeTo(1, 300);
        }
        private async void XAML_Button3_Clicked(object sender, EventArgs e)
        {
            await XAML_Button3.FadeTo(0, 300);
            Button_Clicked?.Invoke(sender, (int)WelcomevModelButton.ContactUs);
            await XAML_Button3.FadeTo(1, 300);
        }

        private async void XAML_Button4_Clicked(object sender, EventArgs e)
        {
            await XAML_Button4.FadeTo(0, 300);
            // Sends Surveys (4). No handler here sends Surveys2 (100).
            Button_Clicked?.Invoke(sender, (int)WelcomevModelButton.Surveys);
            await XAML_Button4.FadeTo(1, 300);
        }
        private async void XAML_Button5_Clicked(object sender, EventArgs e)
        {
            await XAML_Button5.FadeTo(0, 300);
            Button_Clicked?.Invoke(sender, (int)WelcomevModelButton.ScanCoupon);
            await XAML_Button5.FadeTo(1, 300);
        }
        private async void XAML_Button6_Clicked(object sender, EventArgs e)
        {
            await XAML_Button6.FadeTo(0, 300);
            Button_Clicked?.Invoke(sender, (int)WelcomevModelButton.ScanGS1);
            await XAML_Button6.FadeTo(1, 300);
        }

        private async void XAML_Button_Social1_Clicked(object sender, EventArgs e)
        {
            // Each Social handler and its SocialQuer partner send the same code, 101–103. For
            // example, both Social1 and SocialQuer1 send 101.
            await XAML_Button_Social1.FadeTo(0, 300);
            Button_Clicked?.Invoke(sender, (int)WelcomevModelButton.Social1);
            await XAML_Button_Social1.FadeTo(1, 300);
        }
        private async void XAML_Button_Social2_Clicked(object sender, EventArgs e)
        {
            await XAML_Button_Social2.FadeTo(0, 300);
            Button_Clicked?.Invoke(sender, (int)WelcomevModelButton.Social2);
            await XAML_Button_Social2.FadeTo(1, 300);
        }
        private async void XAML_Button_Social3_Clicked(object sender, EventArgs e)
        {
            await XAML_Button_Social3.FadeTo(0, 300);
            Button_Clicked?.Invoke(sender, (int)WelcomevModelButton.Social3);
            await XAML_Button_Social3.FadeTo(1, 300);
        }
        private async void XAML_Button_SocialQuer1_Clicked(object sender, EventArgs e)
        {
            await XAML_Button_Social_Quer1.FadeTo(0, 300);
            Button_Clicked?.Invoke(sender, (int)WelcomevModelButton.Social1);
            await XAML_Button_Social_Quer1.FadeTo(1, 300);
        }
        private async void XAML_Button_SocialQuer2_Clicked(object sender, EventArgs e)
        {
            await XAML_Button_Social_Quer2.FadeTo(0, 300);
            Button_Clicked?.Invoke(sender, (int)WelcomevModelButton.Social2);
            await XAML_Button_Social_Quer2.FadeTo(1, 300);
        }
        private async void XAML_Button_SocialQuer3_Clicked(object sender, EventArgs e)
        {
            await XAML_Button_Social_Quer3.FadeTo(0, 300);
            Button_Clicked?.Invoke(sender, (int)WelcomevModelButton.Social3);
            await XAML_Button_Social_Quer3.FadeTo(1, 300);
        }
        #endregion Fire Button Click Events

        /// <summary>
        /// Despite the name, this method both hides and shows: it sets the third column of both
        /// button rows to 3* when MiddleRowVisible is true, and to 0* otherwise. A 0* column takes
        /// no space, which collapses the middle buttons.
        /// </summary>
        public void HideMiddelRow()
        {
            if(MiddleRowVisible)
            {
                XAML_ButtonRow0Column2.Width = new GridLength(3, GridUnitType.Star);
                XAML_ButtonRow1Column2.Width = new GridLength(3, GridUnitType.Star);
            }
            else
            {
                XAML_ButtonRow0Column2.Width = new GridLength(0, GridUnitType.Star);
                XAML_ButtonRow1Column2.Width = new GridLength(0, GridUnitType.Star);
            }
        }

        /// <summary>
        /// Same effect as StopVideoPlay but without its guard, so it runs on every call.
        /// IsMediaEnded is set to true again even if it already was, and the three Social buttons
        /// are shown.
        /// </summary>
        private void Show_headerimage(object sender, EventArgs e)
        {
            IsMediaEnded = true;
            IsButtonSocial1Visible = true;
            IsButtonSocial2Visible = true;
            IsButtonSocial3Visible = true;
        }

        /// <summary>
        /// was selects the set: 1 means Social1–3, 2 means SocialQuer1–3. Any other value changes
        /// nothing. hideshow becomes the visibility of all three buttons in that set.
        /// </summary>
        private void Hideshow_social(int was, bool hideshow)
        {
            if(was == 1)
            {
                IsButtonSocial1Visible = hideshow;
                IsButtonSocial2Visible = hideshow;
                IsButtonSocial3Visible = hideshow;
            }
            if (was == 2)
            {
                IsButtonSocialQuer1Visible = hideshow;
                IsButtonSocialQuer2Visible = hideshow;
                IsButtonSocialQuer3Visible = hideshow;
            }
        }

        /// <summary>
        /// Header tap. With a non-empty HeaderVideo, it hides the Social set and sets IsMediaEnded
        /// back to false. With an empty or null HeaderVideo, it calls SliderMoveNext instead.
        /// </summary>
        private void OnImageNameTapped(object sender, EventArgs args)
        {
            try
            {

                if(!string.IsNullOrEmpty(HeaderVideo))
                {
                    Hideshow_social(1, false);
                    IsMediaEnded = false;
                }
                else
                {
                    SliderMoveNext();
                }

            }
            catch (Exception e)
            {
                // The exception is logged first and then rethrown wrapped, with the view's name as
                // the message, so the original remains available as InnerException.
                ZalnolixTemplate_Logger.Log(LogLevel.ErrorLog, e);
                throw new Exception("WelcomeViewSix", e);
            }
        }
    }
}

/// <summary>
/// Integer codes passed with Button_Clicked. The values start at 2, and the social codes sit at
/// 101–103, apart from the main button codes.
/// </summary>
enum WelcomevModelButton
{
    Login = 2,
    ContactUs = 3,
    Surveys = 4,
    ScanCoupon = 5,
    ScanGS1 = 6,
    Surveys2 = 100,
    Social1 = 101,
    Social2 = 102,
    Social3 = 103,
};
