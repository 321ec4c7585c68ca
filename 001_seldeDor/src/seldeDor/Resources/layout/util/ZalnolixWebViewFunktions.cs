/*
 * Connects JavaScript running in a HybridWebView to native app features. The constructor registers
 * named functions with the web view, and most handlers turn a call from the page into a
 * JSON_JavaScriptInjectionResponse covering geolocation, QR scanning, opening links, phone and
 * mail, colors, access token, signature pad, error logging and navigation. Apart from
 * GetGeoLocation, every handler that takes a raw string deserializes it first and answers an
 * InvalidRequest response when parsing fails. Subscription functions store the page's request in a
 * field and hook a native event; when the event fires, a response carrying the stored
 * CallbackResolveKey is passed to the stored Callback in the web view. A static push item list is
 * shared by all instances, loaded from Preferences once and written back on each change.
 */
using caltaVo;
using caltaVo.JSON;
using caltaVo.Resources.layout.pages;
using seldeDor.Connection.Other;
using seldeDor.DependencyServices;
using seldeDor.ErrorManagment;
using seldeDor.JSON;
using seldeDor.Resources.layout.views.custom;
using seldeDor.utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using ZXing;
using ZXing.Mobile;
using static caltaVo.CaltaVo;

namespace seldeDor.Resources.layout.util
{
    /// <summary>
    /// Class, that implements all the HyberidWebview functions
    /// </summary>
    class ZalnolixWebViewFunktions
    {
        /// <summary>
        /// Every handler reports through this instance, and the event handlers below evaluate the
        /// stored callbacks on it.
        /// </summary>
        private readonly HybridWebView hybridWebView;               // The instance, where the functions are registered and also implemented
        /// <summary>
        /// Holds the parsed request from setNFCCallback; its Callback and CallbackResolveKey are
        /// reused for every scan until a later registration replaces it.
        /// </summary>
        private JSON_JavaScriptInjectionRequest NfcCallback;        // Callback, when the app subscripe to nfc events
        /// <summary>
        /// Cleared by removeConnectivityCallback; HandleConnectivityChanged returns early while it
        /// is null.
        /// </summary>
        private JSON_JavaScriptInjectionRequest ConnectivityCallback;   // Callback, when the app subscripe to nonnectivity events
        /// <summary>
        /// Set together with hooking BackButtonPressed and cleared only after unhooking it, so the
        /// handler never runs while this is null.
        /// </summary>
        private JSON_JavaScriptInjectionRequest BackButtonPressedCallback;   // Callback, when the app subscripe to the back button pressed event
        /// <summary>
        /// No registered function clears this; a later setAppUserChangedCallback only replaces it.
        /// </summary>
        private JSON_JavaScriptInjectionRequest AppUserChangedCallback; // Callback, when the app subscripe to the app user changed event

        /// <summary>
        /// Serializable wrapper used to persist the push item list in Preferences, converting
        /// between ZalnolixPushItem and the plain ZalnolixPushItemSave records.
        /// </summary>
        [DataContract]
        private class JSON_AppTemplate_PushItemSave : AbstractJSONSerializable<JSON_AppTemplate_PushItemSave>
        {
            [DataMember]
            public int Test { get; set; } = 1;
            [DataMember]
            public List<ZalnolixPushItemSave> SaveList { get; set; } = new List<ZalnolixPushItemSave>();

            /// <summary>
            /// Replaces SaveList with fresh copies of each item's Name and Description; an empty
            /// input gives an empty SaveList.
            /// </summary>
            public void SetList(List<ZalnolixPushItem> list)
            {
                SaveList = new List<ZalnolixPushItemSave>();
                foreach(ZalnolixPushItem item in list)
                {
                    SaveList.Add(new ZalnolixPushItemSave(item));
                }
            }

            /// <summary>
            /// Each call builds new ZalnolixPushItem objects from the stored Name and Description,
            /// so loaded items are never the same instances that were saved.
            /// </summary>
            public List<ZalnolixPushItem> GetZalnolixPushItemList()
            {
                List<ZalnolixPushItem> items = new List<ZalnolixPushItem>();
                foreach (ZalnolixPushItemSave x in SaveList)
                {
                    items.Add(new ZalnolixPushItem(x.Name)
                    {
                        Description = x.Description
                    });
                }
                return items;
            }
        }

        /// <summary>
        /// Data contract holding only Name and Description, the two fields whose changes trigger a
        /// save in the constructor.
        /// </summary>
        [DataContract]
        private class ZalnolixPushItemSave
        {
            [DataMember]
            public string Name { get; set; }
            [DataMember]
            public string Description { get; set; }

            public ZalnolixPushItemSave()
            {

            }

