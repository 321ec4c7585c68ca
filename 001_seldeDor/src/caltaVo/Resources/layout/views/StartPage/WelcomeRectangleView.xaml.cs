/*
 * A start-page card that lays out up to four tappable tiles in a two-row grid, a header image
 * carousel and a header video. Bindable properties drive it: the visibility flags and
 * MiddleRowVisible resize grid columns to 3 or 0 stars, and assigning HeaderImageList seeds the
 * carousel with its first image. SliderMoveNext advances a position index and swaps the single
 * item shown, and StartAutoSlider repeats it on a timer loop until StopAutoSlider cancels the
 * token source they share. OnSizeAllocated rebuilds the outer grid rows when the size changes, and
 * tile taps fade the tile and raise Button_Clicked with its number 1 to 4.
 */
using caltaVo.Resources.layout.util;
using seldeDor.ErrorManagment;
using caltaVo.Resources.layout.views.custom;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;

namespace caltaVo.Resources.layout.views.StartPage
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WelcomeRectangleView : ContentView
    {
        /// <summary>
        /// Showing a tile gives its column a weight of 3 stars and hiding it gives 0 stars, so the
        /// column collapses while the other columns share the row. The next three visibility
        /// properties work the same way, each on its own column.
        /// </summary>
        public static BindableProperty IsButton1VisibleProperty = BindableProperty.Create(nameof(IsButton1Visible), typeof(bool), typeof(WelcomeRectangleView), false, BindingMode.TwoWay, null, (bindable, oldVal, newVal) =>
        {
            if ((bool)newVal)
                ((WelcomeRectangleView)bindable).XAML_ButtonRow0Column1.Width = new GridLength(3, GridUnitType.Star);
            else
                ((WelcomeRectangleView)bindable).XAML_ButtonRow0Column1.Width = new GridLength(0, GridUnitType.Star);
        });
        /// <summary>
        /// Row 0 column 2 is also written by HideMiddelRow, so whichever of IsButton2Visible and
        /// MiddleRowVisible changed last sets its width; the same holds for IsButton4Visible and
        /// row 1 column 2.
        /// </summary>
        public static BindableProperty IsButton2VisibleProperty = BindableProperty.Create(nameof(IsButton2Visible), typeof(bool), typeof(WelcomeRectangleView), false, BindingMode.TwoWay, null, (bindable, oldVal, newVal) =>
        {
            if ((bool)newVal)
                ((WelcomeRectangleView)bindable).XAML_ButtonRow0Column2.Width = new GridLength(3, GridUnitType.Star);
            else
                ((WelcomeRectangleView)bindable).XAML_ButtonRow0Column2.Width = new GridLength(0, GridUnitType.Star);
        });
        public static BindableProperty IsButton3VisibleProperty = BindableProperty.Create(nameof(IsButton3Visible), typeof(bool), typeof(WelcomeRectangleView), false, BindingMode.TwoWay, null, (bindable, oldVal, newVal) =>
        {
            if ((bool)newVal)
                ((WelcomeRectangleView)bindable).XAML_ButtonRow1Column1.Width = new GridLength(3, GridUnitType.Star);
            else
                ((WelcomeRectangleView)bindable).XAML_ButtonRow1Column1.Width = new GridLength(0, GridUnitType.Star);
        });
        public static BindableProperty IsButton4VisibleProperty = BindableProperty.Create(nameof(IsButton4Visible), typeof(bool), typeof(WelcomeRectangleView), false, BindingMode.TwoWay, null, (bindable, oldVal, newVal) =>
        {
            if ((bool)newVal)
                ((WelcomeRectangleView)bindable).XAML_ButtonRow1Column2.Width = new GridLength(3, GridUnitType.Star);
            else
                ((WelcomeRectangleView)bindable).XAML_ButtonRow1Column2.Width = new GridLength(0, GridUnitType.Star);
        });
        /// <summary>
        /// The text, image and colour properties have empty change callbacks, so their values reach
        /// the tiles only through XAML bindings. Those bindings resolve against this view because
        /// the constructor makes it its own binding context.
        /// </summary>
        public static BindableProperty Button1TextProperty = BindableProperty.Create(nameof(Button1Text), typeof(string), typeof(WelcomeRectangleView), string.Empty, BindingMode.TwoWay, null, (bindable, oldVal, newVal) => { });
        public static BindableProperty Button2TextProperty = BindableProperty.Create(nameof(Button2Text), typeof(string), typeof(WelcomeRectangleView), string.Empty, BindingMode.TwoWay, null, (bindable, oldVal, newVal) => { });
        public static BindableProperty Button3TextProperty = BindableProperty.Create(nameof(Button3Text), typeof(string), typeof(WelcomeRectangleView), string.Empty, BindingMode.TwoWay, null, (bindable, oldVal, newVal) => { });
        public static BindableProperty Button4TextProperty = BindableProperty.Create(nameof(Button4Text), typeof(string), typeof(WelcomeRectangleView), string.Empty, BindingMode.TwoWay, null, (bindable, oldVal, newVal) => { });
        public static BindableProperty Button1ImageProperty = BindableProperty.Create(nameof(Button1Image), typeof(string), typeof(WelcomeRectangleView), string.Empty, BindingMode.TwoWay, null, (bindable, oldVal, newVal) => { });
        public static BindableProperty Button2ImageProperty = BindableProperty.Create(nameof(Button2Image), typeof(string), typeof(WelcomeRectangleView), string.Empty, BindingMode.TwoWay, null, (bindable, oldVal, newVal) => { });
        public static BindableProperty Button3ImageProperty = BindableProperty.Create(nameof(Button3Image), typeof(string), typeof(WelcomeRectangleView), string.Empty, BindingMode.TwoWay, null, (bindable, oldVal, newVal) => { });
        public static BindableProperty Button4ImageProperty = BindableProperty.Create(nameof(Button4Image), typeof(string), typeof(WelcomeRectangleView), string.Empty, BindingMode.TwoWay, null, (bindable, oldVal, newVal) => { });
        public static BindableProperty Button1BackgroundColorProperty = BindableProperty.Create(nameof(Button1BackgroundColor), typeof(Color), typeof(WelcomeRectangleView), Color.Black, BindingMode.TwoWay, null, (bindable, oldVal, newVal) => { });
        public static BindableProperty Button2BackgroundColorProperty = BindableProperty.Create(nameof(Button2BackgroundColor), typeof(Color), typeof(WelcomeRectangleView), Color.Black, BindingMode.TwoWay, null, (bindable, oldVal, newVal) => { });
        public static BindableProperty Button3BackgroundColorProperty = BindableProperty.Create(nameof(Button3BackgroundColor), typeof(Color), typeof(WelcomeRectangleView), Color.Black, BindingMode.TwoWay, null, (bindable, oldVal, newVal) => { });
        public static BindableProperty Button4BackgroundColorProperty = BindableProperty.Create(nameof(Button4BackgroundColor), typeof(Color), typeof(WelcomeRectangleView), Color.Black, BindingMode.TwoWay, null, (bindable, oldVal, newVal) => { });
        /// <summary>
        /// Any change calls HideMiddelRow, which sets the column 2 widths of both rows from the new
        /// value. The default is true and the callback runs only on a change, so the XAML widths
        /// stand until the property is first set to false.
        /// </summary>
        public static BindableProperty MiddleRowVisibleProperty = BindableProperty.Create(nameof(MiddleRowVisible), typeof(bool), typeof(WelcomeRectangleView), true, BindingMode.TwoWay, null, (bindable, oldVal, newVal) =>
        {
            ((WelcomeRectangleView)bindable).HideMiddelRow();
        });
        /// <summary>
        /// Nothing reacts here. StopVideoPlay, Show_headerimage, OnImageNameTapped and
        /// OnSizeAllocated only set the flag, and any effect comes from what binds to it.
        /// </summary>
        public static BindableProperty IsMediaEndedProperty = BindableProperty.Create(nameof(IsMediaEnded), typeof(bool), typeof(WelcomeRectangleView), false, BindingMode.TwoWay, null, (bindable, oldVal, newVal) =>
        {
        });
        public static BindableProperty IsHeaderVisibleProperty = BindableProperty.Create(nameof(IsHeaderVisible), typeof(bool), typeof(WelcomeRectangleView), true, BindingMode.TwoWay, null, (bindable, oldVal, newVal) =>
        {
        });
        public static BindableProperty HeaderImageProperty = BindableProperty.Create(nameof(HeaderImage), typeof(string), typeof(WelcomeRectangleView), string.Empty, BindingMode.TwoWay, null, (bindable, oldVal, newVal) => { });
        public static BindableProperty HeaderVideoProperty = BindableProperty.Create(nameof(HeaderVideo), typeof(string), typeof(WelcomeRectangleView), string.Empty, BindingMode.TwoWay, null, (bindable, oldVal, newVal) => { });
        public static BindableProperty FooterImageProperty = BindableProperty.Create(nameof(FooterImage), typeof(string), typeof(WelcomeRectangleView), string.Empty, BindingMode.TwoWay, null, (bindable, oldVal, newVal) => { });
        /// <summary>
        /// The default list is one instance made once with the property, so views that never assign
        /// a list read the same empty collection. The callback runs only when a different list is
        /// assigned and does not watch items added to an existing list.
        /// </summary>
        public static BindableProperty HeaderImageListProperty = BindableProperty.Create(nameof(HeaderImageList), typeof(ObservableCollection<ZalnolixImage>), typeof(WelcomeRectangleView), new ObservableCollection<ZalnolixImage>(), BindingMode.TwoWay, null, (bindable, oldVal, newVal) =>
        {
            var currentObject = (WelcomeRectangleView)bindable;
            // A new list starts again at its first image.
            currentObject.currentCarouselPosition = 0;

            // The carousel shows a one-item collection holding the current image, and
            // SliderMoveNext later swaps that item. With an empty list, ItemsSource is left as it
            // was.
            if (currentObject.HeaderImageList.Count > 0)
            {
                currentObject.StartBild.ItemsSource = new ObservableCollection<ZalnolixImage>() { currentObject.HeaderImageList[0] };                   
            }
        });

        /// <summary>
        /// Guards StartAutoSlider so only one timer loop runs; StopAutoSlider clears it.
        /// </summary>
        bool autoSliderRunning = false;
        /// <summary>
        /// Index into HeaderImageList of the image the carousel shows; SliderMoveNext keeps it in
        /// the range 0 to Count - 1.
        /// </summary>
        int currentCarouselPosition = 0;
        /// <summary>
        /// Raised after a tile fades out, with the tile as sender and its number 1 to 4 as the
        /// argument.
        /// </summary>
        public event EventHandler<int> Button_Clicked;

        public bool IsButton1Visible
        {
            get { return (bool)GetValue(IsButton1VisibleProperty); }
            set { this.SetValue(IsButton1VisibleProperty, value); }
        }

        public bool IsButton2Visible
        {
            get { return (bool)GetValue(IsButton2VisibleProperty); }
            set { this.SetValue(IsButton2VisibleProperty, value); }
        }
        public bool IsButton3Visible
        {
            get { return (bool)GetValue(IsButton3VisibleProperty); }
            set { this.SetValue(IsButton3VisibleProperty, value); }
        }
        public bool IsButton4Visible
        {
            get { return (bool)GetValue(IsButton4VisibleProperty); }
            set { this.SetValue(IsButton4VisibleProperty, value); }
        }


        public string Button1Text
        {
            get { return (string)GetValue(Button1TextProperty); }
            set { this.SetValue(Button1TextProperty, value); }
        }
        public string Button2Text
        {
            get { return (string)GetValue(Button2TextProperty); }
            set { this.SetValue(Button2TextProperty, value); }
        }
        public string Button3Text
        {
            get { return (string)GetValue(Button3TextProperty); }
            set { this.SetValue(Button3TextProperty, value); }
        }
        public string Button4Text
        {
            get { return (string)GetValue(Button4TextProperty); }
            set { this.SetValue(Button4TextProperty, value); }
        }


        public string Button1Image
        {
            get { return (string)GetValue(Button1ImageProperty); }
            set { this.SetValue(Button1ImageProperty, value); }
        }
        public string Button2Image
        {
            get { return (string)GetValue(Button2ImageProperty); }
            set { this.SetValue(Button2ImageProperty, value); }
        }
        public string Button3Image
        {
            get { return (string)GetValue(Button3ImageProperty); }
            set { this.SetValue(Button3ImageProperty, value); }
        }
        public string Button4Image
        {
            get { return (string)GetValue(Button4ImageProperty); }
            set { this.SetValue(Button4ImageProperty, value); }
        }



        public Color Button1BackgroundColor
        {
            get { return (Color)GetValue(Button1BackgroundColorProperty); }
            set { this.SetValue(Button1BackgroundColorProperty, value); }
        }
        public Color Button2BackgroundColor
        {
            get { return (Color)GetValue(Button2BackgroundColorProperty); }
            set { this.SetValue(Button2BackgroundColorProperty, value); }
        }
        public Color Button3BackgroundColor
        {
            get { return (Color)GetValue(Button3BackgroundColorProperty); }
            set { this.SetValue(Button3BackgroundColorProperty, value); }
        }
        public Color Button4BackgroundColor
        {
            get { return (Color)GetValue(Button4BackgroundColorProperty); }
            set { this.SetValue(Button4BackgroundColorProperty, value); }
        }
        public string HeaderImage
        {
            get { return (string)GetValue(HeaderImageProperty); }
            set { this.SetValue(HeaderImageProperty, value); }
        }

        public ObservableCollection<ZalnolixImage> HeaderImageList
        {
            get { return (ObservableCollection<ZalnolixImage>)GetValue(HeaderImageListProperty); }
            set { this.SetValue(HeaderImageListProperty, value); }
        }
        public string HeaderVideo
        {
            get { return (string)GetValue(HeaderVideoProperty); }
            set { this.SetValue(HeaderVideoProperty, value); }
        }
        public bool IsHeaderVisible
        {
            get { return (bool)GetValue(IsHeaderVisibleProperty); }
            set { this.SetValue(IsHeaderVisibleProperty, value); }
        }
        public bool IsMediaEnded
        {
            get { return (bool)GetValue(IsMediaEndedProperty); }
            set { this.SetValue(IsMediaEndedProperty, value); }
        }

        public string FooterImage
        {
            get { return (string)GetValue(FooterImageProperty); }
            set { this.SetValue(FooterImageProperty, value); }
        }


        public bool MiddleRowVisible
        {
            get { return (bool)GetValue(MiddleRowVisibleProperty); }
            set { this.SetValue(MiddleRowVisibleProperty, value); }
        }
        
        /// <summary>
        /// StartAutoSlider takes its token for the loop. StopAutoSlider cancels it and replaces it,
        /// so the next start gets a fresh, uncancelled token.
        /// </summary>
        private CancellationTokenSource tokenSource = new CancellationTokenSource();

        public WelcomeRectangleView()
        {
            InitializeComponent();

            // Binding to itself lets the XAML bind straight to this view's bindable properties.
            this.BindingContext = this;
        }

        /// <summary>
        /// Writes the flag only when it is false, so calling this again while it is already ended
        /// raises no second property change.
        /// </summary>
        public void StopVideoPlay()
        {
            if (!IsMediaEnded)
            {
                IsMediaEnded = true;
            }
        }




        private async void XAML_Button_Clicked(object sender, EventArgs e)
        {
            // This is shared by all four card tiles. Tag holds 1 to 4 in the XAML.
            var button = (CustomCardView)sender;
            // The event fires between the fade-out and the fade-in, each 300 ms, so handlers run
            // while the tile is transparent. The fade-in waits until the synchronous part of the
            // handlers returns.
            await button.FadeTo(0, 300);
            Button_Clicked?.Invoke(sender, button.Tag);
            await button.FadeTo(1, 300);
        }


        private async void XAML_Button1_Clicked(object sender, EventArgs e)
        {
            // Same fade-and-raise sequence as the shared handler, but the tile number is fixed at
            // 1 rather than read from Tag; the next three handlers do the same for 2, 3 and 4.
            await XAML_Button1.FadeTo(0, 300);
            Button_Clicked?.Invoke(sender, 1);
            await XAML_Button1.FadeTo(1, 300);
        }


        private async void XAML_Button2_Clicked(object sender, EventArgs e)
        {
            await XAML_Button2.FadeTo(0, 300);
            Button_Clicked?.Invoke(sender, 2);
            await XAML_Button2.FadeTo(1, 300);
        }


        private async void XAML_Button3_Clicked(object sender, EventArgs e)
        {
            await XAML_Button3.FadeTo(0, 300);
            Button_Clicked?.Invoke(sender, 3);
            await XAML_Button3.FadeTo(1, 300);
        }


        private async void XAML_Button4_Clicked(object sender, EventArgs e)
        {
            await XAML_Button4.FadeTo(0, 300);
            Button_Clicked?.Invoke(sender, 4);
            await XAML_Button4.FadeTo(1, 300);
        }




        /// <summary>
        /// Sets column 2 of both button rows to 3 stars when MiddleRowVisible is true and to 0
        /// stars when it is false, hiding the tiles in that column.
        /// </summary>
        public void HideMiddelRow()
        {
            if (this.MiddleRowVisible == true)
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
        private void Show_headerimage (object sender, EventArgs e)
        {
            // Sets the ended flag, the same state StopVideoPlay and a landscape resize produce.
            IsMediaEnded = true;
        }


        private void OnImageNameTapped(object sender, EventArgs args)
        {
            try
            {
                // With a header video set, a tap clears the ended flag; without one, the tap
                // advances the image carousel by one.
                if(!string.IsNullOrEmpty(HeaderVideo))
                {
                    this.IsMediaEnded = false;
                }
                else
                {
                    SliderMoveNext();
                }
            }
            catch (Exception e)
            {                           
                // Logs the exception, then rethrows it wrapped with the view's name as message, so
                // the caller still sees the failure.
                ZalnolixTemplate_Logger.Log(LogLevel.ErrorLog, e, 422, "OnImageNameTapped", "C:\\Git\\AppEntwicklung\\xamarinlibrary\\caltaVo\\caltaVo\\Resources\\layout\\views\\StartPage\\WelcomeRectangleView.xaml.cs");
                throw new System.Exception("WelcomeRectangleView", e);
            }
        }

        /// <summary>
        /// Last size seen by OnSizeAllocated. Starting at 0 makes the first non-zero allocation
        /// rebuild the rows.
        /// </summary>
        double width = 0;
        double height = 0;
        /// <summary>
        /// Results of the portrait calculation, used as star weights for the image and button rows.
        /// </summary>
        double imageHeight = 0;
        double buttonHeight = 0;
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // Layout can call this repeatedly with the same size. The rows are rebuilt only when
            // the width or height changes, so each orientation flip triggers one rebuild.
            if (width != this.width || height != this.height)
            {
                this.width = width;
                this.height = height;
                // Wider than tall counts as landscape. The video is marked ended and the carousel
                // hidden. The middle row takes all the height between two zero-height rows, and
                // the background image shows.
                if (width > height) //Landscape
                {
                    if (!string.IsNullOrEmpty(HeaderVideo))
                    {
                        this.IsMediaEnded = true;
                    }
                    StartBild.IsVisible = false;
                    OuterGrid.RowDefinitions.Clear();
                    OuterGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0, GridUnitType.Absolute) });
                    OuterGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                    OuterGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0, GridUnitType.Absolute) });
                    BackgroundBild.IsVisible = true;
                }
                else //Portrait
                {
                    // The portrait rebuild is posted to the main thread, so it runs after this
                    // call returns.
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        var screenWidth = DeviceDisplay.MainDisplayInfo.Width;
                        // The image row gets three fifths of the display width in pixels, matching
                        // a 5:3 image. For a 1080 by 1920 display, imageHeight is 648 and
                        // buttonHeight 1272 on Android; on an iOS phone they are 638 and 1282, and
                        // on an iOS tablet 598 and 1322.
                        imageHeight = ((screenWidth / 5.0) * 3);
                        if (DeviceInfo.Platform == DevicePlatform.iOS)
                        {
                            if (Device.Idiom == TargetIdiom.Tablet)
                            {
                                imageHeight = imageHeight - 50;
                            }
                            else
                            {
                                imageHeight = imageHeight - 10;
                            }
                        }
                        var screenHeight = DeviceDisplay.MainDisplayInfo.Height;
                        buttonHeight = screenHeight - imageHeight;
                        // Clamping keeps the star weights non-negative if the display reports a
                        // height smaller than the image row.
                        if (imageHeight < 0) imageHeight = 0;
                        if (buttonHeight < 0) buttonHeight = 0;
                        BackgroundBild.IsVisible = false;
                        OuterGrid.RowDefinitions.Clear();
                        // Both rows use star units, so only the ratio of the two values matters,
                        // not their pixel size. For example, 648 and 1272 split the height about
                        // one third to two thirds.
                        OuterGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(imageHeight, GridUnitType.Star) });
                        OuterGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(buttonHeight, GridUnitType.Star) });
                        OuterGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0, GridUnitType.Absolute) });
                        StartBild.IsVisible = true;
                    });
                }
            }
        }

        /// <summary>
        /// HeaderImage is taken from currentCarouselPosition, the index SliderMoveNext maintains;
        /// the event arguments are not read.
        /// </summary>
        private void StartBild_PositionSelected(object sender, CarouselView.FormsPlugin.Abstractions.PositionSelectedEventArgs e)
        {
            // An empty list is skipped so the index lookup cannot run out of range.
            if (HeaderImageList.Count > 0)
            {
                HeaderImage = HeaderImageList[currentCarouselPosition].Image;
            }            
        }

        public void SliderMoveNext()
        {
            // Runs on the main thread because it changes the carousel's items. Calls from the
            // timer loop arrive on a worker thread.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                // This is the one-item collection set by the HeaderImageList callback. Its item is
                // changed in place rather than replacing ItemsSource.
                ObservableCollection<ZalnolixImage> item = ((StartBild.ItemsSource as ObservableCollection<ZalnolixImage>));

                // An empty list has no image to move to.
                if (HeaderImageList.Count == 0)
                {
                    return;
                }

                // This steps through HeaderImageList and wraps at the end. With 3 images, position
                // 2 becomes 3, which equals Count, so it resets to 0.
                currentCarouselPosition++;
                if (currentCarouselPosition == HeaderImageList.Count)
                {
                    currentCarouselPosition = 0;
                }

                // The next image is added before the old one is removed, so the collection never
                // becomes empty during the change. With [A, B, C] showing A, the position goes to
                // 1, and the items become [A, B] and then [B].
                item.Add(HeaderImageList[currentCarouselPosition]);

                item.RemoveAt(0);
            });            
        }    

        public void StopAutoSlider()
        {
            // Calling stop when no loop runs does nothing.
            if (autoSliderRunning == true)
            {
                // The loop holds the old token, so it exits once its current delay ends;
                // Task.Delay is not given the token and is not cut short. The check after the
                // delay keeps that last wake-up from moving the slider.
                tokenSource.Cancel();
                tokenSource.Dispose();
                tokenSource = new CancellationTokenSource();
                autoSliderRunning = false;
            }
        }

        public void StartAutoSlider (int seconds)
        {
            if (autoSliderRunning == false)
            {
                // With zero or one image there is nothing to cycle, so no loop starts and the
                // running flag stays false.
                if (HeaderImageList.Count > 1)
                {
                    var token = tokenSource.Token;
                    // The loop waits the given number of seconds before each move, so the first
                    // change comes one interval after starting. The loop stops only through the
                    // token.
                    Task task = new Task(async () =>
                    {
                        while (!token.IsCancellationRequested)
                        {
                            await Task.Delay(TimeSpan.FromSeconds(seconds));
                            if (token.IsCancellationRequested == false)
                            {
                                SliderMoveNext();
                            }
                        }

                    });
                    task.Start();

                    autoSliderRunning = true;
                }
            }
        }
    }
}
