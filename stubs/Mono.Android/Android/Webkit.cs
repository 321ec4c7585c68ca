// Stand-in for Mono.Android's Android.Webkit and Android.Net.Http: a web view with no browser
// engine. It records the URLs it loads (with their headers) and the scripts it is given, keeps
// the objects added as JavaScript interfaces, and fetches an http(s) page of this machine (or an
// asset) so its title and text can be read. Cookies live in the in-memory CookieManager.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Android.Net.Http
{
    public sealed class SslError : Java.Lang.Object
    {
        public SslError(string url)
        {
            Url = url;
        }

        public string Url { get; }

        public override string ToString() => "url: " + Url;
    }
}

namespace Android.Webkit
{
    public enum MixedContentHandling
    {
        AlwaysAllow = 0,
        NeverAllow = 1,
        CompatibilityMode = 2
    }

    public enum CacheModes
    {
        Default = -1,
        Normal = 0,
        CacheElseNetwork = 1,
        NoCache = 2,
        CacheOnly = 3
    }

    public enum ClientError
    {
        Unknown = -1,
        HostLookup = -2,
        Connect = -6,
        Io = -7,
        Timeout = -8,
        UnsupportedScheme = -10,
        BadUrl = -12,
        FileNotFound = -14
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class JavascriptInterfaceAttribute : Attribute
    {
    }

    public interface IValueCallback
    {
        void OnReceiveValue(Java.Lang.Object value);
    }

    public interface IWebResourceRequest
    {
        Android.Net.Uri Url { get; }
        string Method { get; }
    }

    public abstract class WebResourceError : Java.Lang.Object
    {
        public abstract ClientError ErrorCode { get; }

        public abstract string Description { get; }
    }

    public class WebResourceResponse : Java.Lang.Object
    {
        public WebResourceResponse(string mimeType, string encoding, Stream data)
        {
            MimeType = mimeType;
            Encoding = encoding;
            Data = data;
        }

        public string MimeType { get; }
        public string Encoding { get; }
        public Stream Data { get; }
        public int StatusCode { get; set; } = 200;
        public string ReasonPhrase { get; set; } = "OK";
    }

    public class SslErrorHandler : Java.Lang.Object
    {
        public virtual void Cancel()
        {
        }
    }

    public abstract class WebSettings : Java.Lang.Object
    {
        public virtual MixedContentHandling MixedContentMode { get; set; } = MixedContentHandling.NeverAllow;
        public virtual CacheModes CacheMode { get; set; } = CacheModes.Default;
        public virtual bool JavaScriptEnabled { get; set; }
        public virtual bool DatabaseEnabled { get; set; }
        public virtual bool DomStorageEnabled { get; set; }
        public virtual string DatabasePath { get; set; }
        public virtual bool AllowUniversalAccessFromFileURLs { get; set; }

        public virtual string UserAgentString { get; set; } =
            "Mozilla/5.0 (Linux; Android 13; Phone; wv) AppleWebKit/537.36 (KHTML, like Gecko) Version/4.0 Chrome/116.0.0.0 Mobile Safari/537.36";

        /// <summary>The application cache (removed in Android 13).</summary>
        public virtual void SetAppCachePath(string appCachePath)
        {
        }

        public virtual void SetAppCacheEnabled(bool flag)
        {
        }
    }

    public class WebChromeClient : Java.Lang.Object
    {
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual void OnPageStarted(WebView view, string url, Android.Graphics.Bitmap favicon)
        {
        }

        public virtual void OnPageFinished(WebView view, string url)
        {
        }

        /// <summary>The default asks the URL-only overload, as Android's does.</summary>
        public virtual bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request) => ShouldOverrideUrlLoading(view, request.Url.ToString());

        [Obsolete("deprecated")]
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;

        public virtual void OnFormResubmission(WebView view, Android.OS.Message dontResend, Android.OS.Message resend)
        {
        }

        public virtual void OnPageCommitVisible(WebView view, string url)
        {
        }