            public ZalnolixPushItemSave(ZalnolixPushItem item)
            {
                Name = item.Name;
                Description = item.Description;
            }
        }

        /// <summary>
        /// Static, so all instances share one list; it stays null until the first constructor call
        /// creates it.
        /// </summary>
        private static ObservableCollectionEx<ZalnolixPushItem> WebViewPushItemList { get; set; }

        /// <summary>
        /// Konstruktor, that registers all functions
        /// </summary>
        /// <param name="hybridWebView">To registrating the functions</param>
        /// <exception cref="Exception">If the hybridWebview is null</exception>
        public ZalnolixWebViewFunktions(HybridWebView hybridWebView)
        {
            // The null check sits outside the try block, so a missing web view is not swallowed by
            // the catch below.
            this.hybridWebView = hybridWebView ?? throw new Exception();
            try
            {
                // Only the first instance loads the list and hooks the save handlers; later
                // instances reuse it, so each change is saved once rather than once per instance.
                if (WebViewPushItemList == null)
                {
                    WebViewPushItemList = new ObservableCollectionEx<ZalnolixPushItem>(LoadWebViewPushItems());
                    // Any add, remove or reset rewrites the whole list to Preferences.
                    WebViewPushItemList.CollectionChanged += (sender, args) =>
                    {
                        SaveWebviewPushItems();
                    };
                    // Other property changes are ignored because only Name and Description are
                    // persisted.
                    WebViewPushItemList.ItemPropertyChanged += (sender, args) =>
                    {
                        if(args.PropertyName == "Description" || args.PropertyName == "Name")
                        {
                            SaveWebviewPushItems();
                        }
                    };
                }

                // The first argument is the function name the page calls; handlers take either the
                // raw JSON string or an already parsed request, depending on which overload of
                // AddFunction they match.
                hybridWebView.AddFunction("getGeoLocation", GetGeoLocation);
                hybridWebView.AddFunction("getAppObj", GetAPPObj);
                hybridWebView.AddFunction("throwBackButtonPressedEvent", ThrowBackButtonPressedEvent);
                hybridWebView.AddFunction("setPullToRefresh", SetPullToRefresh);
                hybridWebView.AddFunction("scanQRCode", GetQRScan);
                hybridWebView.AddFunction("addPushGroup", AddPushGroup);
                hybridWebView.AddFunction("openUrl", OpenUrl);
                hybridWebView.AddFunction("openEmail", OpenEMail);
                hybridWebView.AddFunction("openPhone", OpenPhone);
                hybridWebView.AddFunction("getColorTemplate", GetColorTemplate);
                hybridWebView.AddFunction("getAccessToken", GetAccessToken);
                hybridWebView.AddFunction("getUserSignature", GetUserSignature);
                hybridWebView.AddFunction("writeError", WriteError);
                hybridWebView.AddFunction("navigateToRootPage", NavigateToRootPage);

                // Subscription pairs: each set function stores the request and hooks an event;
                // there is a remove function for NFC, connectivity and back button, but not for
                // app user changes.
                hybridWebView.AddFunction("setNFCCallback", RegisterNFCCallback);
                hybridWebView.AddFunction("setConnectivityCallback", RegisterConnectivityCallback);
                hybridWebView.AddFunction("setBackBtnCallback", RegisterBackButtonPressedCallback);
                hybridWebView.AddFunction("setAppUserChangedCallback", RegisterAppUserChangedCallback);
                hybridWebView.AddFunction("removeNFCCallback", RemoveNFCCallback);
                hybridWebView.AddFunction("removeConnectivityCallback", RemoveConnectivityCallback);
                hybridWebView.AddFunction("removeBackBtnCallback", RemoveBackButtonPressedCallback);
            }
            catch (Exception ex)
            {
                // Any exception during loading or registration is logged by message only and
                // construction completes, so functions after the failing step stay unregistered.
                ZalnolixTemplate_Logger.Log(LogLevel.ErrorLog, ex.Message);
            }
        }

