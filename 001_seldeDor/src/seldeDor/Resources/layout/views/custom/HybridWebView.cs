/*
 * A Xamarin.Forms view that carries a web page's URL and options and links its JavaScript to
 * native code. InvokeAction takes the JSON a script call sends, picks a registered delegate by
 * function name and returns a serialized response that carries the request's callback key.
 * ThrowTitleDetected, ThrowError and OnPageFinished raise the public events, and InvokeRealod
 * triggers the assignable Reload action. ThrowLinkOpened sends tapped links to the OS, to a native
 * PDF download that uses the current user's cookies, or to a newly pushed web-view page.
 * OpenSigningPageAsync pushes a signature page and waits on a semaphore until a button or leaving
 * the page releases it.
 */
using caltaVo;
using caltaVo.JSON;
using caltaVo.Resources.layout.pages.skiaSharp;
using seldeDor.ErrorManagment;
using seldeDor.FileSystemManagement;
using seldeDor.JSON;
using seldeDor.Resources.layout.pages;
using seldeDor.Resources.layout.util;
using seldeDor.utils;
using FFImageLoading;
using Xamarin.Essentials;
using Xamarin.Forms;

using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using static seldeDor.Resources.layout.util.ZalnolixWebViewFunktions;

namespace seldeDor.Resources.layout.views.custom
{
    public class HybridWebView : View
    {
        /// <summary>
        /// Raised by InvokeRealod just before the Reload action runs, and only when Uri is
        /// non-empty.
        /// </summary>
        public event EventHandler Realoding;
        public event EventHandler<string> PageFinished;
        public event EventHandler<string> TitleDetected;
        public event EventHandler<WebError> WebError;
        public event EventHandler<bool> PullToRefreshSet;


        public Action<string, string> JavaScriptEvaluateAktion { get; set; }
        /// <summary>
        /// If nothing is assigned, InvokeRealod still raises Realoding but nothing reloads.
        /// </summary>
        public Action Reload { get; set; }

        /// <summary>
        /// Delegates here get the raw JSON string, and InvokeAction casts their return value to
        /// JSON_JavaScriptInjectionResponse.
        /// </summary>
        public Dictionary<string, HybridWebViewDelegate> JavaScriptFunctions { get; private set; } = new Dictionary<string, HybridWebViewDelegate>();

        /// <summary>
        /// Delegates here get the parsed request and win over JavaScriptFunctions when a name is in
        /// both.
        /// </summary>
        public Dictionary<string, HybridWebViewRequestDelegate> JavaScriptRequestFunctions { get; private set; } = new Dictionary<string, HybridWebViewRequestDelegate>();

        public string Uri
        {
            get { return (string)GetValue(UriProperty); }
            set { SetValue(UriProperty, value); }
        }

        public bool IsLocalFile
        {
            get { return (bool)GetValue(IsLocalFileProperty); }
            set { SetValue(IsLocalFileProperty, value); }
        }

        public bool IsUsingDeviceAuth
        {
            get { return (bool)GetValue(IsUsingDeviceAuthProperty); }
            set { SetValue(IsUsingDeviceAuthProperty, value); }
        }

        /// <summary>
        /// Defaults to true, from OverrideURLLoadroperty.
        /// </summary>
        public bool OverrideLoadURL
        {
            get { return (bool)GetValue(OverrideURLLoadroperty);}
            set { SetValue(OverrideURLLoadroperty, value); }
        }

        public HybridWebView()
        {
            SetUp();
        }
        /// <summary>
        /// A call with no arguments binds to the parameterless constructor, which still passes true
        /// through SetUp's default.
        /// </summary>
        public HybridWebView(bool useZalnolixFunktions = true)
        {
            SetUp(useZalnolixFunktions);
        }

        private void SetUp(bool useZalnolixFunktions = true)
        {
            if (useZalnolixFunktions)
            {
                // The new instance is given this view and is not stored by this class.
                new ZalnolixWebViewFunktions(this);
            }

        }

        public void InvokeRealod()
        {
            if (!string.IsNullOrEmpty(Uri))
            {
                Realoding?.Invoke(this, null);
                Reload?.Invoke();
            }
        }

        public void SetPullToRefresh(bool value)
        {
            PullToRefreshSet?.Invoke(this, value);
        }

