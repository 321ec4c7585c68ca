/*
 * Holds the app's settings and raises change notifications so that bound views can update. Most
 * values persist through Xamarin.Essentials Preferences, keyed by the property name and falling
 * back to a default when nothing is stored. The live flag chooses between two server roots. The
 * OAuth, REST, error-upload and notification URLs are rebuilt from that root and fixed path
 * suffixes on every read, and the user and device bases can each be overridden. Setting the live
 * flag also reconfigures the logger, and Colors reports any change inside its current template as
 * a Colors change.
 */
using System;
using System.Globalization;
using seldeDor.ErrorManagment;
using seldeDor.Resources.layout.util;
using seldeDor.utils;
using Xamarin.Essentials;

namespace caltaVo
{
    public class CaltaVoSettings : NotifyPropertyChanged
    {
        #region IsLive

        /// <summary>
        /// When the device is not known, the getter returns true whatever is stored and the setter
        /// writes nothing, so such devices always run live. A known device with no stored value
        /// also reads true.
        /// </summary>
        public static bool IsLiveStatic
        {
            get { return !API.ApiAppUtil.IsKnownDevice() || Preferences.Get(nameof(IsLive), true); }
            set
            {
                if (API.ApiAppUtil.IsKnownDevice())
                    Preferences.Set(nameof(IsLive), value);
            }
        }
        public bool IsLive
        {
            get { return IsLiveStatic; }
            // Persists before notifying, so handlers read the new value. Because the getter reads
            // IsLiveStatic, an unknown device still reports true after false is assigned. Live
            // mode turns action logging off, test mode turns it on, and error logging is on in
            // both.
            internal set
            {
                IsLiveStatic = value;

                OnPropertyChanged(nameof(IsLive));

                if (value)
                {
                    ZalnolixTemplate_Logger.SetLoggingAction(false);
                    ZalnolixTemplate_Logger.SetLoggingError(true);
                }
                else
                {
                    ZalnolixTemplate_Logger.SetLoggingAction(true);
                    ZalnolixTemplate_Logger.SetLoggingError(true);
                }
            }
        }
        /// <summary>
        /// A static initializer runs once, when the type initializes, so IsToggled captures
        /// IsLiveStatic at that moment and does not follow later assignments.
        /// </summary>
        internal static ZenmeDorSettingsItem_Switch IsLiveButton = new ZenmeDorSettingsItem_Switch()
        {
            Description = "Achtung! Diese Einstellung sollte nur genutzt werden wenn ihre auswirkungen bekannt sind. Erfordert einen Neustart",
            Title = nameof(IsLive),
            IsToggled = IsLiveStatic
        };
        #endregion

        #region IsListeningToBackButton

        internal bool IsListeningToBackButton
        {
            get { return Preferences.Get(nameof(IsListeningToBackButton), true); }
            set { Preferences.Set(nameof(IsListeningToBackButton), value); }
        }

        #endregion

        #region IsUsingAuthService


        /// <summary>
        /// Kept only in memory, so every new instance starts at false regardless of earlier runs.
        /// </summary>
        internal bool IsUsingAuthService
        {
            get; set;
        } = false;

        #endregion

        #region IsPushEnabled, IsPushServiceOn

        internal bool IsPushServiceOn
        {
            get { return Preferences.Get(nameof(IsPushServiceOn), true); }
            set
            {
                // Compares with the stored value, so assigning the current value neither writes
                // nor notifies. IsErrorSendingON, by contrast, writes and notifies on every
                // assignment.
                if (IsPushServiceOn != value)
                {
                    Preferences.Set(nameof(IsPushServiceOn), value);
                    OnPropertyChanged(nameof(IsPushServiceOn));
                }
            }
        }
        #endregion

        #region ClearCache

        public bool ClearCache
        {
            // Defaults to false when never stored; only code in this assembly can change it.
            get { return Preferences.Get(nameof(ClearCache), false); }
            internal set { Preferences.Set(nameof(ClearCache), value); }
        }
        #endregion

        #region IsErrorSendingON
        internal bool IsErrorSendingON
        {
            get { return Preferences.Get(nameof(IsErrorSendingON), true); }
            set
            {
                Preferences.Set(nameof(IsErrorSendingON), value);
                OnPropertyChanged(nameof(IsErrorSendingON));
            }
        }
        #endregion