        /// <summary>
        /// Method for getting the current geolocation. Implements the functionallity of the hybridwebview function getGeoLocation
        /// <param name="value">The String Param needed By HybridWebview DelegateFunction. Not Needed here</param>
        /// <returns>The Result as json</returns>
        /// </summary>
        private JSON_JavaScriptInjectionResponse GetGeoLocation(string value)
        {
            //check for permissions
            Task<Plugin.Permissions.Abstractions.PermissionStatus> requestLocation = CheckPermissions.LocationPermissionAsync(); //Permission-check
            // Blocks the calling thread until the permission check finishes, since the handler has
            // to return its response synchronously.
            requestLocation.Wait();

            JSON_JavaScriptInjectionResponse response;
            // Disabled is tested first so it gets its own message; any other status that is not
            // Granted falls through to the next branch.
            if (requestLocation.Result == Plugin.Permissions.Abstractions.PermissionStatus.Disabled)
            {
                const string message = "GPS ist nicht aktiv";
                response = CreateErrorResponse(ErrorCode.Undefined, message, message);
            }
            else if (requestLocation.Result != Plugin.Permissions.Abstractions.PermissionStatus.Granted)
            {
                const string message = "Berechtigungen für den Zugriff auf GPS sind nicht erteilt worden";
                response = CreateErrorResponse(ErrorCode.Undefined, message, message);
            }
            else
            {
                Task<GeoLocation> requestPosition = GeoLocator.GetCurrentPositionAsync(10000);
                // Blocks again until the position request completes.
                requestPosition.Wait();

                GeoLocation location = requestPosition.Result;
                // Errors from the locator are passed on with their own ErrorCode, and its Message
                // is used as the response message.
                if (location.error != null)
                {
                    response = CreateErrorResponse(location.error.ErrorCode, location.error.Message, location.error.Message);
                }
                else
                {
                    // The timestamp is converted to a UTC DateTime before being sent to the page.
                    response = new JSON_JavaScriptInjectionResponse()
                    {
                        GPS = new JSON_JavaScriptInjectionGPS()
                        {
                            Date = location.TimeStamp.UtcDateTime,
                            Latitude = location.Latitude,
                            Longitude = location.Longitude
                        }
                    };
                }
            }

            return response;
        }

        /// <summary>
        /// Method for registrating the hybridWebView JavaScript functions getAPPObj
        /// Function checks the additional parameter of the request 
        /// And returns a standard response
        /// </summary>
        /// <param name="value">The AdditionalParameter contains the page name and the page version</param>
        /// <returns>The Result as json</returns>
        private JSON_JavaScriptInjectionResponse GetAPPObj(JSON_JavaScriptInjectionRequest value)
        {
            // AdditionalParameter may be null; then nothing is recorded and a plain response is
            // returned.
            if (value.AdditionalParameter != null)
            {
                string Version = value.AdditionalParameter.PageVersionText;
                string name = value.AdditionalParameter.PageNameText;

                // Both values must be non-empty: a name "home" with an empty version records
                // nothing.
                if (!string.IsNullOrEmpty(Version) && !string.IsNullOrEmpty(name))
                {
                    CaltaVo.InfoPage.AddPageVersion(name, Version);
                }
            }

            // Many register, remove and logging handlers end by calling this method, so they also
            // record the page version and answer this empty response.
            return new JSON_JavaScriptInjectionResponse();
        }

        /// <summary>
        /// Method for registrating the hybridWebView JavaScript functions ThrowBackButtonPressedEvent
        /// Function calls the api and throws the backbutton event
        /// </summary>
        /// <param name="value">Not NEeded</param>
        /// <returns>The Result as json</returns>
        private JSON_JavaScriptInjectionResponse ThrowBackButtonPressedEvent(JSON_JavaScriptInjectionRequest value)
        {
            // The page fires the app's back button handling through CaltaVo instead of the
            // platform raising it.
            CaltaVo.ThrowBackButtonPressedEventJavaScriptApi();

            return new JSON_JavaScriptInjectionResponse();
        }

        /// <summary>
        /// Method for registrating the hybridWebView JavaScript functions SetPullToRefresh
        /// Function checks the additional parameter of the request 
        /// And returns a standard response
        /// </summary>
        /// <param name="value">The AdditionalParameter for Enabled or not</param>
        /// <returns>The Result as json</returns>
        private JSON_JavaScriptInjectionResponse SetPullToRefresh(JSON_JavaScriptInjectionRequest value)
        {
            // AdditionalParameter must be present for this call; Enabled is passed through
            // unchanged.
            hybridWebView.SetPullToRefresh(value.AdditionalParameter.Enabled);
            return new JSON_JavaScriptInjectionResponse();
        }

