using seldeDor.ErrorManagment;
using Xamarin.Forms;

namespace seldeDor.Resources.layout.util
{
}