        /// <summary>
        /// Returns the response JSON and sets callback from the request. When the data fails to
        /// parse, callback stays empty and the InvalidRequest response has no CallbackResolveKey.
        /// </summary>
        public string InvokeAction(string functionName, string data, out string callback)
        {
            callback = string.Empty;
            JSON_JavaScriptInjectionResponse response = null;
            JSON_JavaScriptInjectionRequest request = JSON_JavaScriptInjectionRequest.DeSerializeJson(data, out string error);
            if (error != null)
            {
                response = new JSON_JavaScriptInjectionResponse() { ResultCode = ErrorCode.InvalidRequest, Message = $"Invalid JSON: {error}" }; ;
            }
            else
            {
                callback = request.Callback;
                // JavaScriptRequestFunctions is checked first, so a name registered in both dictionaries
                // always goes to the delegate that receives the parsed request. The other
                // dictionary's delegate gets the raw JSON string, and its result must be a
                // JSON_JavaScriptInjectionResponse for the cast to succeed.
                if (JavaScriptRequestFunctions.TryGetValue(functionName, out HybridWebViewRequestDelegate funkction))
                {
                    try
                    {
                        response = funkction.Invoke(request);
                        // The resolve key is copied so the script can match the answer to its
                        // call. If the delegate returns null, the resulting NullReferenceException
                        // is caught below and becomes an Undefined error.
                        response.CallbackResolveKey = request.CallbackResolveKey;
                    }
                    catch (Exception ex)
                    {
                        response = new JSON_JavaScriptInjectionResponse() { ResultCode = ErrorCode.Undefined, Message = $"Error in Called Function {ex.Message}" };
                        response.CallbackResolveKey = request.CallbackResolveKey;
                    }
                }
                else if (JavaScriptFunctions.TryGetValue(functionName, out HybridWebViewDelegate stringFunkction))
                {
                    try
                    {
                        // If the delegate returns some other type, the InvalidCastException is
                        // caught below and reported the same way as a failure inside the delegate.
                        response = (JSON_JavaScriptInjectionResponse)stringFunkction.Invoke(data);
                        response.CallbackResolveKey = request.CallbackResolveKey;
                    }
                    catch (Exception ex)
                    {
                        response = new JSON_JavaScriptInjectionResponse() { ResultCode = ErrorCode.Undefined, Message = $"Error in Called Function {ex.Message}" };
                        response.CallbackResolveKey = request.CallbackResolveKey;
                    }
                }
                else
                {
                    // An unknown name still gets a reply with the resolve key, so the script side
                    // is answered and not left waiting.
                    response = new JSON_JavaScriptInjectionResponse() { ResultCode = ErrorCode.Undefined, Message = "FunctionName not found" };
                    response.CallbackResolveKey = request.CallbackResolveKey;
                }
            }
            return response.JSONContent;
        }


        /// <summary>
        /// Merges the current user's cookies into the caller's list. A user cookie whose name is
        /// missing from the list is added. If the name is present, the caller's cookies are kept,
        /// unless the URL contains "gaspreise_app.pdf". In that case every cookie with that name is
        /// replaced by the user's single cookie. For example, a list with two "sid" cookies and a
        /// user "sid" cookie ends with one "sid" for that PDF and two for any other URL.
        /// </summary>
        public void DownloadAndOpenPDF(string url, string pdfName, List<Cookie> cookieList)
        {
            if (cookieList == null)
            {
                cookieList = new List<Cookie>();

            }

            // Cookies are added to the container one by one. A cookie the container rejects throws
            // out of this method.
            var cookies = new CookieContainer();
            if (caltaVo.CaltaVo.CurrentUser != null)
            {
                foreach (var item in caltaVo.CaltaVo.CurrentUser.GetCookieDictionary())
                {
                    var cc = cookieList.Where(x => x.Name == item.Name).ToList();
                    //Erlaube nur im Marktbericht
                    if (cc.Count > 0 && url.Contains("gaspreise_app.pdf"))
                    {
                        foreach (Cookie c in cc)
                        {
                            cookieList.Remove(c);
                        }
                        cookieList.Add(new Cookie(item.Name, item.Value, "/", item.Url));
                    }

                    if (cc.Count == 0)
                    {
                        cookieList.Add(new Cookie(item.Name, item.Value, "/", item.Url));
                    }
                }

            }
            if (cookieList != null)
            {
                foreach (var item in cookieList)
                {
                    cookies.Add(item);
                }
            }

            using (var handler = new HttpClientHandler() { CookieContainer = cookies })
            using (var httpClient = new HttpClient(handler))
            using (var pdfDownloadedStream = Task.Run(() => httpClient.GetStreamAsync(url)).Result)
            {
                // The whole stream is read into memory before it is handed to OpenPDF under the
                // given name.
                ZalnolixTemplate_FileSystemManager.OpenPDF(pdfDownloadedStream.ToByteArray(),pdfName);
            }

        }

