/*
 * Renders HybridWebView on Android as a native WebView with JavaScript, DOM storage and cookies
 * turned on, and links page script to app code in both directions. JavascriptWebViewClient defines
 * a global function in each page for every registered function name; the function forwards its
 * calls through the "jsBridge" interface to JSBridge, which runs the element's action and can call
 * a named JavaScript function back with the escaped result. The client's page, title, link and
 * error events are turned into calls on the element. A change of URL rebuilds the native WebView
 * and its client, and the user's cookies are written into the CookieManager whenever a page
 * starts.
 */
using Android.Webkit;
using System;
using System.ComponentModel;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Views;
using Android.Widget;
using caltaVo;
using caltaVo.utils;
using Java.Lang;
using Java.Net;
using seldeDor.ErrorManagment;
using seldeDor.Resources.layout.views.custom;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Console = System.Console;
using Exception = System.Exception;
using System.Collections.Generic;
using System.Net;
using Android.Graphics;
using Android.Views.InputMethods;
using Java.Interop;
using seldeDor.utils;
using FFImageLoading.Forms;
using FFImageLoading.Forms.Platform;
using WebViewClient = Android.Webkit.WebViewClient;

[assembly: Xamarin.Forms.ExportRenderer(typeof(seldeDor.Resources.layout.views.custom.HybridWebView), typeof(seldeDor.Droid.Renderer.HybridWebViewRenderer_Android))]

namespace seldeDor.Droid.Renderer
{
    /// <summary>
    /// Handles a single WebView, which is replaced whenever LoadUrl sees a different URL; the
    /// fields always refer to the newest WebView and client.
    /// </summary>
    public class HybridWebViewRenderer_Android : ViewRenderer<HybridWebView, global::Android.Webkit.WebView>
    {
        Context context;

        private global::Android.Webkit.WebView webView;

        JavascriptWebViewClient javascriptWebViewClient = new JavascriptWebViewClient();

        public HybridWebViewRenderer_Android(Context context) :
            base(context)
        {
            this.context = context;
        }

        void CreateControl()
        {
            // Separate private app directories are used for the WebView database and its app
            // cache.
            string DataBasePath = Android.App.Application.Context.GetDir("dbCache_database", FileCreationMode.Private).Path;
            string cachePath = Android.App.Application.Context.GetDir("appCache_database", FileCreationMode.Private).Path;

            webView = new Android.Webkit.WebView(context);

            //mixed content e.g https und http Content
            if (Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop) {
                webView.Settings.MixedContentMode = MixedContentHandling.NeverAllow;
            }

            // Remote debugging of the page through the browser dev tools is enabled only when the
            // settings say the build is not live.
            if (!CaltaVo.Settings.IsLive && Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.Kitkat) {
                global::Android.Webkit.WebView.SetWebContentsDebuggingEnabled(true);
            }

            if (CaltaVo.Settings.ClearCache) {
                webView.ClearCache(true);
            }

            // The old client is unhooked from the logout event before it is replaced, since
            // OnPageStarted subscribes each client and would otherwise keep the discarded one
            // receiving logouts.
            CaltaVo.UserLoggedOutEvent -= javascriptWebViewClient.CaltaVo_UserLoggedOutEvent;
            javascriptWebViewClient = new JavascriptWebViewClient();

            javascriptWebViewClient.LinkOpened += LinkOpenedEvent;
            javascriptWebViewClient.TitleDetected += TitleDetected;
            javascriptWebViewClient.WebResourceError += WebResourceError;
            javascriptWebViewClient.PageFinished += PageFinishedEvent;

            webView.LayoutParameters =
                new LinearLayout.LayoutParams(
                    ViewGroup.LayoutParams.MatchParent,
                    ViewGroup.LayoutParams.MatchParent);

            //Enable App Cache
            webView.Settings.SetAppCachePath(cachePath);
            webView.Settings.SetAppCacheEnabled(true);
            webView.Settings.CacheMode = CacheModes.Normal;
            webView.Settings.JavaScriptEnabled = true;
            webView.Settings.DatabaseEnabled = true;
            webView.Settings.DomStorageEnabled = true;
            webView.Settings.DatabasePath = DataBasePath;
            webView.Settings.AllowUniversalAccessFromFileURLs = true;
            webView.SetWebViewClient(javascriptWebViewClient);
            webView.SetWebChromeClient(new WebChromeClient());

            var user_agent = webView.Settings.UserAgentString;
            // Appends a suffix to the default user agent so the server can tell requests from this
            // app apart from those of a normal browser.
            webView.Settings.UserAgentString = webView.Settings.UserAgentString + "/ZalnolixBrowser_Android";
            // The new WebView is made the native control before the previous one is destroyed, so
            // Control never points at a destroyed view.
            var oldWebView = Control;
            base.SetNativeControl(webView);
            oldWebView?.Destroy();
        }

