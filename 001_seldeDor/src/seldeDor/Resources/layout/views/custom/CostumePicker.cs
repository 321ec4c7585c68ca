using Xamarin.Forms;

namespace seldeDor.Resources.layout.views.custom
{
    /// <summary>
    /// Picker whose text the platform renderer centres.
    /// </summary>
    public class CostumePicker : Picker
    {
    }
}