        #region RememberMe
        internal bool RememberMe
        {
            get { return Preferences.Get(nameof(RememberMe), true); }
            set { Preferences.Set(nameof(RememberMe), value); }
        }
        #endregion

        #region CultureInfo
        /// <summary>
        /// Caches the culture, so the preference is read once per instance and later reads reuse
        /// this object until the setter replaces it.
        /// </summary>
        private CultureInfo cultureInfo;
        public CultureInfo CultureInfo
        {
            get
            {
                if (cultureInfo == null)
                {
                    // Unknown devices always get this default; known devices get the stored name
                    // or this default. An unrecognized stored name makes the CultureInfo
                    // constructor throw a CultureNotFoundException.
                    string culture = "de-DE";
                    if (API.ApiAppUtil.IsKnownDevice())
                        culture = Preferences.Get(nameof(CultureInfo), culture);
                    cultureInfo = new CultureInfo(culture);
                }

                return cultureInfo;
            }
            internal set
            {
                // Stores only the culture name, which the getter turns back into a CultureInfo on
                // a later instance. A null value throws here before anything is stored.
                Preferences.Set(nameof(CultureInfo), value.Name);
                cultureInfo = value;
                OnPropertyChanged(nameof(CultureInfo));
            }
        }
        #endregion

        #region Push

        /// <summary>
        /// Created once per instance, and the private setter keeps the same collection object, so
        /// callers change its contents rather than replacing it.
        /// </summary>
        internal ObservableCollectionEx<ZalnolixPushItem> PushItems
        {
            get;
            private set;
        } = new ObservableCollectionEx<ZalnolixPushItem>();

        #endregion

        #region AppSecret

        /// <summary>
        /// Kept only in memory and null until assigned.
        /// </summary>
        internal string AppSecret { get; set; }

        #endregion

        #region AppID

        internal string AppID { get; set; }

        #endregion

        #region PicturesDirectory

        internal string PicturesDirectory { get { return Preferences.Get(nameof(PicturesDirectory), "pictures"); } set { Preferences.Set(nameof(PicturesDirectory), value); } }

        #endregion

        #region NetworkTimeout
        internal TimeSpan NetworkTimeout
        {
            get
            {
                // Preferences can store a DateTime but not a TimeSpan, so the timeout is saved as
                // an offset from this fixed date. For example, the 20 second default is stored as
                // the base date plus 20 s and read back as stored minus base, giving 00:00:20.
                var baseDate = new DateTime(2000, 1, 1);
                return (Preferences.Get(nameof(NetworkTimeout), baseDate + TimeSpan.FromSeconds(20)) - baseDate);
            }
            set
            {
                // The sum must stay inside the DateTime range; a large enough negative or positive
                // span makes this addition throw.
                var storedDate = new DateTime(2000, 1, 1) + value;
                Preferences.Set(nameof(NetworkTimeout), storedDate);
            }
        }

        #endregion

        #region Notification_PushTerminationAllowed

        internal bool IsNotification_PushTerminationAllowed
        {
            get
            {
                // Unlike the other keys, this one is prefixed with the class name, so the value is
                // stored under CaltaVoSettingsIsNotification_PushTerminationAllowed.
                return Preferences.Get(nameof(CaltaVoSettings) + nameof(IsNotification_PushTerminationAllowed), false);
            }
            set
            {
                Preferences.Set(nameof(CaltaVoSettings) + nameof(IsNotification_PushTerminationAllowed), value);
                OnPropertyChanged(nameof(IsNotification_PushTerminationAllowed));
            }
        }
        #endregion

        #region OAuth

