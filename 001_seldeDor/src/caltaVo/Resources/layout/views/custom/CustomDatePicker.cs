/*
 * DatePicker subclass with no added members, giving a distinct type.
 */
using Xamarin.Forms;

namespace caltaVo.Resources.layout.views.custom
{
    public class CustomDatePicker : DatePicker
    {
        public CustomDatePicker() { }
    }
}
