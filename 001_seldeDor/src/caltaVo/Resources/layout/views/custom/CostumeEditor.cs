/*
 * Editor subclass that adds a bindable UnderlineColor defaulting to Transparent; this class only
 * stores the value and draws nothing itself.
 */
using Xamarin.Forms;

namespace caltaVo.Resources.layout.views.custom
{
    public class CostumeEditor : Editor
    {
        /// <summary>
        /// Default Transparent means no visible underline.
        /// </summary>
        public static readonly BindableProperty UnderlineColorProperty = BindableProperty.Create(nameof(UnderlineColor), typeof(Color), typeof(CostumeEditor), Color.Transparent);

        /// <summary>
        /// Reads and writes go through the bindable property, so styles and bindings can set it.
        /// </summary>
        public Color UnderlineColor
        {
            get { return (Color)GetValue(UnderlineColorProperty); }
            set { SetValue(UnderlineColorProperty, value); }
        }

        public CostumeEditor() { }
    }
}
