/*
 * Gives a Xamarin.Forms app one static entry point that sets up app credentials, settings, pages,
 * push groups and login. Initialize must run first: it replaces Settings, creates CurrentDevice
 * and Cloud and, on a known device only, builds the login and settings pages and the side menu. It
 * then ties the settings switches, the push page and the push item collection to Settings in both
 * directions, registers default push groups, may auto-login and loads or refreshes the app
 * structure. The remaining public methods pass RootPage, Settings and its colors to the ApiApp*
 * helpers, so calling them before Initialize would use the default settings object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Text;
using System.Threading.Tasks;
using caltaVo.API;
using caltaVo.Connection.Cloud;
using caltaVo.DependencyServices;
using caltaVo.Resources;
using caltaVo.Resources.layout.pages;
using caltaVo.utils;
using seldeDor.ErrorManagment;
using seldeDor.Resources.layout.pages;
using seldeDor.utils;
using Plugin.FirebasePushNotification;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using caltaVo.Resources.layout.util;
using seldeDor.FileSystemManagement;
using seldeDor.Resources.layout.util;
using seldeDor.JSON;
using seldeDor.Connection.utils;

namespace caltaVo
{
    /// <summary>
    /// All state is static, so the app holds a single settings object, root page, cloud object and
    /// current user.
    /// </summary>
    public static class CaltaVo
    {
        /// <summary>
        /// Set true at the end of Initialize only when no exception escapes, so an Initialize that
        /// throws can be called again and reruns the whole setup.
        /// </summary>
        public static bool IsInitialized { get; internal set; } = false;

        /// <summary>
        /// AutoLogin, Login and ShowLoginPage pass this field directly, not the property, so they
        /// pass null until something has read RootPage and created the page.
        /// </summary>
        private static RootPage rootPage;
        /// <summary>
        /// Created only on a known device in Initialize; the login menu items point at this one
        /// instance.
        /// </summary>
        private static LoginPage LoginPage;
        /// <summary>
        /// Raised with null sender and args by Login and AutoLogin, and only when they produced a
        /// user.
        /// </summary>
        public static event EventHandler UserLoggedInEvent;

        /// <summary>
        /// Raised after CurrentUser is cleared, from the ApiAppAuth logout handler that Initialize
        /// attaches on known devices only.
        /// </summary>
        public static event EventHandler UserLoggedOutEvent;

        /// <summary>
        /// Initialize replaces this default instance, and every change handler is attached to the
        /// new instance only.
        /// </summary>
        public static CaltaVoSettings Settings { get; private set; } = new CaltaVoSettings();

        /// <summary>
        /// Login and AutoLogin overwrite this with their result, including null; the logout handler
        /// sets it to null.
        /// </summary>
        public static ZalnolixUser CurrentUser { get; internal set; }
        public static ZalnolixDevice CurrentDevice { get; internal set; }

        /// <summary>
        /// Raised by ThrowBackButtonPressedEvent with the page that received the back press as
        /// sender.
        /// </summary>
        internal static event EventHandler BackButtonPressed;
        internal static event EventHandler BackButtonPressedJavaScriptAPI;

        /// <summary>
        /// Created lazily on first read, and only when ApiAppUtil.IsKnownDevice is true; on any
        /// other device it stays null, so the helpers below receive a null root page.
        /// </summary>
        public static RootPage RootPage
        {
            get
            {
                if (rootPage == null && ApiAppUtil.IsKnownDevice())
                {
                    rootPage = new RootPage();
                }
                return rootPage;
            }
            private set => rootPage = value;
        }

        /// <summary>
        /// Null until Initialize runs; it is then passed to the structure loading calls.
        /// </summary>
        public static ZalnolixTemplate_Cloud Cloud { get; private set; }

        /// <summary>
        /// The Colors handler recolors whatever page this property holds at that time, while the
        /// settings rows stay on the page that Initialize created.
        /// </summary>
        public static SettingsPage SettingsPage { get; set; }

        /// <summary>
        /// Set by the SetInfoPage overloads, and the last call wins.
        /// </summary>
        public static InfoPage InfoPage { get; private set; }

        #region intialize

        /// <summary>
        /// authServerBase fills both the user and the device login base, and authServerPath becomes
        /// OAuthLoginServerUserPassword. A non-live app gets an extra visible Test push group and
        /// prints its folders. loginpageText and loginPageImage replace the login page defaults
        /// only when they are non-empty.
        /// </summary>
        public static void Initialize(string appID, string appSecret, bool isLive = true, bool useAuthService = false, bool homeButton = true, bool forceStructLoadingifNotExist = true, string loginpageText = "", string loginPageImage = "", string authServerBase = "", string authServerPath = "")
        {
            // A second call skips all setup and only sets the flag again.
            if (!IsInitialized)
            {
                // Null and empty are rejected alike, before any static state changes.
                if (string.IsNullOrEmpty(appID))
                {
                    throw new ArgumentNullException(nameof(appID), "AppID not set");
                }
                if (string.IsNullOrEmpty(appSecret))
                {
                    throw new ArgumentNullException(nameof(appSecret), "AppSecret not set");
                }

                // Any failure is logged, the log files are sent at once, and the exception is
                // rethrown wrapped with the class name as its message.
                try
                {
                    // Passed by ref to AutoLogin to receive any error it reports.
                    ZalnolixTemplate_Error error = null;
                    Settings = new CaltaVoSettings
                    {
                        AppID = appID,
                        AppSecret = appSecret,
                        IsUsingAuthService = useAuthService,
                        OAuthLoginServerUserBase = authServerBase,
                        OAuthLoginServerDeviceBase = authServerBase,
                        OAuthLoginServerUserPassword = authServerPath,
                        IsLive = isLive
                    };
                    CurrentDevice = new ZalnolixDevice();

                    // The culture is set before any page is built, so titles read from
                    // AppResources, such as the login title, come out in the chosen language.
                    AppResources.Culture = Settings.CultureInfo;

                    if (ApiAppUtil.IsKnownDevice())
                    {
                        DependencyService.Get<ILocalize>().SetLocale(Settings.CultureInfo);
                    }

                    Cloud = new ZalnolixTemplate_Cloud();
                    // On an unknown device everything below is skipped: no pages, push groups,
                    // auto-login, structure loading or log sending.
                    if (ApiAppUtil.IsKnownDevice())
                    {
                        LoginPage = new LoginPage
                        {
                            Title = Resources.AppResources.Login
                        };
                        if (!string.IsNullOrEmpty(loginpageText))
                        {
                            LoginPage.LoginText = loginpageText;
                        }
                        if (!string.IsNullOrEmpty(loginPageImage))
                        {
                            LoginPage.TitleImage = loginPageImage;
                        }
                        SettingsPage = new SettingsPage
                        {
                            Color = Settings.Colors.MainColor
                        };
                        // Two menu groups are built here: the settings group is placed at once,
                        // and the login group is kept for the IsUsingAuthService handler further
                        // down.
                        ZalnolixSideMenuGroup menuItemSettings = ApiAppLayout.CreateSingleHeaderItem(new ZalnolixSideMenuItem("Settings")
                        { Icon = EmbeddedResources.GetEmbeddedImage("tabbar_cog_black.png"), Page = SettingsPage }, Settings.Colors.GetSideMenuColor());
                        ZalnolixSideMenuGroup menuItem_Login = ApiAppLayout.CreateSingleHeaderItem(new ZalnolixSideMenuItem("Login") { Icon = EmbeddedResources.GetEmbeddedImage("menu_usersolid.png"), Page = LoginPage }, Settings.Colors.GetSideMenuColor());

                        if (Settings.IsUsingAuthService)
                        {
                            // Reading RootPage here, or at the next assignment, creates the root
                            // page. This login item is a separate instance from menuItem_Login,
                            // but it opens the same LoginPage.
                            RootPage.SideMenu.LoginItem = ApiAppLayout.CreateSingleHeaderItem(new ZalnolixSideMenuItem("Login") { Icon = EmbeddedResources.GetEmbeddedImage("menu_usersolid.png"), Page = LoginPage }, Settings.Colors.GetSideMenuColor());
                        }
                        RootPage.SideMenu.SettingsItem = menuItemSettings;
                        // Starts null and is passed by ref, so AddRootPageItem can report into it.
                        StringBuilder errors = null;
                        if (homeButton)
                        {
                            AddRootPageItem(new ZalnolixSideMenuItem { Title = "Home", Icon = EmbeddedResources.GetEmbeddedImage("tabbar_home_black.png") }, ref errors);
                        }

                        RootPage.SideMenu.Image_Background = Settings.SideMenuImage_Background;
                        RootPage.SideMenu.Image_Overlay = Settings.SideMenuOverlayImage_Background;

                        RootPage.NavigationPage.BarBackgroundColor = Settings.Colors.MainColor;
                        RootPage.StatusBarColor = Settings.Colors.MainColor;

                        // The same instance as SettingsPage, read back from the menu item that
                        // holds it.
                        SettingsPage settingsPage = (SettingsPage)menuItemSettings.Item.Page;

                        SettingsPushPage settingItem_pushPage = new SettingsPushPage { BaseItemColor = Settings.Colors.MainColor };
                        ZenmeDorSettingsItem_Switch settingItem_errorsending = new ZenmeDorSettingsItem_Switch
                        {
                            Title = AppResources.ErrorReport,
                            Description = AppResources.ErrorReport_Description,
                            IsToggled = Settings.IsErrorSendingON
                        };
                        ZenmeDorSettingsItem_Switch settingItem_clearCache = new ZenmeDorSettingsItem_Switch
                        {
                            Title = AppResources.WebCache,
                            Description = AppResources.WebCache_Description,
                            IsToggled = Settings.ClearCache
                        };
                        ZenmeDorSettingsItem_Page settingItem_notifications = new ZenmeDorSettingsItem_Page
                        {
                            Title = AppResources.Notification,
                            Description = AppResources.Notification_Description,
                            Page = settingItem_pushPage
                        };
                        // Rows appear in the order they are added: notifications, error report,
                        // and then the cache switch on Android only.
                        settingsPage.AddSettingsItem(settingItem_notifications);
                        settingsPage.AddSettingsItem(settingItem_errorsending);
                        if (DeviceInfo.Platform == DevicePlatform.Android)
                        {
                            settingsPage.AddSettingsItem(settingItem_clearCache);
                        }

                        // Set before the push page's PropertyChanged handler below is attached, so
                        // this first value is not written back into Settings.
                        settingItem_pushPage.IsPushOn = Settings.IsPushServiceOn;

                        // UI to Settings: flipping the switch stores the new value. The reverse
                        // direction is not wired for this switch.
                        settingItem_errorsending.PropertyChanged += (sender, args) =>
                        {
                            if (args.PropertyName == "IsToggled")
                            {
                                Settings.IsErrorSendingON = settingItem_errorsending.IsToggled;
                            }
                        };

                        // Same pattern as above, for the web cache switch, which is shown on
                        // Android only.
                        settingItem_clearCache.PropertyChanged += (sender, args) =>
                        {
                            if (args.PropertyName == "IsToggled")
                            {
                                Settings.ClearCache = settingItem_clearCache.IsToggled;
                            }
                        };
                        // The inequality check breaks the echo: the Settings handler sets IsPushOn
                        // on the page, the page raises IsPushOn, and Settings then already holds
                        // the same value, so nothing is written.
                        settingItem_pushPage.PropertyChanged += (sender, args) =>
                        {
                            if (args.PropertyName == "IsPushOn" && Settings.IsPushServiceOn != settingItem_pushPage.IsPushOn)
                            {
                                Settings.IsPushServiceOn = settingItem_pushPage.IsPushOn;
                            }
                        };

                        // Keeps the push page and the push subscriptions in step with the
                        // collection. Added items are subscribed or unsubscribed according to the
                        // global push switch and their own state. Removed items leave the page and
                        // are unsubscribed by their topic name.
                        Settings.PushItems.CollectionChanged += (sender, args) =>
                        {
                            if (args.NewItems != null)
                            {
                                // Items are cast to ZalnolixPushItem, so PushItems must hold only
                                // that type or the cast throws.
                                foreach (ZalnolixPushItem item in args.NewItems)
                                {
                                    settingItem_pushPage.AddPushItem(item);
                                    ApiAppPush.SubscribeUnSubscribePush(Settings.IsPushServiceOn, item);
                                    // A group the structure brings after an admin's login is offered on the sending page too.
                                    if (item.IsVisible)
                                    {
                                        ApiAppAuth.NotificationSendingPage?.AddItem(item);
                                    }
                                }
                            }
                            if (args.OldItems != null)
                            {
                                foreach (ZalnolixPushItem item in args.OldItems)
                                {
                                    settingItem_pushPage.RemovePushItem(item);
                                    ApiAppPush.UnSubscribe(item.PushTopicName);
                                }
                            }
                        };

                        // The sender is the changed item itself. Only a change of Subscribed
                        // re-evaluates that one topic's subscription.
                        Settings.PushItems.ItemPropertyChanged += (object sender, PropertyChangedEventArgs args) =>
                        {
                            ZalnolixPushItem item = (seldeDor.utils.ZalnolixPushItem)sender;
                            if (args.PropertyName == nameof(ZalnolixPushItem.Subscribed))
                            {
                                ApiAppPush.SubscribeUnSubscribePush(Settings.IsPushServiceOn, item);
                            }
                        };

                        // The push service is started before the items that already exist are
                        // subscribed in the loop below.
                        ApiAppPush.Start();

                        // Items already in PushItems raised no CollectionChanged event, so they
                        // are added to the page and subscribed here by hand.
                        foreach (ZalnolixPushItem item in Settings.PushItems)
                        {
                            settingItem_pushPage.AddPushItem(item);
                            ApiAppPush.SubscribeUnSubscribePush(Settings.IsPushServiceOn, item);
                        }

                        // For openFeed, the groups are checked in order, and the first group that
                        // matches any item's topic name decides the item. For example, with Groups
                        // ["Android", "news"], where both match items and only "news" has a Page,
                        // the loop stops at "Android" and nothing opens.
                        ApiAppPush.PushNotificationOpened += (sender, args) =>
                        {
                            ZalnolixTemplate_Logger.Log(LogLevel.ErrorLog, args.ClickAction.ToString());
                            if (args.ClickAction == PushClickAction.openFeed)
                            {
                                ZalnolixPushItem item = null;
                                foreach (string group in args.Groups)
                                {
                                    List<ZalnolixPushItem> possibleItems = Settings.PushItems.Where(x => x.PushTopicName == group).ToList();
                                    if (possibleItems.Count > 0)
                                    {
                                        item = possibleItems[0];
                                        break;
                                    }
                                }
                                if (item != null)
                                {
                                    if (item.Page != null)
                                    {
                                        ZalnolixTemplate_Logger.Log(LogLevel.ErrorLog, "ClickSideMenu");
                                        RootPage.ClickSideMenu(item.Page);
                                    }
                                }
                            }
                        };

                        // The default groups are added after the handlers above are attached, so
                        // any change they make to Settings.PushItems reaches those handlers.
                        StringBuilder sb = null;
                        AddPushGroup(new ZalnolixPushItem("zalnolixApp")
                        {
                            Description = "Standart Gruppe von Allen-Apps aus der Hand von Beispielhaus!",
                            IsVisible = false
                        }, ref sb);
                        // The topic name is the platform's name as DevicePlatform.ToString returns
                        // it, so every device of one OS shares this topic.
                        AddPushGroup(new ZalnolixPushItem(DeviceInfo.Platform.ToString())
                        {
                            Description = "Standart Gruppe des OS aus der Hand von Beispielhaus!",
                            IsVisible = false
                        }, ref sb);
                        // The push page's general row keeps its state under the same topic
                        // name; the hidden group itself is always subscribed.
                        AddPushGroup(new ZalnolixPushItem("alleBenutzer")
                        {
                            Name = "Alle Benutzer",
                            IsVisible = false,
                            Subscribed = true
                        }, ref sb);
                        // Visible on the push page only when the app is not live.
                        if (!Settings.IsLive)
                        {
                            AddPushGroup(new ZalnolixPushItem("Test")
                            {
                                Name = "Test",
                                Description = "Dies ist eine Testgruppe, und darf in einer Release Version nicht zu sehen sein",
                                IsVisible = true
                            }, ref sb);
                        }

                        // Every later change to Settings is applied to the UI through this one
                        // handler. The property names are compared as plain strings, so renaming a
                        // property in CaltaVoSettings silently disconnects it here.
                        Settings.PropertyChanged += (sender, args) =>
                        {
                            // Turning push on restarts the service and subscribes each item again
                            // according to its own Subscribed flag; turning it off drops every
                            // subscription in one call.
                            if (args.PropertyName == "IsPushServiceOn")
                            {
                                settingItem_pushPage.IsPushOn = Settings.IsPushServiceOn;
                                if (Settings.IsPushServiceOn)
                                {
                                    ApiAppPush.Start();
                                    foreach (ZalnolixPushItem item in Settings.PushItems)
                                    {
                                        ApiAppPush.SubscribeUnSubscribePush(Settings.IsPushServiceOn, item);
                                    }
                                }
                                else
                                {
                                    ApiAppPush.UnSubscribeAll();
                                }
                            }
                            else if (args.PropertyName == "IsUsingAuthService")
                            {
                                // Adds or removes the login group that was kept from setup, so the
                                // login entry follows the auth switch at runtime.
                                if (Settings.IsUsingAuthService)
                                {
                                    RootPage.SideMenu.LoginItem = menuItem_Login;
                                }
                                else
                                {
                                    RootPage.SideMenu.LoginItem = null;
                                }
                            }
                            else if (args.PropertyName == "IsSideMenuHeaderImageVisible")
                            {
                                RootPage.SideMenu.IsHeaderBackgroundVisible = Settings.IsSideMenuHeaderImageVisible;
                            }
                            else if (args.PropertyName == "SideMenuImage_Items")
                            {
                                RootPage.SideMenu.Image_ItemsBackground = Settings.SideMenuImage_Items;
                            }
                            else if (args.PropertyName == "SideMenuImage_Background")
                            {
                                RootPage.SideMenu.Image_Background = Settings.SideMenuImage_Background;
                            }
                            else if (args.PropertyName == "SideMenuOverlayImage_Background")
                            {
                                RootPage.SideMenu.Image_Overlay = Settings.SideMenuOverlayImage_Background;
                            }
                            else if (args.PropertyName == "CultureInfo")
                            {
                                // The platform locale is set on iOS and Android only, by
                                // RuntimePlatform, unlike setup, which checks IsKnownDevice.
                                AppResources.Culture = Settings.CultureInfo;

                                if (Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.iOS || Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.Android)
                                {
                                    DependencyService.Get<ILocalize>().SetLocale(Settings.CultureInfo);
                                }

                                // These rows hold plain strings, so after the translator is
                                // invalidated each title and description is read again from
                                // AppResources in the new culture.
                                Translator.Instance.Invalidate();
                                settingItem_notifications.Title = AppResources.Notification;
                                settingItem_errorsending.Title = AppResources.ErrorReport;
                                settingItem_clearCache.Title = Resources.AppResources.WebCache;
                                settingItem_notifications.Description = AppResources.Notification_Description;
                                settingItem_errorsending.Description = AppResources.ErrorReport_Description;
                                settingItem_clearCache.Description = Resources.AppResources.WebCache_Description;
                                RootPage.LanguageFlag = AppResources.Image_Flag;
                            }
                            else if (args.PropertyName == "Colors")
                            {
                                // Pushes the new main color to every place that copied it at
                                // setup, and sets the bar text color from FifthColor.
                                SettingsPage.Color = Settings.Colors.MainColor;
                                settingItem_pushPage.BaseItemColor = Settings.Colors.MainColor;
                                RootPage.NavigationPage.BarBackgroundColor = Settings.Colors.MainColor;
                                RootPage.NavigationPage.BarTextColor = Settings.Colors.FifthColor;

                                if (ApiAppAuth.NotificationSendingPage != null)
                                {
                                    ApiAppAuth.NotificationSendingPage.MainColor = Settings.Colors.MainColor;
                                }
                                // ToList loops over a copy, so a change to MenuItems while colors
                                // are set cannot break the enumeration.
                                foreach (ZalnolixSideMenuGroup sideMenuItem in RootPage.SideMenu.MenuItems.ToList())
                                {
                                    try
                                    {
                                        sideMenuItem.Color = Settings.Colors.GetSideMenuColor();
                                    }
                                    catch (Exception e)
                                    {
                                        // The error is rethrown wrapped with an empty message, so
                                        // it leaves this handler rather than being swallowed.
                                        throw new Exception(string.Empty, e);
                                    }
                                }
                            }
                            else if (args.PropertyName == "IsNotification_PushTerminationAllowed")
                            {
                                // The sending page exists only in some states, so it is updated
                                // only when present.
                                if (ApiAppAuth.NotificationSendingPage != null)
                                {
                                    ApiAppAuth.NotificationSendingPage.IsPushTerminationAllowed = Settings.IsNotification_PushTerminationAllowed;
                                }
                            }
                        };

                        // The user is cleared before listeners hear of the logout, so handlers of
                        // UserLoggedOutEvent already see CurrentUser as null.
                        ApiAppAuth.UserLoggedOutEvent += (sender, args) =>
                        {
                            CurrentUser = null;
                            UserLoggedOutEvent?.Invoke(null, null);
                        };



                        // Uses the useAuthService argument, which equals
                        // Settings.IsUsingAuthService at this point, and auto-logs in only when
                        // RememberMe is saved.
                        if (useAuthService)
                        {
                            if (Settings.RememberMe)
                            {
                                AutoLogin(ref error);
                            }
                        }

                        // Three cases. No saved structure and forcing on: reload, then apply the
                        // base config. A saved structure: apply it first, then refresh through the
                        // Task variant. No saved structure and forcing off: nothing is loaded.
                        if (ApiAppManagementWeb.SavedStruct == null && forceStructLoadingifNotExist != false)
                        {
                            ApiAppManagementWeb.RealoadAppConfig(Cloud, CurrentDevice);
                            ApiAppManagementWeb.SetAppBaseConfig();
                        }
                        else if(ApiAppManagementWeb.SavedStruct != null)
                        {
                            ApiAppManagementWeb.SetAppBaseConfig();
                            ApiAppManagementWeb.RealoadAppConfigTask(Cloud, CurrentDevice);
                        }

                        // Prints the app's folders in non-live builds only.
                        if (!Settings.IsLive)
                        {
                            ZalnolixTemplate_FileSystemPrinter.PrintFolders();
                        }

                        //send log in background, so that not from crash source it will be send.
                        Task.Run(() =>
                        {
                            ZalnolixTemplate_Logger.SendAllLogFiles();
                        });
                    }
                }
                catch (Exception e)
                {
                    // Logs are sent synchronously here with the true argument, unlike the
                    // background send in the normal path.
                    ZalnolixTemplate_Logger.Log(LogLevel.ErrorLog, e);
                    ZalnolixTemplate_Logger.SendAllLogFiles(true);

                    throw new Exception(nameof(CaltaVo), e);
                }
            }
            // Reached both on a first successful setup and on a repeated call that skipped it.
            IsInitialized = true;
        }

        #endregion intialize

        /// <summary>
        /// The current user is passed in and replaced by the result, so an auto-login that returns
        /// null also clears a user who was logged in.
        /// </summary>
        public static void AutoLogin(ref ZalnolixTemplate_Error error)
        {
            CurrentUser = ApiAppAuth.AutoLogin(CurrentUser, rootPage, Settings, SettingsPage, ref error);
            if (CurrentUser != null)
            {
                UserLoggedInEvent?.Invoke(null, null);
            }
        }

        /// <summary>
        /// UserLoggedInEvent is raised only when ApiAppAuth.Login returned a user.
        /// </summary>
        public static void Login(string username, string password, ref ZalnolixTemplate_Error error)
        {
            // Same pattern as AutoLogin: CurrentUser takes the returned value, including null.
            CurrentUser = ApiAppAuth.Login(username, password, rootPage, Settings, SettingsPage, ref error);
            if (CurrentUser != null)
            {
                UserLoggedInEvent?.Invoke(null, null);
            }
        }

        /// <summary>
        /// Only returns the token response: it neither sets CurrentUser nor raises
        /// UserLoggedInEvent. The ref error is filled through an out argument, so any earlier value
        /// is replaced.
        /// </summary>
        public static JSON_ResponseOAuth2Token LoginChangePassword(string username, string password, string newPassword, ref ZalnolixTemplate_Error error)
        {
            return Connection.Cloud.ZalnolixTemplate_Cloud.PasswordChangeRequired(username, password, newPassword, out error);
        }

        /// <summary>
        /// Reading RootPage may create it here, so it is null on unknown devices.
        /// </summary>
        public static void ActivateMainPage(Page welcomePage)
        {
            ApiAppLayout.ActivateMainPage(RootPage, welcomePage);
        }

        /// <summary>
        /// Adds a language choice to the root page through the layout helper.
        /// </summary>
        public static void AddLanguage(utils.ZalnolixLanguage language)
        {
            ApiAppLayout.AddLanguage(RootPage, language);
        }

        /// <summary>
        /// Items get the side menu color that applies when they are added; later color changes
        /// reach them only through the Colors handler. Problems are reported into the error
        /// builder.
        /// </summary>
        public static void AddRootPageItem(ZalnolixSideMenuItem item, ref StringBuilder error)
        {
            ApiAppLayout.AddRootPageItem(RootPage, item, Settings.Colors.GetSideMenuColor(), ref error);
        }

        /// <summary>
        /// Page overload: the caller supplies the privacy, imprint and optional contact pages
        /// directly.
        /// </summary>
        public static void SetInfoPage(Page privacyPage, Page impressumPage, string image, Page kontaktPage = null)
        {
            InfoPage = ApiAppLayout.SetInfoPage(RootPage, privacyPage, impressumPage, image, kontaktPage, Settings.Colors.MainColor, Settings.Colors.GetSideMenuColor());
        }

        /// <summary>
        /// URI overload: an empty contact URI is the default; the helper builds the pages from the
        /// links.
        /// </summary>
        public static void SetInfoPage(string uri_privacy, string uri_impressum, string image, string uri_kontakt = "")
        {
            InfoPage = ApiAppLayout.SetInfoPage(RootPage, uri_privacy, uri_impressum, image, uri_kontakt, Settings.Colors.MainColor, Settings.Colors.GetSideMenuColor());
        }

        /// <summary>
        /// Builds the web page from the structure that ApiAppManagementWeb holds, using the current
        /// side menu color.
        /// </summary>
        public static Page GetAppWebPage()
        {
            return ApiAppManagementWeb.GetAppWebPage(RootPage, Settings.Colors.GetSideMenuColor());
        }

        #region Push

        /// <summary>
        /// Passes Settings along so the helper can record the group; problems are reported into the
        /// error builder.
        /// </summary>
        public static void AddPushGroup(ZalnolixPushItem item, ref StringBuilder error)
        {
            ApiAppPush.AddPushGroup(item, Settings, ref error);
        }

        /// <summary>
        /// Private, so groups can be removed only from inside this class.
        /// </summary>
        static void RemovePushGroup(ZalnolixPushItem item)
        {
            ApiAppPush.RemovePushGroup(item, Settings);
        }

        #endregion Push

        /// <summary>
        /// Passes the field, so it passes null if RootPage has not yet been read.
        /// </summary>
        public static void ShowLoginPage()
        {
            ApiAppUtil.ShowLoginPage(rootPage);
        }

        /// <summary>
        /// Returns a new transparent loading page on each call; nothing is cached.
        /// </summary>
        public static Page GetAppLoadingPage()
        {
            return new LoadingPage
            {
                BackgroundColor = Xamarin.Forms.Color.Transparent
            };
        }

        /// <summary>
        /// Internal, so only code in this assembly can report a back press; subscribers get the
        /// page as sender and null args.
        /// </summary>
        internal static void ThrowBackButtonPressedEvent(Page sender)
        {
            BackButtonPressed?.Invoke(sender, null);
        }

        /// <summary>
        /// Same as above for the JavaScript API event, with null sender and args.
        /// </summary>
        internal static void ThrowBackButtonPressedEventJavaScriptApi()
        {
            BackButtonPressedJavaScriptAPI?.Invoke(null, null);
        }
    }
}
