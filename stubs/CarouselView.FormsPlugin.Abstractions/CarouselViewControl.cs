// Stand-in for CarouselView.FormsPlugin: a paged view over ItemsSource, one item shown at a
// time. Changing Position selects that page and raises PositionSelected, as the plugin's
// renderer does after a swipe or a programmatic move.
using System;
using System.Collections;
using Xamarin.Forms;

namespace CarouselView.FormsPlugin.Abstractions
{
    public enum ScrollDirection
    {
        Left,
        Right
    }

    public class PositionSelectedEventArgs : EventArgs
    {
        public int NewValue { get; set; }
        public ScrollDirection Direction { get; set; }
    }

    public class CarouselViewControl : View
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(CarouselViewControl), null);
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(CarouselViewControl), null);
        public static readonly BindableProperty PositionProperty = BindableProperty.Create(nameof(Position), typeof(int), typeof(CarouselViewControl), 0, BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ((CarouselViewControl)bindable).PositionSelected?.Invoke(bindable, new PositionSelectedEventArgs
            {
                NewValue = (int)newValue,
                Direction = (int)newValue > (int)oldValue ? ScrollDirection.Right : ScrollDirection.Left
            }));

        public event EventHandler<PositionSelectedEventArgs> PositionSelected;

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        public int Position
        {
            get { return (int)GetValue(PositionProperty); }
            set { SetValue(PositionProperty, value); }
        }
    }
}

namespace CarouselView.FormsPlugin.Droid
{
    public static class CarouselViewRenderer
    {
        public static bool IsInitialized { get; private set; }

        public static void Init()
        {
            IsInitialized = true;
        }
    }
}
