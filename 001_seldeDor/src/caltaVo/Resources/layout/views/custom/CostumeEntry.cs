/*
 * Entry subclass that adds a bindable UnderlineColor defaulting to Transparent; the value is only
 * stored here, with no drawing done.
 */
using Xamarin.Forms;

namespace caltaVo.Resources.layout.views.custom
{
    public class CostumeEntry : Entry
    {
        /// <summary>
        /// It is registered with CostumeEntry as owner, so it is separate from the editor's
        /// property.
        /// </summary>
        public static readonly BindableProperty UnderlineColorProperty = BindableProperty.Create(nameof(UnderlineColor), typeof(Color), typeof(CostumeEntry), Color.Transparent);

        public Color UnderlineColor
        {
            get { return (Color)GetValue(UnderlineColorProperty); }
            set { SetValue(UnderlineColorProperty, value); }
        }

        public CostumeEntry() { }
    }

}