        public virtual void OnReceivedHttpError(WebView view, IWebResourceRequest request, WebResourceResponse errorResponse)
        {
        }

        public virtual void OnReceivedError(WebView view, IWebResourceRequest request, WebResourceError error)
        {
        }

        public virtual void OnReceivedSslError(WebView view, SslErrorHandler handler, Android.Net.Http.SslError error)
        {
            handler.Cancel();
        }

        public virtual void OnLoadResource(WebView view, string url)
        {
        }
    }

    /// <summary>What one load asked for: the URL and the extra headers.</summary>
    public sealed class LoadedUrl
    {
        internal LoadedUrl(string url, IDictionary<string, string> headers)
        {
            Url = url;
            Headers = headers;
        }

        public string Url { get; }

        public IDictionary<string, string> Headers { get; }

        public override string ToString() => Url;
    }

    public class WebView : Android.Widget.FrameLayout
    {
        /// <summary>
        /// Redirects are followed inside HttpClient, so ShouldOverrideUrlLoading never sees them,
        /// while Android's web view asks the client about a redirect of the main page.
        /// </summary>
        static readonly HttpClient http = new HttpClient(new HttpClientHandler { UseCookies = false, AllowAutoRedirect = true }) { Timeout = TimeSpan.FromSeconds(20) };

        readonly WebSettings settings = new ViewSettings();
        readonly List<LoadedUrl> loaded = new List<LoadedUrl>();
        readonly List<string> scripts = new List<string>();
        readonly Dictionary<string, Java.Lang.Object> interfaces = new Dictionary<string, Java.Lang.Object>();

        public WebView(Android.Content.Context context) : base(context)
        {
        }

        /// <summary>Whether remote debugging of web views was switched on.</summary>
        public static bool WebContentsDebuggingEnabled { get; private set; }

        public static void SetWebContentsDebuggingEnabled(bool enabled) => WebContentsDebuggingEnabled = enabled;

        public WebSettings Settings => settings;

        public WebViewClient WebViewClient { get; private set; } = new WebViewClient();

        public WebChromeClient WebChromeClient { get; private set; }

        public void SetWebViewClient(WebViewClient client) => WebViewClient = client;

        public void SetWebChromeClient(WebChromeClient client) => WebChromeClient = client;

        public string Url { get; private set; }

        public string OriginalUrl { get; private set; }

        public string Title { get; private set; }

        /// <summary>The text of the page shown (markup, scripts and styles left out), or null.</summary>
        public string PageText { get; private set; }

        /// <summary>Every load asked for, in order (stand-in record).</summary>
        public IReadOnlyList<LoadedUrl> LoadedUrls => loaded;

        /// <summary>Every script given to EvaluateJavascript, in order (stand-in record).</summary>
        public IReadOnlyList<string> EvaluatedScripts => scripts;

        /// <summary>The objects the page can call, by the name it knows them by.</summary>
        public IReadOnlyDictionary<string, Java.Lang.Object> JavascriptInterfaces => interfaces;

        public int CacheClears { get; private set; }

        public bool IsLoading { get; private set; }

        public void ClearCache(bool includeDiskFiles) => CacheClears++;

        /// <summary>
        /// The object is callable at once here; Android injects it only at the next page load, and
        /// only when JavaScript is enabled.
        /// </summary>
        public void AddJavascriptInterface(Java.Lang.Object obj, string name) => interfaces[name] = obj;

        public void RemoveJavascriptInterface(string name) => interfaces.Remove(name);

        public void EvaluateJavascript(string script, IValueCallback resultCallback)
        {
            lock (scripts)
            {
                scripts.Add(script);
            }
            // No script runs: the callback gets null within this call, where Android passes the
            // script's result later as a JSON string.
            resultCallback?.OnReceiveValue(null);
        }

        public void LoadUrl(string url) => LoadUrl(url, new Dictionary<string, string>());

