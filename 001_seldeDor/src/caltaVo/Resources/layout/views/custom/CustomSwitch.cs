/*
 * Switch subclass that adds bindable off-track and thumb colours and only stores them; Gray and
 * Blue apply when nothing sets them.
 */
using Xamarin.Forms;

namespace caltaVo.Resources.layout.views.custom
{
    public class CustomSwitch : Switch
    {
        public static readonly BindableProperty SwitchOffColorProperty = BindableProperty.Create(nameof(SwitchOffColor), typeof(Color), typeof(CustomSwitch), Color.Gray);
        public static readonly BindableProperty SwitchThumbColorProperty = BindableProperty.Create(nameof(SwitchThumbColor), typeof(Color), typeof(CustomSwitch), Color.Blue);

        /// <summary>
        /// Getter and setter go through the bindable property, so XAML styles and bindings can
        /// supply the value.
        /// </summary>
        public Color SwitchOffColor
        {
            get { return (Color)GetValue(SwitchOffColorProperty); }
            set { SetValue(SwitchOffColorProperty, value); }
        }

        public Color SwitchThumbColor
        {
            get { return (Color)GetValue(SwitchThumbColorProperty); }
            set { SetValue(SwitchThumbColorProperty, value); }
        }

        public CustomSwitch() { }
    }
}