        /// <summary>
        /// Builds a WebView if none exists yet, detaches the bridge and calls ClearUP on an element
        /// that is being replaced, and hands the new element delegates for running JavaScript and
        /// reloading before its URL is loaded. Exceptions are logged rather than thrown.
        /// </summary>
        protected override void OnElementChanged(ElementChangedEventArgs<HybridWebView> e)
        {

            base.OnElementChanged(e);

            try
            {
                //Control null setzen und Webview erschaffe2n
                if (Control == null)
                    CreateControl();

            
                

                if (e != null && e.OldElement != null)
                {
                    //Remotes JS Interface
                    Control.RemoveJavascriptInterface("jsBridge");
                    HybridWebView oldElement = e.OldElement;
                    oldElement.ClearUP();
                }

                if (e?.NewElement != null)
                {
                    
                    HybridWebView hybridWebView = e.NewElement;

                        //Für aufruf von Funktionen die in der HTML Seite hinterlegt sind von der App
                        hybridWebView.JavaScriptEvaluateAktion = EvaluateJavascript;
                        // The delegate captures the webView field, so it acts on whichever WebView
                        // is current when it runs, even after LoadUrl has rebuilt it.
                        hybridWebView.Reload = () => {
                            webView.StopLoading();
                            webView.Reload();
                        };

                        
                        // When the WebView has just been created its OriginalUrl is still null, so
                        // for any non-null Uri LoadUrl builds it once more and attaches the client
                        // data and the bridge.
                        LoadUrl(hybridWebView);
                }
            }
            catch (Exception exception)
            {
                ZalnolixTemplate_Logger.Log(LogLevel.ErrorLog, exception);
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            HybridWebView hwv = base.Element;
            // Only a change of Uri triggers a load; every other property goes straight to the base
            // renderer.
            if (e != null && e.PropertyName == HybridWebView.UriProperty.PropertyName)
            {
                LoadUrl(hwv);
            }

            base.OnElementPropertyChanged(sender, e);
        }

        private void LoadUrl(HybridWebView hybridWebView)
        {

            //Wenn URl neu ist wird Control neu erstellt
            if (Control.OriginalUrl != hybridWebView.Uri)
            {
                // CreateControl replaces javascriptWebViewClient as well, so the element and both
                // function dictionaries must be assigned to the new client afterwards;
                // OnPageStarted reads those dictionaries for every page.
                this.CreateControl();

                javascriptWebViewClient.HybridWebView = hybridWebView;
                javascriptWebViewClient.JavaScriptFunctions = hybridWebView.JavaScriptFunctions;
                javascriptWebViewClient.JavaScriptRequestFunctions = hybridWebView.JavaScriptRequestFunctions;

                // Exposes JSBridge to page script as the global "jsBridge" object, which the
                // functions defined by Inject call.
                Control.AddJavascriptInterface(new JSBridge(this), "jsBridge");
            }

            if (!hybridWebView.IsLocalFile)
            {
                var httpHeader = new Dictionary<string, string>();
                // With device auth, the device token goes into the Authorization header of this
                // first request, and the method returns before the HybridWebView assignment below.
                if (hybridWebView.IsUsingDeviceAuth) {
                    ZalnolixTemplate_Error e = null;
                    httpHeader.Add("Authorization", caltaVo.CaltaVo.CurrentDevice.GetAuthToken(ref e));
                    Control.LoadUrl(hybridWebView.Uri, httpHeader);
                    return;
                   
                }
                        
                javascriptWebViewClient.HybridWebView = hybridWebView;
                Control.LoadUrl(hybridWebView.Uri,httpHeader);
            }
            else
            {
                Control.LoadUrl($@"file:///android_asset/Content/"+ Element.Uri);
            }
        }
        //Event Methode zum Aufruf von Javascript
        public void EvaluateJavascript(string funktionName, string data)
        {
            // The data is escaped and wrapped in single quotes, so EvaluateJavascript("show",
            // "a'b") runs show('a\'b') in the page.
            string js = funktionName + "('" + EscapeJsString(data) + "')";

            
            // WebView methods must be called on the Android UI thread, which is why the call is
            // posted there; a failure such as leaving the page first is logged as an action log
            // only.
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    webView.EvaluateJavascript(string.Format("javascript: {0}", js), null);
                    
                }
                catch (Exception e)
                {
                    ZalnolixTemplate_Logger.Log(LogLevel.ActionLog, "Fehler Bei einer Java Script Aktion. Kann z.B. Auftreten wenn die Seite verlassen wird bevor die Aktion abgeschlossen wurde. " + e.Message);

                }
            });


        }

        private static string EscapeJsString(string value)
        {
            if (value == null)
                return string.Empty;

            var sb = new System.Text.StringBuilder(value.Length);
            foreach (char c in value)
            {
                switch (c)
                {
                    case '\\': sb.Append("\\\\"); break;
                    case '\'': sb.Append("\\'"); break;
                    case '"': sb.Append("\\\""); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    default:
                        if (c < 0x20 || c == '\u2028' || c == '\u2029' || c == '<' || c == '>')
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else
                            sb.Append(c);
                        break;
                }
            }
            return sb.ToString();
        }

        private List<System.Net.Cookie> GetCookies()
        {

            var cookiesList = new List<System.Net.Cookie>();

            try
            {
                // A null Url makes the Uri constructor throw, and the catch below then returns the
                // empty list.
                Uri uri = new Uri(webView.Url);
                var fullURI = uri.GetLeftPart(UriPartial.Authority);
                fullURI = fullURI.Replace("https://", "").Replace("http://", "");
                string cookie = Android.Webkit.CookieManager.Instance.GetCookie(webView.Url);
                if (cookie == null)
                {
                    return new List<System.Net.Cookie>();
                }

                string[] spearator = cookie.Split(';');

                foreach (string cookiesSet in spearator)
                {
                    string cookieStrippedOfSpaces = cookiesSet.Trim();

                    // The split happens only at the first '=', so "a=1; b=x=y" gives a with value
                    // "1" and b with value "x=y"; entries that contain no '=' are skipped.
                    var cookieValuesArray = cookieStrippedOfSpaces.Split(new[] { '=' }, 2);

                    if (cookieValuesArray.Length == 2)
                    {
                        System.Net.Cookie cooky = new System.Net.Cookie();
                        cooky.Name = cookieValuesArray[0];
                        cooky.Value = cookieValuesArray[1];
                        cooky.Domain = fullURI;
                        cooky.Path = "/";
                        cookiesList.Add(cooky);
                    }

                }
            }
            catch (Exception e)
            {
                ZalnolixTemplate_Logger.Log(LogLevel.ErrorLog, e);
            }
            return cookiesList;
        }

        /// <summary>
        /// Joins all cookies of the current user into a single "name=value; name2=value2" header
        /// string. It returns an empty string when no user is logged in or the uri is null or
        /// empty; the uri is not used for anything else.
        /// </summary>
        private string GetCookieString(string uri)
        {

            var cookieStringBuilder = new System.Text.StringBuilder();
            if (CaltaVo.CurrentUser != null)
            {
                if (!string.IsNullOrEmpty(uri))
                {
                    var cookieDictionary = CaltaVo.CurrentUser.GetCookieDictionary();

                    foreach (var cookie in cookieDictionary)
                    {
                        if (cookieStringBuilder.Length > 0)
                            cookieStringBuilder.Append("; ");
                        cookieStringBuilder.Append(cookie.Name);
                        cookieStringBuilder.Append("=");
                        cookieStringBuilder.Append(cookie.Value);
                    }
                }
            }
            return cookieStringBuilder.ToString();
        }

        /// <summary>
        /// Passes the link that the client intercepted to the element, together with the cookies
        /// the WebView holds for the current page.
        /// </summary>
        void LinkOpenedEvent(object sender, string args)
        {
            if (Element != null)
            {
                var cookies = GetCookies();
                Element.ThrowLinkOpened(args, cookies);
            }
        }

        void TitleDetected(object sender, string args)
        {
            if (Element != null)
                Element.ThrowTitleDetected(args);
        }

        void WebResourceError(object sender, WebResourceError args)
        {
            if (Element != null)
            {
                // A failed host lookup is reported as no connection; every other load error is
                // reported as unknown.
                if (args.ErrorCode == ClientError.HostLookup)
                    Element.ThrowError(WebError.NoConnection);
                else
                    Element.ThrowError(WebError.Unknown);
            }
        }

        /// <summary>
        /// Element is not checked for null here, so a detached renderer causes an exception that is
        /// only logged.
        /// </summary>
        void PageFinishedEvent(object sender, string args)
        {
            try
            {
                Element.OnPageFinished(args);
            }
            catch (Exception e)
            {
                ZalnolixTemplate_Logger.Log(LogLevel.ErrorLog, e);
            }
            
        }

        /// <summary>
        /// Receives calls made from page script. It keeps only a weak reference to the renderer, so
        /// the Java object held by the WebView does not keep the renderer alive once it is no
        /// longer used.
        /// </summary>
        private class JSBridge : Java.Lang.Object
        {
            readonly WeakReference<HybridWebViewRenderer_Android> hybridWebViewRenderer;

            public JSBridge(HybridWebViewRenderer_Android hybridRenderer)
            {
                hybridWebViewRenderer = new WeakReference<HybridWebViewRenderer_Android>(hybridRenderer);
            }
            [JavascriptInterface]
            [Export("invokeAction")]
            public void InvokeAction(string name,string data)
            {
                // The call runs on a new Task, so the element's action does not run on the
                // WebView's bridge thread.
                Task a = new Task((() =>
                {
                    try
                    {
                        HybridWebViewRenderer_Android hybridRenderer;


                        // If the renderer has already been collected, the call does nothing.
                        if (hybridWebViewRenderer != null && hybridWebViewRenderer.TryGetTarget(out hybridRenderer))
                        {
                            // The element returns a result and, through the out parameter, the
                            // name of a JavaScript function; only when both are non-null is that
                            // function called with the escaped result.
                            var o = hybridRenderer.Element.InvokeAction(name, data,out string funktionstring);
                            if (o != null && funktionstring != null)
                            {
                                var js = funktionstring + "('" + EscapeJsString(o.ToString()) + "')";
                                Device.BeginInvokeOnMainThread(new Action(() =>
                                {
                                    try
                                    {
                                        var s = string.Format("javascript: {0}", js);
                                        hybridRenderer.webView.EvaluateJavascript(string.Format("javascript: {0}", js), null);
                                    }
                                    catch (Exception e)
                                    {
                                        ZalnolixTemplate_Logger.Log(LogLevel.ActionLog, "Fehler Bei einer Java Script Aktion. Kann z.B. Auftreten wenn die Seite verlassen wird bevor die Aktion abgeschlossen wurde. " + e.Message);

                                    }
                                }));




                            }
                        }

                    }
                    catch (Exception e)
                    {
                        ZalnolixTemplate_Logger.Log(LogLevel.ActionLog, "Fehler Bei einer Java Script Aktion. Kann z.B. Auftreten wenn die Seite verlassen wird bevor die Aktion abgeschlossen wurde. " + e.Message);

                    }


                }));
                a.Start();


            }
        }
    }


    /// <summary>
    /// A WebViewClient that raises events for finished pages, titles, intercepted links and load
    /// errors, writes the current user's cookies at each page start and defines the registered
    /// JavaScript functions in every page.
    /// </summary>
    public class JavascriptWebViewClient : WebViewClient
    {
        public event EventHandler<string> PageFinished;
        public event EventHandler<string> LinkOpened;
        public event EventHandler<string> TitleDetected;
        public event EventHandler<WebResourceError> WebResourceError;

        public HybridWebView HybridWebView { get; set; }

        public Dictionary<string, HybridWebViewDelegate> JavaScriptFunctions { get; internal set; }
        public Dictionary<string, HybridWebViewRequestDelegate> JavaScriptRequestFunctions { get; internal set; }

        List<WebViewErrors> errors = new List<WebViewErrors>();

        public JavascriptWebViewClient() : base()
        {
        }

        public override void OnPageFinished(global::Android.Webkit.WebView view, string url)
        {

            base.OnPageFinished(view, url);

            // PageFinished is raised before TitleDetected, with the WebView as sender and the URL
            // as the argument.
            if (PageFinished != null)
                PageFinished(view, url);

            if (view != null && !string.IsNullOrEmpty(view.Title))
            {
                try
                {
                    if (TitleDetected != null)
                        TitleDetected(this, view.Title);
                }
                catch (global::System.ObjectDisposedException e)
                {
                    ZalnolixTemplate_Logger.Log(LogLevel.ErrorLog, e);
                }
            }
        }

        //Ermöglich das sich innerhalb der WebView versucht wird die URL im Webviek zu öffnen (Hier Zum Beispiel Service Worker)
        public override bool ShouldOverrideUrlLoading(global::Android.Webkit.WebView view, IWebResourceRequest request)
        {
            // With OverrideLoadURL set, the link is reported through LinkOpened and true is
            // returned, so the WebView does not navigate itself; a null request falls through to
            // the default behavior.
            if (HybridWebView!=null && HybridWebView.OverrideLoadURL) { 
                 if (request != null)
                {
                    var originalUrl = request.Url.ToString();
                    if (LinkOpened != null)
                        LinkOpened(this, originalUrl);
                    //Beim andere wir nichts mehr an den Android Webview gegeben
                    return true;
                }
              
            }
            else {
                return base.ShouldOverrideUrlLoading(view, request);
            }

            return base.ShouldOverrideUrlLoading(view, request);
        }

        /// <summary>
        /// Same rule as the request overload, for the url-string callback used by older Android
        /// versions.
        /// </summary>
        public override bool ShouldOverrideUrlLoading(global::Android.Webkit.WebView view, string url)
        {
            if (HybridWebView != null && HybridWebView.OverrideLoadURL)
            {
                if (url != null)
                {
                    if (LinkOpened != null)
                        LinkOpened(this, url);
                    return true;
                }
              
            } else {
                return base.ShouldOverrideUrlLoading(view, url);
            }

            return base.ShouldOverrideUrlLoading(view, url);
        }

        public override void OnPageStarted(global::Android.Webkit.WebView view, string url, Android.Graphics.Bitmap favicon)
        {
            var cookieManager = global::Android.Webkit.CookieManager.Instance;
            cookieManager.SetAcceptCookie(true);

            if (CaltaVo.CurrentUser != null)
            {
                var cookieDictionary = CaltaVo.CurrentUser.GetCookieDictionary();

                foreach (caltaVo.utils.Cookie cookie in cookieDictionary)
                {
                    var path = "/";
                    var domain = "";
                    // Each cookie is set for its own Url as "name=value;domain=;path=/;secure;",
                    // with an empty domain and the secure flag.
                    var param = cookie.Name + "=" + cookie.Value + ";domain=" + domain + ";path=" + path + ";secure;";
                    Android.Webkit.CookieManager.Instance.SetCookie(cookie.Url, param);
                }


                // Removing the handler before adding it keeps it subscribed once, even though this
                // runs at every page start.
                CaltaVo.UserLoggedOutEvent -= CaltaVo_UserLoggedOutEvent;
                CaltaVo.UserLoggedOutEvent += CaltaVo_UserLoggedOutEvent;
            }

            //Javascript Action des HybridWebViews werden zur Webview hinzugefügt
            if (view != null)
            {
                // Both dictionaries must be set before a page starts with a view, or this loop
                // throws; every key in each becomes a global function in the page.
                foreach (var o in this.JavaScriptFunctions.Keys)
                {
                    this.Inject(view, o);
                }
                foreach (var o in this.JavaScriptRequestFunctions.Keys)
                {
                    this.Inject(view, o);
                }
            }
            
            base.OnPageStarted(view, url, favicon);
        }

        internal void CaltaVo_UserLoggedOutEvent(object sender, System.EventArgs e)
        {
            try {
                // On logout all WebView cookies are removed and the page is reloaded; any
                // exception, for example when no HybridWebView is set, is ignored.
                Android.Webkit.CookieManager.Instance.RemoveAllCookies(null);
                HybridWebView.Reload();
            }catch(Exception) {
                
            }
           
        }

        public override void OnFormResubmission(global::Android.Webkit.WebView view, Message dontResend, Message resend)
        {
            base.OnFormResubmission(view, dontResend, resend);
        }

        public override void OnPageCommitVisible(global::Android.Webkit.WebView view, string url)
        {
            base.OnPageCommitVisible(view, url);
        }

        public override void OnReceivedHttpError(global::Android.Webkit.WebView view, IWebResourceRequest request, Android.Webkit.WebResourceResponse errorResponse)
        {
            base.OnReceivedHttpError(view, request, errorResponse);
        }

        public override void OnReceivedError(global::Android.Webkit.WebView view, IWebResourceRequest request, WebResourceError error)
        {
            // Each failed request is recorded in the errors list before the WebResourceError event
            // is raised for the renderer.
            errors.Add(new WebViewErrors() { WebView = view, Request = request, Error = error });
            WebResourceError?.Invoke(view, error);
            base.OnReceivedError(view, request, error);
        }

        public override void OnReceivedSslError(global::Android.Webkit.WebView view, SslErrorHandler handler, Android.Net.Http.SslError error)
        {

            var errortext = error.ToString();
            // Only the base handler runs, which cancels the load on certificate errors, so pages
            // with SSL errors are not shown.
            base.OnReceivedSslError(view, handler, error);
        }

        public override void OnLoadResource(global::Android.Webkit.WebView view, string url)
        {

            base.OnLoadResource(view, url);
        }

        void Inject(global::Android.Webkit.WebView view, string scriptName)
        {
            // For scriptName "save" this defines function save(data){
            // jsBridge.invokeAction('save', data);}, which passes page calls to
            // JSBridge.InvokeAction.
            var jsString = "function " + scriptName + "(data){ jsBridge.invokeAction('" + scriptName + "', data);}";
            view.EvaluateJavascript(jsString, null);
        }

        private class WebViewErrors
        {
            public global::Android.Webkit.WebView WebView { get; set; }
            public IWebResourceRequest Request { get; set; }
            public WebResourceError Error { get; set; }


        }
    }
}
