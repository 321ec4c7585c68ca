using Xamarin.Forms;

namespace seldeDor.Resources.layout.views.custom
{
    /// <summary>
    /// ViewCell whose platform renderer paints SelectedItemBackgroundColor behind the cell while
    /// it is selected.
    /// </summary>
    public class CustomViewCell : ViewCell
    {
        public static readonly BindableProperty SelectedItemBackgroundColorProperty = BindableProperty.Create(nameof(SelectedItemBackgroundColor), typeof(Color), typeof(CustomViewCell), Color.LightGray);

        public Color SelectedItemBackgroundColor
        {
            get { return (Color)GetValue(SelectedItemBackgroundColorProperty); }
            set { SetValue(SelectedItemBackgroundColorProperty, value); }
        }
    }
}