        /// <summary>
        /// Method for registrating the hybridWebView JavaScript functions GetQRScan
        /// Function calls the qr scanner
        /// </summary>
        /// <param name="value">Not Needed</param>
        /// <returns>The Result as json</returns>
        private JSON_JavaScriptInjectionResponse GetQRScan(string value)
        {
            JSON_JavaScriptInjectionResponse response = null;
            // The request is parsed only to validate it; the parsed object is not used.
            AbstractJSONSerializable<JSON_JavaScriptInjectionRequest>.DeSerializeJson(value, out var error);

            if (error == null)
            {
                Result qrcode = null;
                try
                {
                    MobileBarcodeScanner scanner = null;
                    MobileBarcodeScanningOptions opt = null;

                    if (DevicePlatform.iOS == Xamarin.Essentials.DeviceInfo.Platform)
                    {
                        // On iOS the scanner and options are created on the main thread; the
                        // semaphore starts at 0 with a maximum of 1, so Wait blocks this thread
                        // until the main-thread lambda releases it.
                        var semaphore = new SemaphoreSlim(0, 1);

                        Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
                        {
                            scanner = new MobileBarcodeScanner();
                            opt = new MobileBarcodeScanningOptions();
                            semaphore.Release();
                        });

                        semaphore.Wait();
                        // Disposed right after Wait returns, as nothing else uses it once the
                        // scanner exists.
                        semaphore.Dispose();
                    }
                    else
                    {
                        scanner = new MobileBarcodeScanner();
                        opt = new MobileBarcodeScanningOptions();
                    }

                    // Blocks until the scan finishes; a null result is answered below with OK and
                    // a message instead of a code.
                    qrcode = scanner.Scan(opt).GetAwaiter().GetResult();
                }
                catch (Exception ex)
                {
                    ZalnolixTemplate_Logger.Log(LogLevel.ErrorLog, ex);
                    // Setting the response here makes both branches below, which require a null
                    // response, skip.
                    response = CreateErrorResponse(ErrorCode.Undefined, "Fehler beim Scannen", "Fehler beim Scannen");
                }

                // Three outcomes: a code was read, nothing was read, or the catch already produced
                // an error response.
                if (qrcode != null && response == null)
                {
                    response = new JSON_JavaScriptInjectionResponse()
                    {
                        ResultCode = ErrorCode.OK,
                        QRCode = new JSON_JavaScriptInjectionQRCode()
                        {
                            QRCode = qrcode.Text
                        }
                    };
                }
                else if (qrcode == null && response == null)
                {
                    response = new JSON_JavaScriptInjectionResponse()
                    {
                        ResultCode = ErrorCode.OK,
                        Message = "Scannen Abgebrochen"
                    };
                }
            }
            else
            {
                response = CreateJSONErrorResponse(error);
            }

            return response;
        }

        private JSON_JavaScriptInjectionResponse AddPushGroup(string value)
        {
            JSON_JavaScriptInjectionResponse response = null;

            // Parsing only decides between an InvalidRequest response and the guarded add below.
            AbstractJSONSerializable<JSON_JavaScriptInjectionRequest>.DeSerializeJson(value, out var error);

            if(error == null)
            {
                ZalnolixPushItem item = null;
                // An item is added only if it is non-null, not already in the list and no existing
                // item shares its Name; adding it triggers the save handler hooked in the
                // constructor.
                if (item != null && !WebViewPushItemList.Contains(item) && !WebViewPushItemList.Where(x => x.Name == item.Name).Any())
                {
                    WebViewPushItemList.Add(item);
                }
            }
            else
            {
                response = CreateJSONErrorResponse(error);
            }

            return response;
        }

        private JSON_JavaScriptInjectionResponse OpenUrl(JSON_JavaScriptInjectionRequest value)
        {
            // AdditionalParameter must be present; URL and Title come from it and the third
            // argument to OpenURL is always true.
            string url = value.AdditionalParameter.URL;
            hybridWebView.OpenURL(url, value.AdditionalParameter.Title, true);

            return new JSON_JavaScriptInjectionResponse();
        }