        public void LoadUrl(string url, IDictionary<string, string> additionalHttpHeaders)
        {
            var headers = new Dictionary<string, string>(additionalHttpHeaders ?? new Dictionary<string, string>());
            lock (loaded)
            {
                loaded.Add(new LoadedUrl(url, headers));
            }
            // The whole load, with OnPageStarted and OnPageFinished, runs within this call on the
            // caller's thread; Android's LoadUrl returns at once and calls the client back later.
            Load(url, headers);
        }

        /// <summary>Loads the page shown again (from the URL asked for, with its headers).</summary>
        public void Reload()
        {
            string url = OriginalUrl;
            if (url != null)
            {
                Load(url, LastHeaders(url));
            }
        }

        public void StopLoading() => IsLoading = false;

        /// <summary>Frees the view's browser engine (the stand-in has none).</summary>
        public void Destroy()
        {
        }

        /// <summary>
        /// A link on the shown page is followed: the client may take it over
        /// (ShouldOverrideUrlLoading); otherwise the view loads it. Stand-in for a user's tap.
        /// </summary>
        public bool FollowLink(string url)
        {
            var request = new Request(url, "GET");
            if (WebViewClient.ShouldOverrideUrlLoading(this, request))
            {
                return false;
            }
            lock (loaded)
            {
                loaded.Add(new LoadedUrl(url, new Dictionary<string, string>()));
            }
            Load(url, new Dictionary<string, string>());
            return true;
        }

        /// <summary>
        /// The page calls a method of an added interface ("jsBridge.invokeAction(a, b)"): only
        /// methods marked [JavascriptInterface], by their Java name ([Export]) or their own.
        /// </summary>
        public object CallJavascriptInterface(string objectName, string methodName, params object[] args)
        {
            if (!interfaces.TryGetValue(objectName, out Java.Lang.Object target))
            {
                throw new InvalidOperationException("Uncaught ReferenceError: " + objectName + " is not defined");
            }
            foreach (MethodInfo method in target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
            {
                if (method.GetCustomAttribute<JavascriptInterfaceAttribute>() == null)
                {
                    continue;
                }
                string javaName = method.GetCustomAttribute<Java.Interop.ExportAttribute>()?.Name ?? method.Name;
                if (javaName == methodName && method.GetParameters().Length == args.Length)
                {
                    return method.Invoke(target, args);
                }
            }
            throw new InvalidOperationException("Uncaught TypeError: " + objectName + "." + methodName + " is not a function");
        }

        IDictionary<string, string> LastHeaders(string url)
        {
            lock (loaded)
            {
                return loaded.LastOrDefault(l => l.Url == url)?.Headers ?? new Dictionary<string, string>();
            }
        }

