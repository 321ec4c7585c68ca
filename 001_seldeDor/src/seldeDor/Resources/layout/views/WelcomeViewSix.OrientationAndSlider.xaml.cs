/*
 * Adapts the welcome view's layout to the device orientation and drives its header image carousel.
 * OnSizeAllocated rebuilds OuterGrid's three rows whenever the size changes. Landscape shows only
 * the middle row plus the background image, while portrait uses header, content and button rows.
 * SliderMoveNext appends the next image from HeaderImageList to the carousel's bound collection
 * and drops the first one. StartAutoSlider repeats that on a timer until StopAutoSlider cancels
 * the shared token source and replaces it for the next start.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using caltaVo.Resources.layout.util;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace seldeDor.Resources.layout.views
{
    public partial class WelcomeViewSix : ContentView
    {
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // Comparing against the stored size skips rebuilding the rows when the allocated size
            // is unchanged.
            if (this.width != width || this.height != height)
            {
                this.width = width;
                this.height = height;
                // Only a strictly wider size counts as landscape, so a square size takes the
                // portrait branch.
                if (width > height)
                {
                    if (!string.IsNullOrEmpty(this.HeaderVideo))
                    {
                        // Marking a header video as ended here lets the portrait branch show the
                        // first social set later.
                        IsMediaEnded = true;
                    }
                    StartBild.IsVisible = false;
                    OuterGrid.RowDefinitions.Clear();
                    // Zero-height first and last rows hand the whole height to the single star row
                    // in the middle.
                    OuterGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0, GridUnitType.Absolute) });
                    OuterGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                    OuterGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0, GridUnitType.Absolute) });
                    Hideshow_social(1, false);
                    Hideshow_social(2, true);
                    BackgroundBild.IsVisible = true;
                }
                else
                {
                    BackgroundBild.IsVisible = false;
                    OuterGrid.RowDefinitions.Clear();

                    if (IsHeaderVisible)
                    {
                        OuterGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(3, GridUnitType.Star) });
                    }
                    else
                    {
                        OuterGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0, GridUnitType.Star) });
                    }

                    OuterGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5, GridUnitType.Star) });

                    // With a real height of 410 or less and any of buttons 4 to 6 visible, the
                    // bottom row collapses, giving 3:5:0 stars. Otherwise it is 3:5:2, so the
                    // header gets 3/10 of the height.
                    if (height != -1 && height <= 410 && (XAML_Button4.IsVisible || XAML_Button5.IsVisible
                        || XAML_Button6.IsVisible))
                    {
                        OuterGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0, GridUnitType.Star) });
                    }
                    else
                    {
                        OuterGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2, GridUnitType.Star) });
                    }

                    if (IsMediaEnded)
                    {
                        Hideshow_social(1, true);
                    }
                    Hideshow_social(2, false);

                    StartBild.IsVisible = true;
                }
            }
        }

        void StartBild_PositionSelected(object sender, CarouselView.FormsPlugin.Abstractions.PositionSelectedEventArgs e)
        {
            if (HeaderImageList.Count > 0)
            {
                // The image is taken from currentCarouselPosition, which SliderMoveNext advances,
                // not from the event arguments.
                this.HeaderImage = HeaderImageList[currentCarouselPosition].Image;
            }
        }

        public void SliderMoveNext()
        {
            // The collection is bound to the UI and this is called from the auto-slider's
            // background loop, so the change is posted to the main thread.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                var collection = StartBild.ItemsSource as ObservableCollection<ZalnolixImage>;

                currentCarouselPosition++;
                // Wraps to the start after the last image; with three images the position runs 0,
                // 1, 2, 0.
                if (currentCarouselPosition == this.HeaderImageList.Count)
                {
                    currentCarouselPosition = 0;
                }

                // Adding before removing keeps the collection from dropping below its current
                // count during the swap.
                collection.Add(HeaderImageList[currentCarouselPosition]);
                collection.RemoveAt(0);
            });
        }

        public void StopAutoSlider()
        {
            if (autoSliderRunning)
            {
                tokenSource.Cancel();
                tokenSource.Dispose();
                // A fresh source is needed because a later StartAutoSlider reads its token from
                // this field.
                tokenSource = new System.Threading.CancellationTokenSource();
                autoSliderRunning = false;
            }
        }

        public void StartAutoSlider(int seconds)
        {
            // The flag prevents a second loop from starting, and fewer than two images leave
            // nothing to rotate.
            if (!autoSliderRunning && this.HeaderImageList.Count > 1)
            {
                var token = tokenSource.Token;
                Task task = new Task(async () =>
                {
                    while (!token.IsCancellationRequested)
                    {
                        await Task.Delay(TimeSpan.FromSeconds(seconds));

                        // Rechecking after the delay means a stop during the wait skips the
                        // pending move.
                        if (!token.IsCancellationRequested)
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