        private JSON_JavaScriptInjectionResponse OpenPhone(string value)
        {
            var request = AbstractJSONSerializable<JSON_JavaScriptInjectionRequest>.DeSerializeJson(value, out var error);

            JSON_JavaScriptInjectionResponse response;
            if (error == null)
            {
                // The dialer is opened on the main thread, and the response is returned without
                // waiting for it; a PhoneNr of "0123" becomes the URI "tel:0123".
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    Device.OpenUri(new Uri($"tel:{request.AdditionalParameter.PhoneNr}"));
                });
                response = new JSON_JavaScriptInjectionResponse();
            }
            else
            {
                response = CreateJSONErrorResponse(error);
            }

            return response;
        }

        private JSON_JavaScriptInjectionResponse OpenEMail(string value)
        {
            var request = AbstractJSONSerializable<JSON_JavaScriptInjectionRequest>.DeSerializeJson(value, out var error);

            JSON_JavaScriptInjectionResponse response;
            if (error == null)
            {
                // Unlike OpenPhone, the mailto URI is opened on the calling thread.
                Device.OpenUri(new Uri($"mailto:{request.AdditionalParameter.Email}"));
                response = new JSON_JavaScriptInjectionResponse();
            }
            else
            {
                response = CreateJSONErrorResponse(error);
            }

            return response;
        }

        /// <summary>
        /// Method for registrating the hybridWebView JavaScript functions GetColorTemplate
        /// Function execute the command and returns a standard response
        /// </summary>
        /// <param name="value">Not Needed</param>
        /// <returns>The Result as json. Contains the ColorTemplate</returns>
        private JSON_JavaScriptInjectionResponse GetColorTemplate(string value)
        {
            // Parsed only for validation; the page sends no parameters needed here.
            AbstractJSONSerializable<JSON_JavaScriptInjectionRequest>.DeSerializeJson(value, out var error);

            JSON_JavaScriptInjectionResponse response;
            if (error == null)
            {
                // Each of the five app colors is sent as a hex string without its transparency
                // part.
                response = new JSON_JavaScriptInjectionResponse()
                {
                    ColorTemplate = new JSON_JavaScriptInjectionColorTemplate()
                    {
                        MainColor = Settings.Colors.MainColor.GetHexValueNoTransparent(),
                        SecondaryColor = Settings.Colors.SecondaryColor.GetHexValueNoTransparent(),
                        ThirdColor = Settings.Colors.ThirdColor.GetHexValueNoTransparent(),
                        FourthColor = Settings.Colors.FourthColor.GetHexValueNoTransparent(),
                        FifthColor = Settings.Colors.FifthColor.GetHexValueNoTransparent()
                    }
                };
            }
            else
            {
                response = CreateJSONErrorResponse(error);
            }

            return response;
        }

        private JSON_JavaScriptInjectionResponse GetAccessToken(string value)
        {
            AbstractJSONSerializable<JSON_JavaScriptInjectionRequest>.DeSerializeJson(value, out var error);

            JSON_JavaScriptInjectionResponse response;
            if (error == null)
            {
                ZalnolixTemplate_Error localError = null;
                // CurrentUser comes from the static CaltaVo import; without a logged-in user the
                // page gets Unauthorized.
                if (CurrentUser != null)
                {
                    // GetAuthToken can report a problem through localError while still returning a
                    // value.
                    var token = CurrentUser.GetAuthToken(ref localError);
                    var userName = CurrentUser.UserName;

                    if (Settings.AppID == "SYVELIN-Service")
                    {
                        ZalnolixTemplate_Logger.errorLogger.Log(LogLevel.ErrorLog, "Benutzername: " + userName);
                    }

                    response = new JSON_JavaScriptInjectionResponse()
                    {
                        AccessToken = new JSON_JavaScriptInjectionAccessToken()
                        {
                            Token = token,
                            DisplayName = userName
                        }
                    };

                    // When localError is set, the token and name are still sent, but Message and
                    // ResultCode take the error's values.
                    if (localError != null)
                    {
                        response.Message = localError.Message;
                        response.ResultCode = localError.ErrorCode;
                    }
                }
                else
                {
                    response = new JSON_JavaScriptInjectionResponse()
                    {
                        Message = "User is not logged In",
                        ResultCode = ErrorCode.Unauthorized
                    };
                }
            }
            else
            {
                response = CreateJSONErrorResponse(error);
            }

            return response;
        }

        /// <summary>
        /// Writes a Log Error
        /// </summary>
        /// <param name="value"></param>
        /// <returns>The Result as json</returns>
        private JSON_JavaScriptInjectionResponse WriteError(JSON_JavaScriptInjectionRequest value)
        {
            // Writes the page's ErrorText through the web log, then reuses GetAPPObj to record the
            // page version and return an empty response.
            ZalnolixTemplate_Logger.WebLog(LogLevel.ErrorLog, value.AdditionalParameter.ErrorText);

            return GetAPPObj(value);
        }

        private JSON_JavaScriptInjectionResponse NavigateToRootPage(JSON_JavaScriptInjectionRequest value)
        {
            // Index 0 is the bottom of the navigation stack, which is the page the app navigates
            // back to.
            Page currentPage = CaltaVo.RootPage.NavigationPage.Navigation.NavigationStack[0];

            // Only a WelcomePage root triggers navigation; any other root type returns the plain
            // response without moving.
            if(currentPage.GetType() == typeof(WelcomePage))
            {
                // Both steps run on the main thread after this method has already returned;
                // PopToRootAsync is not awaited, so OpenView(0) runs as soon as the pop is
                // started.
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    currentPage.Navigation.PopToRootAsync();
                    (currentPage as WelcomePage).OpenView(0);
                });
            }

            return new JSON_JavaScriptInjectionResponse();
        }
        private JSON_JavaScriptInjectionResponse GetUserSignature(JSON_JavaScriptInjectionRequest value)
        {
            JSON_JavaScriptInjectionResponse response;

            // Without AdditionalParameter the signing page opens with an empty title and no text.
            string title = string.Empty;
            FormattedString formattedString = new FormattedString();

            if (value.AdditionalParameter != null)
            {
                title = value.AdditionalParameter.Title;

                // Text must not be null when AdditionalParameter is present.
                if (value.AdditionalParameter.Text.Count > 0)
                {
                    // Folds each text entry into one FormattedString, one Span per entry ending in
                    // a newline; entries "Name" and "Date" give the spans "Name" plus newline and
                    // "Date" plus newline, each keeping its color, font attributes and size.
                    formattedString = value.AdditionalParameter.Text.Aggregate(formattedString, (acc, x) => 
                    {
                        acc.Spans.Add(new Span 
                        { 
                            Text = x.Text + System.Environment.NewLine, 
                            ForegroundColor = x.Color, 
                            FontAttributes = x.FontAttributes, 
                            FontSize = x.FontSize
                        });

                        return acc;
                    });
                }
            }

            // Blocks until the signing page closes and reports a result, a cancel or an error.
            HybridWebView.OpenSigningPageResult info = hybridWebView.OpenSigningPageAsync(title, formattedString).GetAwaiter().GetResult();
            // An empty Error covers both signing and cancelling; Image stays null when the user
            // cancelled.
            if (string.IsNullOrEmpty(info.Error))
            {
                response = new JSON_JavaScriptInjectionResponse()
                {
                    SigningPad = new JSON_JavaScriptInjectionSignaturPad()
                };

                response.SigningPad.IsUserCanceld = info.IsUserCanceld;
                response.SigningPad.Image = null;
                if (!info.IsUserCanceld)
                {
                    response.SigningPad.Image = info.Result;
                }               
            }
            else
            {
                // The error goes through CreateJSONErrorResponse, so the page sees InvalidRequest
                // and a message prefixed "Invalid JSON: ".
                response = CreateJSONErrorResponse(info.Error);
            }

            return response;
        }

        /// <summary>
        /// Registers a function for the nfc callbacks
        /// </summary>
        /// <param name="value"></param>
        /// <returns>The Result as json</returns>
        private JSON_JavaScriptInjectionResponse RegisterNFCCallback(string value)
        {
            var request = AbstractJSONSerializable<JSON_JavaScriptInjectionRequest>.DeSerializeJson(value, out var error);

            if (error != null)
            {
                return CreateErrorResponse(ErrorCode.InvalidRequest, $"Invalid JSON: {error}", $"Invalid JSON: {error}");
            }
            else
            {
                // The request is stored before the event is hooked, so the first scan already
                // finds a callback.
                NfcCallback = request;
                var nfc = DependencyService.Get<INFC>();
                // Removing before adding keeps exactly one subscription of this handler however
                // often the page registers; removing a handler that is not attached does nothing.
                nfc.Scanned -= NFCCallback;
                nfc.Scanned += NFCCallback;
                // Listening is started on every registration; if it reports an error the request
                // and subscription still stay in place.
                nfc.StartListening(out var nfcError);

                if (nfcError != null)
                {
                    return CreateErrorResponse(ErrorCode.Undefined, nfcError.Message, nfcError.Message);
                }
            }

            // A successful registration records the page version and returns the empty response.
            return GetAPPObj(request);
        }

        /// <summary>
        /// Registers a function for the Konnectivity callbacks
        /// </summary>
        /// <param name="value"></param>
        /// <returns>The Result as json</returns>
        private JSON_JavaScriptInjectionResponse RegisterConnectivityCallback(string value)
        {
            var request = AbstractJSONSerializable<JSON_JavaScriptInjectionRequest>.DeSerializeJson(value, out var error);

            if (error != null)
            {
                return CreateErrorResponse(ErrorCode.InvalidRequest, $"Invalid JSON: {error}", $"Invalid JSON: {error}");
            }

            ConnectivityCallback = request;
            // Same remove-then-add pattern on the static Connectivity event to avoid duplicate
            // handler calls.
            Connectivity.ConnectivityChanged -= HandleConnectivityChanged;
            Connectivity.ConnectivityChanged += HandleConnectivityChanged;

            return GetAPPObj(request);
        }
        /// <summary>
        /// Removes this NFC Callback
        /// </summary>
        /// <param name="value"></param>
        /// <returns>The Result as json</returns>
        private JSON_JavaScriptInjectionResponse RemoveNFCCallback(string value)
        {
            var request = AbstractJSONSerializable<JSON_JavaScriptInjectionRequest>.DeSerializeJson(value, out var error);

            if (error != null)
            {
                return CreateErrorResponse(ErrorCode.InvalidRequest, $"Invalid JSON: {error}", $"Invalid JSON: {error}");
            }

            // Detaches this instance's scan handler from the INFC service resolved through the
            // dependency service.
            var nfc = DependencyService.Get<INFC>();
            nfc.Scanned -= NFCCallback;

            return GetAPPObj(request);
        }

        /// <summary>
        /// Removes this connectivity Callback
        /// </summary>
        /// <param name="value"></param>
        /// <returns>The Result as json</returns>
        private JSON_JavaScriptInjectionResponse RemoveConnectivityCallback(string value)
        {
            AbstractJSONSerializable<JSON_JavaScriptInjectionRequest>.DeSerializeJson(value, out var error);

            if (error != null)
            {
                return CreateErrorResponse(ErrorCode.InvalidRequest, $"Invalid JSON: {error}", $"Invalid JSON: {error}");
            }

            // The handler is detached before the callback is cleared.
            Connectivity.ConnectivityChanged -= HandleConnectivityChanged;
            ConnectivityCallback = null;

            // The parsed request is not kept here, so no page version is recorded, unlike the
            // other remove functions.
            return new JSON_JavaScriptInjectionResponse();
        }

        /// <summary>
        /// Registers a function for the backbutton pressed callback
        /// </summary>
        /// <param name="value"></param>
        /// <returns>The Result as json</returns>
        private JSON_JavaScriptInjectionResponse RegisterBackButtonPressedCallback(string value)
        {
            var request = AbstractJSONSerializable<JSON_JavaScriptInjectionRequest>.DeSerializeJson(value, out var error);

            if (error != null)
            {
                return CreateErrorResponse(ErrorCode.InvalidRequest, $"Invalid JSON: {error}", $"Invalid JSON: {error}");
            }

            // While the page holds a back button callback this flag is false;
            // RemoveBackButtonPressedCallback sets it back to true.
            CaltaVo.Settings.IsListeningToBackButton = false;
            CaltaVo.BackButtonPressed -= BackButtonPressed;
            CaltaVo.BackButtonPressed += BackButtonPressed;
            BackButtonPressedCallback = request;

            return GetAPPObj(request);
        }

        /// <summary>
        /// Registers a function for the app user changed callback
        /// </summary>
        /// <param name="value"></param>
        /// <returns>The Result as json</returns>
        private JSON_JavaScriptInjectionResponse RegisterAppUserChangedCallback(string value)
        {
            var request = AbstractJSONSerializable<JSON_JavaScriptInjectionRequest>.DeSerializeJson(value, out var error);

            if (error != null)
            {
                return CreateErrorResponse(ErrorCode.InvalidRequest, $"Invalid JSON: {error}", $"Invalid JSON: {error}");
            }

            // Both login and logout go to the same handler, so the page receives an identical
            // notification for either and has to check the user state itself.
            CaltaVo.UserLoggedInEvent -= HandleAppUserChanged;
            CaltaVo.UserLoggedInEvent += HandleAppUserChanged;
            CaltaVo.UserLoggedOutEvent -= HandleAppUserChanged;
            CaltaVo.UserLoggedOutEvent += HandleAppUserChanged;
            AppUserChangedCallback = request;

            return GetAPPObj(request);
        }

        /// <summary>
        /// Removes this back button pressed Callback
        /// </summary>
        /// <param name="value"></param>
        /// <returns>The Result as json</returns>
        private JSON_JavaScriptInjectionResponse RemoveBackButtonPressedCallback(string value)
        {
            var request = AbstractJSONSerializable<JSON_JavaScriptInjectionRequest>.DeSerializeJson(value, out var error);

            if (error != null)
            {
                return CreateErrorResponse(ErrorCode.InvalidRequest, $"Invalid JSON: {error}", $"Invalid JSON: {error}");
            }

            // Restores the flag before unhooking, mirroring the order used in the register
            // function.
            CaltaVo.Settings.IsListeningToBackButton = true;
            CaltaVo.BackButtonPressed -= BackButtonPressed;
            BackButtonPressedCallback = null;

            return GetAPPObj(request);
        }

        private void NFCCallback(object sender, NFCResult args)
        {
            // Scans arriving after no request has been stored are ignored.
            if (NfcCallback == null) { return; }

            // The tag ID is sent as a string together with the CallbackResolveKey stored at
            // registration.
            JSON_JavaScriptInjectionResponse data = new JSON_JavaScriptInjectionResponse()
            {
                ResultCode = ErrorCode.OK,
                CallbackResolveKey = NfcCallback.CallbackResolveKey,
                NFC = new JSON_JavaScriptINjectionNFC()
                {
                    TagID = args.Tagid_string
                }
            };

            // The stored Callback is evaluated in the web view with the response JSON as its data.
            hybridWebView.JavaScriptEvaluateAktion(NfcCallback.Callback, data.JSONContent);
        }

        private void HandleConnectivityChanged(object sender, ConnectivityChangedEventArgs args)
        {
            if (ConnectivityCallback == null) { return; }

            // Profiles are joined each with a leading space: WiFi and Cellular give " WiFi
            // Cellular", and no profiles give an empty string.
            string profiles = "";
            args.ConnectionProfiles.ForEach(x => { profiles += " " + x.ToString(); });

            JSON_JavaScriptInjectionResponse data = new JSON_JavaScriptInjectionResponse()
            {
                ResultCode = ErrorCode.OK,
                CallbackResolveKey = ConnectivityCallback.CallbackResolveKey,
                Connectivity = new JSON_JavaScriptInjectionConnectivity()
                {
                    Connectivity = profiles
                }
            };

            // Sends the joined profiles to the stored Callback with the CallbackResolveKey saved
            // at registration.
            hybridWebView.JavaScriptEvaluateAktion(ConnectivityCallback.Callback, data.JSONContent);
        }

        private void BackButtonPressed(object sender, EventArgs e)
        {
            // Carries only OK and the resolve key; the page learns the event from which callback
            // runs.
            JSON_JavaScriptInjectionResponse data = new JSON_JavaScriptInjectionResponse()
            {
                ResultCode = ErrorCode.OK,
                CallbackResolveKey = BackButtonPressedCallback.CallbackResolveKey
            };

            hybridWebView.JavaScriptEvaluateAktion(BackButtonPressedCallback.Callback, data.JSONContent);
        }

        private void HandleAppUserChanged(object sender, EventArgs e)
        {
            if (AppUserChangedCallback == null) { return; }

            // No user data is included; the page only learns that a login or logout happened.
            JSON_JavaScriptInjectionResponse data = new JSON_JavaScriptInjectionResponse()
            {
                ResultCode = ErrorCode.OK,
                CallbackResolveKey = AppUserChangedCallback.CallbackResolveKey
            };

            hybridWebView.JavaScriptEvaluateAktion(AppUserChangedCallback.Callback, data.JSONContent);
        }

        /// <summary>
        /// Creates a JSON_JavaScriptInjectionResponse with ErrorCode InvalidRequest
        /// </summary>
        /// <param name="error"></param>
        /// <returns></returns>
        private static JSON_JavaScriptInjectionResponse CreateJSONErrorResponse(string error) 
        {
            // The parse error is prefixed for the page: an error "unexpected end" gives Message
            // "Invalid JSON: unexpected end" with ResultCode InvalidRequest.
            return CreateErrorResponse(ErrorCode.InvalidRequest, $"Invalid JSON: {error}", $"Invalid JSON: {error}");
        }

        /// <summary>
        /// Creates a simple error response
        /// </summary>
        /// <param name="errorCode"></param>
        /// <param name="errorToLog"></param>
        /// <param name="errorToSend"></param>
        /// <returns></returns>
        private static JSON_JavaScriptInjectionResponse CreateErrorResponse(ErrorCode errorCode, string errorToLog, string errorToSend)
        {
            return new JSON_JavaScriptInjectionResponse()
            {
                ResultCode = errorCode,
                Message = errorToSend
            };
        }

        private void SaveWebviewPushItems()
        {
            var request = new JSON_AppTemplate_PushItemSave();

            // ToList takes a snapshot, so the whole list is serialized and overwrites the previous
            // stored value.
            request.SetList(WebViewPushItemList.ToList());

            Preferences.Set("HybridWebViewSaveWebviewPushItems", request.JSONContent);
        }

        private List<ZalnolixPushItem> LoadWebViewPushItems()
        {
            JSON_AppTemplate_PushItemSave request = new JSON_AppTemplate_PushItemSave();
            string DataString = Preferences.Get("HybridWebViewSaveWebviewPushItems", string.Empty);
            // A missing or empty stored value gives an empty list.
            if (string.IsNullOrEmpty(DataString))
            {
                request = new JSON_AppTemplate_PushItemSave()
                {
                    SaveList = new List<ZalnolixPushItemSave>()
                };
            }
            else
            {
                request = AbstractJSONSerializable<JSON_AppTemplate_PushItemSave>.DeSerializeJson(DataString, out var dbError);

                // A value that fails to deserialize is treated like no value, so loading never
                // throws into the constructor because of stored data.
                if (dbError != null)
                {
                    request = new JSON_AppTemplate_PushItemSave()
                    {
                        SaveList = new List<ZalnolixPushItemSave>()
                    };
                }
            }

            // Converts the stored records into fresh push items for the shared observable list.
            return request.GetZalnolixPushItemList();
        }
    }
}
