/*
 * Signs a user in with a username and password, or restores a stored user, and then builds the
 * side menu for that user: push groups, an admin notification page, the super-admin live switch
 * and a logout entry. Both public entry points pass into the private Login, which stores its event
 * handlers in static fields. The private Logout resets the login item, removes the switch and the
 * management entry, and detaches the logout and token handlers stored by the most recent Login.
 * UserLoggedOutEvent is raised after Logout, whether the logout menu item was clicked or
 * ZalnolixUser raised LogOutRequired.
 */
using caltaVo.Connection.Cloud;
using caltaVo.Resources;
using caltaVo.Resources.layout.pages;
using caltaVo.Resources.layout.util;
using caltaVo.utils;
using seldeDor;
using seldeDor.ErrorManagment;
using seldeDor.JSON;
using seldeDor.Resources.layout.pages;
using seldeDor.Resources.layout.util;
using seldeDor.utils;
using System;
using System.Text;
using Xamarin.Forms;

namespace caltaVo.API
{
    /// <summary>
    /// Hierauf kann auch von AppBase Projekten aus zugegriffen werde.
    /// </summary>
    static class ApiAppAuth
    {
        /// <summary>
        /// Name des ZalnolixUser Objektes für die Unterscheidung der Datenerfassung auf dem Device, auch für die Zuordnung der EigabeMaske Username/Passwort für die RootPage
        /// </summary>
        private const string SAVENAME = "ApiAppAuthZalnolixUser";

        /// <summary>
        /// Hält die NotificationSendeSeite bereit
        /// </summary>
        internal static NotificationSendingPage NotificationSendingPage { get; set; }

        /// <summary>
        /// Raised with a null sender and null args after each Logout.
        /// </summary>
        public static event EventHandler UserLoggedOutEvent;

        /// <summary>
        /// The handlers of the last login. Logout removes the logout and token handlers; the next
        /// super-admin login replaces the IsLive switch handler.
        /// </summary>
        static EventHandler<ZalnolixSideMenuItem> logoutClicked;
        /// <summary>
        /// Kept so Logout can detach it from the static ZalnolixUser.LogOutRequired event.
        /// </summary>
        static EventHandler logOutRequired;
        /// <summary>
        /// Kept so that the next super-admin login can detach the previous switch handler before it
        /// adds its own. Logout does not detach this one.
        /// </summary>
        static System.ComponentModel.PropertyChangedEventHandler isLiveToggled;

        /// <summary>
        /// Login to ZalnolixUser Object
        /// </summary>
        public static ZalnolixUser Login(string username, string password, RootPage rootPage, CaltaVoSettings settings, SettingsPage settingsPage, ref ZalnolixTemplate_Error error)
        {
            ZalnolixUser retUser = null;
            // Reset so that only the password grant below can set it.
            error = null;
            JSON_ResponseOAuth2Token token = ZalnolixTemplate_Cloud.Login_GrantTypePassword(username, password, ref error);
            // When the password grant reports an error, no user is created and null is returned.
            if (error == null)
            {
                retUser = new ZalnolixUser(username)
                {
                    SaveName = SAVENAME
                };

                // SaveName is assigned in the initializer before SetToken, so the save triggered
                // by the token setter uses the SAVENAME keys.
                retUser.SetToken(token);
                retUser.SaveUser();
                Login(rootPage, retUser, settings, settingsPage);
            }

            return retUser;
        }