        void Load(string url, IDictionary<string, string> headers)
        {
            Url = url;
            OriginalUrl = url;
            Title = null;
            PageText = null;
            IsLoading = true;
            WebViewClient.OnPageStarted(this, url, null);
            var request = new Request(url, "GET");
            string html = null;
            try
            {
                html = Fetch(url, headers, request);
            }
            catch (FetchError e)
            {
                WebViewClient.OnReceivedError(this, request, e.Error);
            }
            if (html != null)
            {
                Match title = Regex.Match(html, @"<title[^>]*>(.*?)</title>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                Title = title.Success ? WebUtility.HtmlDecode(title.Groups[1].Value).Trim() : url;
                PageText = TextOf(html);
            }
            IsLoading = false;
            WebViewClient.OnPageCommitVisible(this, url);
            WebViewClient.OnPageFinished(this, url);
        }

        string Fetch(string url, IDictionary<string, string> headers, Request request)
        {
            const string assetPrefix = "file:///android_asset/";
            if (url.StartsWith(assetPrefix, StringComparison.Ordinal))
            {
                try
                {
                    return File.ReadAllText(Android.Content.Res.AssetManager.PathOf(Uri.UnescapeDataString(url.Substring(assetPrefix.Length))));
                }
                catch (Java.IO.FileNotFoundException)
                {
                    throw new FetchError(ClientError.FileNotFound, "net::ERR_FILE_NOT_FOUND");
                }
            }
            // Any other scheme fails here as unsupported, including javascript:, data: and file:
            // URLs, which Android's web view runs or loads.
            if (url == "about:blank")
            {
                return string.Empty;
            }
            if (!url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) && !url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                throw new FetchError(ClientError.UnsupportedScheme, "net::ERR_UNKNOWN_URL_SCHEME");
            }
            if (!StandIn.Phone.Online)
            {
                throw new FetchError(ClientError.HostLookup, "net::ERR_INTERNET_DISCONNECTED");
            }
            // The phone's network reaches this machine only: another host's name is not found.
            if (!new Uri(url).IsLoopback)
            {
                throw new FetchError(ClientError.HostLookup, "net::ERR_NAME_NOT_RESOLVED");
            }
            var message = new HttpRequestMessage(HttpMethod.Get, url);
            message.Headers.TryAddWithoutValidation("User-Agent", settings.UserAgentString);
            foreach (var header in headers)
            {
                message.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }
            CookieManager cookies = CookieManager.Instance;
            string cookie = cookies.AcceptCookie() ? cookies.GetCookie(url) : null;
            if (cookie != null)
            {
                message.Headers.TryAddWithoutValidation("Cookie", cookie);
            }
            HttpResponseMessage response;
            try
            {
                response = http.SendAsync(message).GetAwaiter().GetResult();
            }
            catch (HttpRequestException e) when (e.InnerException is System.Net.Sockets.SocketException s && s.SocketErrorCode == System.Net.Sockets.SocketError.HostNotFound)
            {
                throw new FetchError(ClientError.HostLookup, "net::ERR_NAME_NOT_RESOLVED");
            }
            catch (HttpRequestException e)
            {
                throw new FetchError(ClientError.Connect, "net::ERR_CONNECTION_REFUSED " + e.Message);
            }
            catch (System.Threading.Tasks.TaskCanceledException)
            {
                throw new FetchError(ClientError.Timeout, "net::ERR_TIMED_OUT");
            }
            // Set-Cookie headers of the response are not stored in CookieManager here, unlike
            // Android's web view, which stores them.
            using (response)
            {
                string body = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                if (response.RequestMessage?.RequestUri != null)
                {
                    Url = response.RequestMessage.RequestUri.AbsoluteUri;
                }
                if ((int)response.StatusCode >= 400)
                {
                    var errorResponse = new WebResourceResponse(response.Content.Headers.ContentType?.MediaType, response.Content.Headers.ContentType?.CharSet, new MemoryStream(System.Text.Encoding.UTF8.GetBytes(body)))
                    {
                        StatusCode = (int)response.StatusCode,
                        ReasonPhrase = response.ReasonPhrase
                    };
                    WebViewClient.OnReceivedHttpError(this, request, errorResponse);
                }
                return body;
            }
        }

        static string TextOf(string html)
        {
            string text = Regex.Replace(html, @"<(script|style|head)[^>]*>.*?</\1\s*>", " ", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            text = Regex.Replace(text, @"<[^>]*>", " ");
            text = WebUtility.HtmlDecode(text);
            return Regex.Replace(text, @"\s+", " ").Trim();
        }

        sealed class ViewSettings : WebSettings
        {
        }

        sealed class Request : IWebResourceRequest
        {
            public Request(string url, string method)
            {
                Url = Android.Net.Uri.Parse(url);
                Method = method;
            }

            public Android.Net.Uri Url { get; }
            public string Method { get; }
        }

        sealed class LoadError : WebResourceError
        {
            public LoadError(ClientError code, string description)
            {
                ErrorCode = code;
                Description = description;
            }

            public override ClientError ErrorCode { get; }
            public override string Description { get; }
        }

        sealed class FetchError : Exception
        {
            public FetchError(ClientError code, string description) : base(description)
            {
                Error = new LoadError(code, description);
            }

            public WebResourceError Error { get; }
        }
    }

    /// <summary>The phone's cookie jar for web views (in memory).</summary>
    public sealed class CookieManager : Java.Lang.Object
    {
        sealed class Entry
        {
            public string Name;
            public string Value;
            public string Domain;
            public bool HostOnly;
            public string Path;
            public bool Secure;
        }

