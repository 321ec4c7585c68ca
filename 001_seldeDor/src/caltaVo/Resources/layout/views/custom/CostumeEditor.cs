using Xamarin.Forms;

namespace caltaVo.Resources.layout.views.custom
{
    public class CostumeEditor : Editor
    {
        /// <summary>
        /// Owner type is given as CostumeEntry, not CostumeEditor; default Transparent means no
        /// visible underline.
        /// </summary>
        public static readonly BindableProperty UnderlineColorProperty = BindableProperty.Create(nameof(UnderlineColor), typeof(Color), typeof(CostumeEntry), Color.Transparent);

        public Color UnderlineColor
        {
            get { return (Color)GetValue(UnderlineColorProperty); }
            set { SetValue(UnderlineColorProperty, value); }
        }

        public CostumeEditor() { }
    }
}