        /// <summary>
        /// An explicit base, when set, takes precedence; otherwise it is the live or test server
        /// plus the base folder, e.g. tapServer + "/zalnolixAppUser" gives ".../" followed by
        /// "/zalnolixAppUser", with a doubled slash.
        /// </summary>
        internal string OAuthLoginServerUserBase
        {
            get
            {
                string returnValue = string.Empty;
                if (!string.IsNullOrEmpty(oAuthLoginServerUserBase))
                    returnValue += oAuthLoginServerUserBase;
                else if (IsLive)
                    returnValue = returnValue + tapServer + oAuthLoginServerBaseFolder;
                else
                    returnValue = returnValue + tapServerDemo + oAuthLoginServerBaseFolder;
                return returnValue;
            }
            // Compares with the override field, not with the computed URL. Assigning an empty
            // string clears the override, and the live or test default then applies again.
            set
            {
                if (oAuthLoginServerUserBase != value)
                {
                    oAuthLoginServerUserBase = value;
                    OnPropertyChanged(nameof(OAuthLoginServerUserBase));
                }
            }
        }

        /// <summary>
        /// Uses the same default rule as the user base but has its own override field, so device
        /// requests can point at a different host while the user side keeps the default.
        /// </summary>
        internal string OAuthLoginServerDeviceBase
        {
            get
            {
                string returnValue = string.Empty;
                if (!string.IsNullOrEmpty(oAuthLoginServerDeviceBase))
                    returnValue += oAuthLoginServerDeviceBase;
                else if (IsLive)
                    returnValue = returnValue + tapServer + oAuthLoginServerBaseFolder;
                else
                    returnValue = returnValue + tapServerDemo + oAuthLoginServerBaseFolder;
                return returnValue;
            }
            set
            {
                if (oAuthLoginServerDeviceBase != value)
                {
                    oAuthLoginServerDeviceBase = value;
                    OnPropertyChanged(nameof(OAuthLoginServerDeviceBase));
                }
            }
        }

        internal string OAuthLoginServerUserPassword
        {
            get
            {
                string returnValue = string.Empty;
                // The override is a path appended to the user base, not a full URL. Without it,
                // the standard token path is appended, giving a base B plus
                // "/public/password.php/access_token".
                if (!string.IsNullOrEmpty(oAuthLoginServerUserPassword))
                    returnValue = returnValue + OAuthLoginServerUserBase + oAuthLoginServerUserPassword;
                else
                    returnValue = OAuthLoginServerUserBase + oAuthLoginServerStandardPassword;
                return returnValue;
            }
            set
            {
                if (oAuthLoginServerUserPassword != value)
                {
                    oAuthLoginServerUserPassword = value;
                    OnPropertyChanged(nameof(OAuthLoginServerUserPassword));
                }
            }
        }

        internal string OAuthLoginServerDevicePassword
        {
            get
            {
                string returnValue = string.Empty;
                // Follows the same rule on the device base and uses the same standard token path
                // as the user side.
                if (!string.IsNullOrEmpty(oAuthLoginServerDevicePassword))
                    returnValue = returnValue + OAuthLoginServerDeviceBase + oAuthLoginServerDevicePassword;
                else
                    returnValue = OAuthLoginServerDeviceBase + oAuthLoginServerStandardPassword;
                return returnValue;
            }
            set
            {
                if (oAuthLoginServerDevicePassword != value)
                {
                    oAuthLoginServerDevicePassword = value;
                    OnPropertyChanged(nameof(OAuthLoginServerDevicePassword));
                }
            }
        }

        internal string OAuthPasswordChangeLogin
        {
            // Built on every read, so it follows IsLive and the user override. Setting the base
            // notifies only for the base itself, not for derived URLs like this one.
            get { return OAuthLoginServerUserBase + "/public/passwordChange.php/changePassword"; }
        }


        internal string OAuthServerResourcesUser
        {
            get { return OAuthLoginServerUserBase + "/REST/"; }
        }

        /// <summary>
        /// Device REST root; NotificationMessagesTap appends its page name to it.
        /// </summary>
        internal string OAuthServerResourcesDevice
        {
            get { return OAuthLoginServerDeviceBase + "/REST/"; }
        }

        private string tapServer = "https://content.tapserver.example/";
        private string tapServerDemo = "https://tapserver.example:8086/"; //dürfte eig nie genutzt werden
        private string oAuthLoginServerUserBase = string.Empty;
        private string oAuthLoginServerDeviceBase = string.Empty;
        private string oAuthLoginServerBaseFolder = "/zalnolixAppUser";
        private string oAuthLoginServerStandardPassword = "/public/password.php/access_token";
        private string oAuthLoginServerUserPassword = string.Empty;
        private string oAuthLoginServerDevicePassword = string.Empty;
        #endregion

