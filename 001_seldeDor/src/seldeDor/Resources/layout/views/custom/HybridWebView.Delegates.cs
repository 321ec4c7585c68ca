/*
 * Callback signatures that map a string to a JSON-serializable object, and a JavaScript-injection
 * request to its response.
 */
using caltaVo.JSON;
using seldeDor.JSON;
using Xamarin.Forms;

namespace seldeDor.Resources.layout.views.custom
{
    public delegate IJSONSerializable HybridWebViewDelegate(string value);
    public delegate JSON_JavaScriptInjectionResponse HybridWebViewRequestDelegate(JSON_JavaScriptInjectionRequest value);

}