        /// <summary>
        /// Wird mit dem login aufgerufen, sowie mit dem autologin
        /// </summary>
        private static void Login(RootPage rootPage, ZalnolixUser user, CaltaVoSettings settings, SettingsPage settingsPage)
        {
            // Only for this AppID are login calls written to the error log.
            if (CaltaVo.Settings.AppID == "SYVELIN-Service")
            {
                ZalnolixTemplate_Logger.errorLogger.Log(LogLevel.ErrorLog, "Login Called");
            }

            //If not Root/SideMenu  not defined false
            if (rootPage != null && rootPage.SideMenu.LoginItem != null)
            {
                // The login entry shows the user name in place of the login label, which Logout
                // restores.
                rootPage.SideMenu.LoginItem.Item.Title = user.UserName;

                //Fügt Gruppen hinzu. 
                if (user.PushGroups != null)
                {
                    foreach (ZalnolixPushItem item in user.PushGroups)
                    {
                        StringBuilder sb = null;
                        // AddPushGroup may fill sb with a message. A builder that is non-null
                        // afterwards is logged at error level.
                        CaltaVo.AddPushGroup(item, ref sb);
                        if (sb != null)
                        {
                            ZalnolixTemplate_Logger.Log(LogLevel.ErrorLog, sb.ToString(), null);
                        }
                    }
                }

                //Add Send Message Page
                if (user.IsAdmin)
                {
                        // Each admin login creates a new page and replaces the one held in the
                        // static property.
                        NotificationSendingPage = new NotificationSendingPage
                        {
                            IsPushTerminationAllowed = settings.IsNotification_PushTerminationAllowed,
                            MainColor = settings.Colors.MainColor
                        };

                    // Visible push items are offered, together with the hidden "alleBenutzer"
                    // item. Other hidden items are left out.
                    foreach (ZalnolixPushItem item in settings.PushItems)
                    {
                        if (item.IsVisible)
                        {
                            NotificationSendingPage.AddItem(item);
                        }
                        else if (item.PushTopicName == "alleBenutzer")
                        {
                            NotificationSendingPage.AddItem(item);
                        }
                    }

                    ZalnolixSideMenuItem managmentItem = new ZalnolixSideMenuItem(nameof(AppResources.Managment))
                    {
                        Icon = EmbeddedResources.GetEmbeddedImage("tabbar_usercog_black.png"),
                        Page = NotificationSendingPage
                    };

                    // Logout clears the login item's children and also removes a side menu item by
                    // the Managment text.
                    rootPage.SideMenu.LoginItem.Add(managmentItem);
                }

                //Only the SuperAdmin has the right to change server attributes
                if (user.IsSuperAdmin)
                {
                    if (settingsPage != null)
                    {
                        ZenmeDorSettingsItem_Switch button = CaltaVoSettings.IsLiveButton;
                        // The switch is removed and then added, so each super-admin login shows it
                        // once.
                        settingsPage.RemoveSettingsItem(button);
                        settingsPage.AddSettingsItem(button);
                        // The previous login's handler is detached first, so the shared static
                        // button keeps a single handler. Removing a null delegate does nothing.
                        button.PropertyChanged -= isLiveToggled;
                        isLiveToggled = (sender, args) =>
                        {
                            // Only IsToggled changes are copied into settings.IsLive. Other
                            // property notifications from the switch are ignored.
                            if (args.PropertyName == nameof(ZenmeDorSettingsItem_Switch.IsToggled))
                            {
                                //Das Event wird von der vorhergehenden Eigenschaft aufgerufen, es muss kein zweites Event erfasst werden
                                settings.IsLive = button.IsToggled;
                            }
                        };
                        button.PropertyChanged += isLiveToggled;
                    }
                }

                // A new logout item is created for each login. The click handler compares by
                // reference, so only this instance triggers Logout.
                ZalnolixSideMenuItem logoutItem = new ZalnolixSideMenuItem(nameof(AppResources.Login_Logout)) { Icon = EmbeddedResources.GetEmbeddedImage("sign-out-alt_100x100.png") };
                rootPage.SideMenu.LoginItem.Icon = EmbeddedResources.GetEmbeddedImage("tabbar_chevron_right_black.png");
                rootPage.SideMenu.LoginItem.Add(logoutItem);
                // The handler is stored in the static field, so Logout can detach exactly this
                // one.
                logoutClicked = (sender, args) =>
                {
                    if (args == logoutItem)
                    {
                        Logout(rootPage, user, settings, settingsPage);
                        UserLoggedOutEvent?.Invoke(null, null);
                    }
                };
                rootPage.Clicked_SideMenuItem += logoutClicked;

                // Runs when ZalnolixUser.GetAuthToken finds the token invalid and raises
                // LogOutRequired. It performs the same logout as the menu item.
                logOutRequired = (sender, args) =>
                {
                    Logout(rootPage, user, settings, settingsPage);
                    UserLoggedOutEvent?.Invoke(null, null);
                };
                ZalnolixUser.LogOutRequired += logOutRequired;
            }
        }

        /// <summary>
        /// Hier wird die Login logik angesprochen und der User kann von sich aus den Login forcieren
        /// </summary>
        public static ZalnolixUser AutoLogin(ZalnolixUser user, RootPage rootPage, CaltaVoSettings settings, SettingsPage settingsPage, ref ZalnolixTemplate_Error error)
        {
            error = null;
            // A non-null user passed in is returned unchanged, with no token check or menu work.
            if (user == null)
            {
                // Returns null when no user name is stored under SAVENAME.
                user = ZalnolixUser.LoadUser(SAVENAME);

                if (user != null)
                {
                    try
                    {
                        // Refreshes an expired token when it can. If error is non-null afterwards,
                        // the loaded user is still returned, but no menu is built.
                        user.GetAuthToken(ref error);
                        if (error == null)
                        {
                            Login(rootPage, user, settings, settingsPage);
                        }
                    }
                    catch (ErrorManagement.Exceptions.NetworkAccessException)
                    {
                        // Network doesnt work, next try
                        Login(rootPage, user, settings, settingsPage);
                    }
                }
                else
                {
                    user = null;
                }
            }

            return user;
        }

        /// <summary>
        /// Der Logout der auch bei Serververindung ausgelöst wird
        /// </summary>
        private static void Logout(RootPage rootPage, ZalnolixUser user, CaltaVoSettings settings, SettingsPage settingsPage)
        {
            if (CaltaVo.Settings.AppID == "SYVELIN-Service")
            {
                ZalnolixTemplate_Logger.errorLogger.Log(LogLevel.ErrorLog, "Logout Called");
            }

            //Entfernt Gruppen von Device. 
            if (user.PushGroups != null)
            {
                // Each of the user's push groups is removed from settings.PushItems.
                foreach (ZalnolixPushItem item in user.PushGroups)
                {
                    settings.PushItems.Remove(item);
                }
            }

            // Clears the stored user name and token, so the next AutoLogin loads no user.
            user.DelteUser();
            if (rootPage.SideMenu.LoginItem != null)
            {
                rootPage.SideMenu.LoginItem.Item.Title = AppResources.Login;
                rootPage.SideMenu.LoginItem.Icon = EmbeddedResources.GetEmbeddedImage("menu_usersolid.png");
                rootPage.SideMenu.LoginItem.Expanded = false;
                // Removes the children added at login, including the logout and management
                // entries.
                rootPage.SideMenu.LoginItem.Clear();
            }

            // The switch is removed for every user, not only for super admins.
            settingsPage.RemoveSettingsItem(CaltaVoSettings.IsLiveButton);
            rootPage.SideMenu.RemoveItem(AppResources.Managment);
            // Only the handlers stored by the most recent Login are detached here.
            rootPage.Clicked_SideMenuItem -= logoutClicked;
            ZalnolixUser.LogOutRequired -= logOutRequired;
        }
    }
}
