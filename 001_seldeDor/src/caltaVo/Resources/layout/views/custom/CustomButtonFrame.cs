/*
 * A Frame that holds an arbitrary Tag and raises ClickedButton with that Tag when Touched is
 * called; it detects no touches itself, so callers must invoke Touched.
 */
using System;
using Xamarin.Forms;

namespace caltaVo.Resources.layout.views.custom
{
    public class CustomButtonFrame : Frame
    {
        public static BindableProperty TagProperty = BindableProperty.Create("Tag", typeof(object), typeof(CustomButtonFrame), defaultValue: null, BindingMode.TwoWay);
        public object Tag
        {
            get => GetValue(TagProperty);
            set => SetValue(TagProperty, value);
        }
        
        public event EventHandler<object> ClickedButton;
        public void Touched()
        {
            ClickedButton?.Invoke(this, Tag);
        }
    }
}