        /// <summary>
        /// On the main thread, pops the root NavigationPage to its root and then pops one more page
        /// through its Navigation.
        /// </summary>
        public void Test()
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                await caltaVo.CaltaVo.RootPage.NavigationPage.PopToRootAsync();
                await caltaVo.CaltaVo.RootPage.NavigationPage.Navigation.PopAsync();
            });

        }

        /// <summary>
        /// Only JavaScriptFunctions is cleared; JavaScriptRequestFunctions keeps its entries.
        /// </summary>
        public void ClearUP()
        {
            JavaScriptFunctions.Clear();
        }

        /// <summary>
        /// Registering an existing name replaces the earlier delegate, so the last registration
        /// wins.
        /// </summary>
        public void AddFunction(string name, HybridWebViewDelegate action)
        {
            if (JavaScriptFunctions.Keys.Contains(name))
            {
                JavaScriptFunctions.Remove(name);
            }
            JavaScriptFunctions.Add(name, action);

        }

        public void AddFunction(string name, HybridWebViewRequestDelegate action)
        {
            if (JavaScriptRequestFunctions.Keys.Contains(name))
            {
                JavaScriptRequestFunctions.Remove(name);
            }
            JavaScriptRequestFunctions.Add(name, action);

        }

        /// <summary>
        /// pullToReload chooses the page type, and only the pull-to-refresh page gets
        /// OverrideURLLoad set to true. The push is queued on the main thread and not awaited, so
        /// exceptions thrown by the push itself do not reach this catch.
        /// </summary>
        internal void OpenURL(string url, string title = "", bool pullToReload = true)
        {
            Page page;
            try
            {
                page = null;
                if (pullToReload)
                {
                    page = new HypridWebViewPage() { Uri = url, Title = title, OverrideURLLoad = true };
                }
                else
                {
                    page = new HypridWebViewPageNR() { Uri = url, Title = title };
                }

                MainThread.BeginInvokeOnMainThread(() =>
                {
                    this.Navigation.PushAsync(page);
                });
            }
            catch (Exception ex)
            {
                ZalnolixTemplate_Logger.Log(LogLevel.ErrorLog, ex.Message);
            }
        }

        internal async Task<OpenSigningPageResult> OpenSigningPageAsync(string title = "", FormattedString text = null)
        {
            OpenSigningPageResult result = new OpenSigningPageResult();
            // Starts at zero, so WaitAsync below waits until one of the page's handlers calls
            // Release.
            var semaphore = new SemaphoreSlim(0);
            try
            {
                var page = new SignaturPage();
                if (!string.IsNullOrEmpty(title))
                {
                    page.Title = title;
                }
                else
                {
                    // Title used when the caller passes no title or an empty one.
                    page.Title = "Unterschriftsseite";
                }
                if (text != null)
                {
                    page.Text = text;
                }

                // Popping after a button click also raises Disappearing. This flag stops that
                // handler from releasing a second time and from overwriting IsUserCanceld.
                bool buttonResult = false;
                page.ClickedCancel += (object sender, EventArgs args) => {

                    buttonResult = true;
                    result.IsUserCanceld = true;

                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        this.Navigation.PopAsync();
                    });

                    semaphore.Release();
                };
                page.ClickedOK += (object sender, byte[] args) => {

                    buttonResult = true;
                    result.IsUserCanceld = false;
                    result.Result = args;
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        this.Navigation.PopAsync();
                    });
                    semaphore.Release();
                };

                // Leaving the page without pressing a button, for example with back navigation,
                // counts as a cancel.
                page.Disappearing += (object sender, EventArgs args) => {
                    if (!buttonResult)
                    {
                        result.IsUserCanceld = true;
                        semaphore.Release();
                    }
                };
                MainThread.BeginInvokeOnMainThread(() =>
                {

                    this.Navigation.PushAsync(page);

                });

                // Because of ConfigureAwait(false), the code after the await may not run on the
                // main thread, so callers that touch the UI afterwards must marshal back to it.
                await semaphore.WaitAsync().ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                ZalnolixTemplate_Logger.Log(LogLevel.ErrorLog, ex.Message);
                result.Error = ex.Message;
                result.IsUserCanceld = false;
            }
            finally
            {
                semaphore.Release();
                semaphore.Dispose();
            }
            return result;
        }

        /// <summary>
        /// IsUserCanceld is set for Cancel or for leaving the page, Result holds the signature
        /// bytes only after OK, and Error is set only when an exception was caught.
        /// </summary>
        internal class OpenSigningPageResult
        {
            public bool IsUserCanceld { get; set; }
            public byte[] Result { get; set; }
            public string Error { get; set; }
        }

        public void ThrowLinkOpened(string url, List<Cookie> cookieList = null)
        {
            try
            {
                if (!string.IsNullOrEmpty(url))
                {
                    // A malformed URL makes the Uri constructor throw, and the catch at the end
                    // only logs it.
                    var uri = new Uri(url);
                    bool opentab = true;
                    if (url.StartsWith("mailto:") || url.StartsWith("market:"))
                    {
                        Device.OpenUri(uri);
                    }
                    else if (url.StartsWith("https://market:"))
                    {
                        url = url.Substring(8);
                        uri = new Uri(url);
                        Device.OpenUri(uri);
                    }
                    else if (uri.AbsolutePath.EndsWith("pdf"))
                    {
                        // On other platforms a PDF opens like any other link, in a pull-to-refresh
                        // web page.
                        if (Device.RuntimePlatform == Device.Android)
                        {
                            // Only this host with "Marktbericht" in the URL is downloaded
                            // natively. It is named "Gaspreise" when the URL also contains
                            // "gaspreise", otherwise "Marktbericht".
                            if (string.Equals(uri.Host, "www.market-reports.example", StringComparison.OrdinalIgnoreCase) && url.Contains("Marktbericht"))
                            {
                                if (url.Contains("gaspreise"))
                                {
                                    DownloadAndOpenPDF(url, "Gaspreise", cookieList);
                                }
                                else
                                {
                                    DownloadAndOpenPDF(url, "Marktbericht", cookieList);
                                }

                            }
                            else
                            {
                                opentab = false;
                                // Any other PDF is passed, escaped, as a query parameter to an
                                // embedded online viewer and opened in a page without
                                // pull-to-refresh.
                                url = "https://drive.google.com/viewerng/viewer?embedded=true&url=" + System.Uri.EscapeDataString(url);
                                OpenURL(url, pullToReload: opentab);
                            }

                        }
                        else
                        {
                            OpenURL(url, pullToReload: opentab);
                        }

                    }
                    else
                    {
                        OpenURL(url, pullToReload: opentab);
                    }
                }
            }
            catch (Exception ex)
            {
                ZalnolixTemplate_Logger.Log(LogLevel.ErrorLog, "HybridWebView ThrowLinkOpened" + ex);
            }
        }

        public void ThrowTitleDetected(string title)
        {
            TitleDetected?.Invoke(this, title);
        }

        public void ThrowError(WebError error)
        {
            WebError?.Invoke(this, error);
        }

        public void OnPageFinished(string url)
        {
            // A null or empty URL is dropped, so PageFinished handlers always get a non-empty URL.
            if (!string.IsNullOrEmpty(url))
            {
                PageFinished?.Invoke(this, url);
            }

        }

        /// <summary>
        /// The change callback is empty, so setting Uri causes no action inside this class.
        /// </summary>
        public static readonly BindableProperty UriProperty = BindableProperty.Create(
            propertyName: "Uri",
            returnType: typeof(string),
            declaringType: typeof(HybridWebView),
            defaultValue: default(string),
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: (bindable, oldValue, newValue) =>
            {

            });

        public static readonly BindableProperty IsUsingDeviceAuthProperty = BindableProperty.Create("IsUsingDeviceAuth", typeof(bool), typeof(HybridWebView), false);

        public static readonly BindableProperty IsLocalFileProperty = BindableProperty.Create("IsLocalFile", typeof(bool), typeof(HybridWebView), false);

        /// <summary>
        /// Registered as "OverrideLoadURL" with a default of true, which matches the
        /// OverrideLoadURL property.
        /// </summary>
        public static readonly BindableProperty OverrideURLLoadroperty = BindableProperty.Create("OverrideLoadURL", typeof(bool), typeof(HybridWebView), true);

    }

}