        #region ERROR_SERVER
        internal string ErrorServer
        {
            get
            {
                // Chooses only by IsLive and ignores both OAuth overrides. The suffix has no
                // leading slash because both server roots already end with one.
                var erroServer = string.Empty;
                if (IsLive)
                    erroServer += tapServer;
                else
                    erroServer += tapServerDemo; //dürfte eig nie genutzt werden

                return erroServer + "zalnolixAppUser/REST/UploadErrorFile";
            }
        }
        #endregion

        #region RSSFEED

        /// <summary>
        /// These static URLs read tapServer directly from the shared Settings instance, so they use
        /// the live root whatever IsLive is set to.
        /// </summary>
        internal static string RSSFeedTap_Base { get => CaltaVo.Settings.tapServer + "RSSFeed2_0_NC/Default.aspx?"; }
        internal static string PartnerTap_Base { get => CaltaVo.Settings.tapServer + "partnerNC/Default.aspx?"; }
        internal static string Kontakt_Base { get => CaltaVo.Settings.tapServer + "KontaktformularZalnolixApp/Default.aspx?"; }
        /// <summary>
        /// Built from the device REST root, so it follows IsLive and the device override.
        /// </summary>
        internal string NotificationMessagesTap { get => OAuthServerResourcesDevice + "NotificationMessages.aspx"; }


        #endregion

        #region UI

        #region Header&Overlay

        private bool isSideMenuHeaderImageVisible = true;
        /// <summary>
        /// Kept only in memory; it notifies on every assignment, including one that leaves the
        /// value unchanged.
        /// </summary>
        public bool IsSideMenuHeaderImageVisible
        {
            get
            {
                return isSideMenuHeaderImageVisible;
            }
            set
            {
                isSideMenuHeaderImageVisible = value;
                OnPropertyChanged(nameof(IsSideMenuHeaderImageVisible));
            }
        }

        #endregion

        #region SideMenu

        /// <summary>
        /// Starts as an empty string until a view or caller assigns an image, and it is not
        /// persisted.
        /// </summary>
        private string sideMenuImage_Background = "";
        public string SideMenuImage_Background
        {
            get
            {
                return sideMenuImage_Background;
            }
            set
            {
                sideMenuImage_Background = value;
                OnPropertyChanged(nameof(SideMenuImage_Background));
            }
        }

        private string sideMenuOverlayImage_Background = "";
        public string SideMenuOverlayImage_Background
        {
            get
            {
                return sideMenuOverlayImage_Background;
            }
            set
            {
                sideMenuOverlayImage_Background = value;
                OnPropertyChanged(nameof(SideMenuOverlayImage_Background));
            }
        }

        private string sideMenuImage_Items = "";
        public string SideMenuImage_Items
        {
            get
            {
                return sideMenuImage_Items;
            }
            set
            {
                sideMenuImage_Items = value;
                OnPropertyChanged(nameof(SideMenuImage_Items));
            }
        }
        #endregion

        #endregion

        #region Colors

        private ColorTemplate colors;
        public ColorTemplate Colors
        {
            get { return colors; }
            // Each assignment moves the handler from the old template to the new one, so only the
            // current template raises Colors changes.
            set
            {
                if (colors != null)
                    colors.PropertyChanged -= Colors_PropertyChanged;
                colors = value;
                if (colors != null)
                    colors.PropertyChanged += Colors_PropertyChanged;
                OnPropertyChanged(nameof(Colors));
            }
        }

        /// <summary>
        /// Ignores which template property changed and raises one Colors notification, so anything
        /// bound to Colors re-evaluates after any change inside the template.
        /// </summary>
        private void Colors_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args) { OnPropertyChanged(nameof(Colors)); }

        #endregion
        /// <summary>
        /// Field initializers such as PushItems and the UI defaults run before this body. Assigning
        /// through the Colors property rather than the field attaches the change handler to the
        /// first template.
        /// </summary>
        internal CaltaVoSettings()
        {
            Colors = new ColorTemplate();
        }
    }
}