        readonly List<Entry> jar = new List<Entry>();
        bool accept = true;

        CookieManager()
        {
        }

        public static CookieManager Instance { get; } = new CookieManager();

        public void SetAcceptCookie(bool accept) => this.accept = accept;

        public bool AcceptCookie() => accept;

        /// <summary>Stores a cookie given as a Set-Cookie value ("n=v; domain=...; path=/; secure").</summary>
        public void SetCookie(string url, string value)
        {
            if (!System.Uri.TryCreate(url, UriKind.Absolute, out System.Uri uri) || string.IsNullOrEmpty(value))
            {
                return;
            }
            string[] parts = value.Split(';');
            int eq = parts[0].IndexOf('=');
            if (eq <= 0)
            {
                return;
            }
            // The default path is / here, where Chromium defaults to the request path up to its
            // last slash.
            var entry = new Entry
            {
                Name = parts[0].Substring(0, eq).Trim(),
                Value = parts[0].Substring(eq + 1).Trim(),
                Domain = uri.Host.ToLowerInvariant(),
                HostOnly = true,
                Path = "/",
                Secure = false
            };
            for (int i = 1; i < parts.Length; i++)
            {
                string part = parts[i].Trim();
                int e = part.IndexOf('=');
                string key = (e < 0 ? part : part.Substring(0, e)).Trim().ToLowerInvariant();
                string val = e < 0 ? string.Empty : part.Substring(e + 1).Trim();
                // Only domain, path and secure are read: expires, max-age and httponly are
                // dropped, so a cookie lasts until RemoveAllCookies, whereas Android expires it.
                switch (key)
                {
                    case "domain":
                        if (val.Length > 0)
                        {
                            // Any domain is taken as given here; Chromium refuses a domain the
                            // URL's host does not lie within.
                            entry.Domain = val.TrimStart('.').ToLowerInvariant();
                            entry.HostOnly = false;
                        }
                        break;
                    case "path":
                        if (val.StartsWith("/", StringComparison.Ordinal))
                        {
                            entry.Path = val;
                        }
                        break;
                    case "secure":
                        entry.Secure = true;
                        break;
                }
            }
            if (entry.Secure && !IsSecureOrigin(uri))
            {
                // As in Chromium: a secure cookie is only set from a secure origin.
                return;
            }
            lock (jar)
            {
                jar.RemoveAll(c => c.Name == entry.Name && c.Domain == entry.Domain && c.Path == entry.Path);
                jar.Add(entry);
            }
        }

        /// <summary>The cookies sent to the URL, as a Cookie header value ("n1=v1; n2=v2"), or null.</summary>
        public string GetCookie(string url)
        {
            if (!System.Uri.TryCreate(url, UriKind.Absolute, out System.Uri uri))
            {
                return null;
            }
            string host = uri.Host.ToLowerInvariant();
            string path = string.IsNullOrEmpty(uri.AbsolutePath) ? "/" : uri.AbsolutePath;
            bool secure = IsSecureOrigin(uri);
            lock (jar)
            {
                var matching = jar.Where(c => (c.HostOnly ? host == c.Domain : host == c.Domain || host.EndsWith("." + c.Domain, StringComparison.Ordinal))
                    && path.StartsWith(c.Path, StringComparison.Ordinal)
                    && (secure || !c.Secure)).ToList();
                // Cookies come in the order they were stored; Chromium puts those with longer
                // paths first.
                return matching.Count == 0 ? null : string.Join("; ", matching.Select(c => c.Name + "=" + c.Value));
            }
        }

        /// <summary>https, or a loopback host (which Chromium counts as secure).</summary>
        static bool IsSecureOrigin(System.Uri uri) => uri.Scheme == "https" || uri.IsLoopback;

        public void RemoveAllCookies(IValueCallback callback)
        {
            lock (jar)
            {
                jar.Clear();
            }
            // The callback gets null here; Android passes a Boolean telling whether any cookie was
            // removed.
            callback?.OnReceiveValue(null);
        }
    }
}
