using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Claims;
using caltaVo.Connection.Cloud;
using caltaVo.ErrorManagement.Exceptions;
using caltaVo.API;
using seldeDor;
using seldeDor.ErrorManagment;
using seldeDor.JSON;
using seldeDor.utils;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace caltaVo.utils
{
    public class ZalnolixUser : NotifyPropertyChanged
    {
        /*
        Role System
        Nr	Name	Beschreibung
        1	SuperAdmin	Gerätverwaltung, SoftwareEntwicklung
        2	Admin	Master, Administrator der Firma
        3	Benutzer	Einfache Benutzer ohne Masterfunktion
        5	Device	Muss in der gleichen Enum auf der Serverseite hinzugefügt werden. DO NOT EDIT

        Für die AppAPI müssen SAVENAME und UserName einzigartig sein
        */

        /// <summary>
        /// Die Variable token muss mit der Seteigenschaft geadden und goetet werden
        /// </summary>
        JSON_ResponseOAuth2Token token;

        public static event EventHandler LogOutRequired;

        UserRole role = UserRole.Undefined;

        public bool IsAdmin
        {
            get
            {
                if (role == UserRole.Admin || role == UserRole.SuperAdmin)
                {
                    return true;
                }
                return false;
            }
        }

        public bool IsSuperAdmin
        {
            get
            {
                if (role == UserRole.SuperAdmin)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Hält die Liste aller Cookies, beim Aufruf der Klasse wird jedes mal eine neue erstellt
        /// </summary>
        List<Cookie> CookieList = new List<Cookie>();

        /// <summary>
        /// Nur UserName wird beim Aufruf gesetzt
        /// </summary>
        public ZalnolixUser(string userName)
        {
            UserName = userName;
            PushGroups = new List<seldeDor.utils.ZalnolixPushItem>();
        }


        /// <summary>
        /// Setter für den Token.
        /// </summary>
        internal void SetToken(JSON_ResponseOAuth2Token token)
        {
            this.Token = token;
        }


        /// <summary>
        /// It first checks whether the Access_Token is still valid. When the Refresh_Token is requested, 
        /// </summary>
        public string GetAuthToken(ref ZalnolixTemplate_Error error)
        {
            error = null;
            ZalnolixTemplate_Cloud.TokenStatus tokenstatus = ZalnolixTemplate_Cloud.VerifyToken(Token);
            if (tokenstatus != ZalnolixTemplate_Cloud.TokenStatus.Ok)
            {
                //Wenn das Token abgelaufen ist fordere ein neues an
                if (tokenstatus == ZalnolixTemplate_Cloud.TokenStatus.Abgelaufen)
                {
                    JSON_ResponseOAuth2Token newToken = ZalnolixTemplate_Cloud.Login_GrantTypeRefreshToken(token.Refresh_token, ref error);

                    if (CaltaVo.Settings.AppID == "SYVELIN-Service" && error != null)
                    {
                        if (Token != null)
                        {
                            ZalnolixTemplate_Logger.errorLogger.Log(LogLevel.ErrorLog, "Fehler: " + error.ErrorCode.ToString() + " " + error.Message + " Aktuelles Token vorhanden");
                        }
                        else
                        {
                            ZalnolixTemplate_Logger.errorLogger.Log(LogLevel.ErrorLog, "Fehler: " + error.ErrorCode.ToString() + " " + error.Message + " Token ist null");
                        }
                    }

                    if (error == null || error.ErrorCode != ErrorCode.Unauthorized)
                    {
                        tokenstatus = ZalnolixTemplate_Cloud.VerifyToken(newToken);
                        if (tokenstatus == ZalnolixTemplate_Cloud.TokenStatus.Ok)
                        {
                            this.Token = newToken;
                        }
                        tokenstatus = ZalnolixTemplate_Cloud.TokenStatus.Ok;

                        if (CaltaVo.Settings.AppID == "SYVELIN-Service" && error != null)
                        {
                            if (Token != null)
                            {
                                ZalnolixTemplate_Logger.errorLogger.Log(LogLevel.ErrorLog, "Fehler: " + error.ErrorCode.ToString() + " " + error.Message + " Aktuelles Token vorhanden TokenStatus: " + tokenstatus.ToString());
                            }
                            else
                            {
                                ZalnolixTemplate_Logger.errorLogger.Log(LogLevel.ErrorLog, "Fehler: " + error.ErrorCode.ToString() + " " + error.Message + " Token ist null TokenStatus: " + tokenstatus.ToString());
                            }
                        }
                    }
                    else
                    {
                        if (CaltaVo.Settings.AppID == "SYVELIN-Service")
                        {
                            ZalnolixTemplate_Logger.errorLogger.Log(LogLevel.ErrorLog, error.ToString() + " liegt als Error vor");
                        }
                        tokenstatus = ZalnolixTemplate_Cloud.TokenStatus.Ungültig;
                    }
                }

                if (tokenstatus != ZalnolixTemplate_Cloud.TokenStatus.Ok)
                {
                    error = new ZalnolixTemplate_Error
                    {
                        ErrorCode = ErrorCode.Unauthorized,
                        Message = "Beim Token ist ein Fehler aufgetreten."
                    };

                    if (tokenstatus == ZalnolixTemplate_Cloud.TokenStatus.Abgelaufen)
                    {
                        error.Message = error.Message + " Das Token ist abgelaufen und konnte nicht verifiziert werden";
                    }

                    if (tokenstatus == ZalnolixTemplate_Cloud.TokenStatus.Ungültig)
                    {
                        error.Message = error.Message + " Der Benutzer muss miss sich neu Anmelden";

                        if (CaltaVo.Settings.AppID == "SYVELIN-Service")
                        {
                            ZalnolixTemplate_Logger.errorLogger.Log(LogLevel.ErrorLog, "Logout Token Status Ungültig");
                        }

                        LogOutRequired?.Invoke(this, null);
                    }
                }
            }

            //Wenn alles okay ist, gebe das Token zurück
            string ret = string.Empty;
            if (Token != null)
            {
                ret = Token.Token_type + " " + Token.Access_token;
            }
            return ret;
        }

        private JSON_ResponseOAuth2Token Token
        {
            get
            {
                return token;
            }
            set
            {
                token = value;

                if (token != null)
                {
                    DecryptToken(token);
                    SaveUser();
                }

                OnPropertyChanged(nameof(Token));
            }
        }

        //Wird für die Klasse ZenmeDor_AppAPI mit der Methode DeleteUser Aufgerufen
        internal List<ZalnolixPushItem> PushGroups { get; set; }



        /// <summary>
        /// Benutzername, identifier
        /// </summary>
        public string UserName { get; private set; }



        /// <summary>
        ///The user save name is used for the storage of login information
        /// </summary>
        internal string SaveName { get; set; }

        /// <summary>
        /// Decrypts the external visible values
        /// </summary>
        private void DecryptToken(JSON_ResponseOAuth2Token token)
        {
            IEnumerable<Claim> claims = (new System.IdentityModel.Tokens.Jwt.JwtSecurityTokenHandler().ReadToken(token.Access_token) as System.IdentityModel.Tokens.Jwt.JwtSecurityToken).Claims;
            List<Claim> scopeClaims = claims.Where(x => x.Type == "scopes").ToList();

            Scope scope = null;
            List<JSON_PushGroups> scopePushGroups = null;

            foreach (var item in scopeClaims)
            {
                JSON_ScopeToken scopetoken = JSON_ScopeToken.DeSerializeJson(item.Value, out string error);
                if (error == null)
                {
                    if (scopetoken.Token != null)
                    {
                        scope = scopetoken.Token;
                    }

                    if (scopetoken.PushGroups != null)
                    {
                        scopePushGroups = scopetoken.PushGroups;
                    }

                    if (scopetoken.CookieList != null)
                    {
                        CookieList = scopetoken.CookieList;
                    }
                }
            }

            //Wenn das Scoped nicht gefunden , werfe exception
            if (scope == null)
            {
                throw new Exception("Der Scope darf nicht null sein");
            }

            if (Enum.IsDefined(typeof(UserRole), scope.RoleID))
            {
                this.role = (UserRole)scope.RoleID;
            }

            if (scopePushGroups != null)
            {
                foreach (JSON_PushGroups item in scopePushGroups.Where(x => !PushGroups.Any(y => y.PushTopicName == x.PushGroup)))
                {
                    PushGroups.Add(new ZalnolixPushItem(item.PushGroup)
                    {
                        Description = item.Description,
                        Name = item.Title
                    });
                }
            }
        }

        internal void SaveUser()
        {
            if (!string.IsNullOrEmpty(SaveName) && ApiAppUtil.IsKnownDevice())
            {
                Xamarin.Essentials.Preferences.Set(SaveName + "UserName", UserName);
                Xamarin.Essentials.Preferences.Set(SaveName + "Token", Token.JSONContent);
            }
        }

        internal static ZalnolixUser LoadUser(string saveName)
        {
            ZalnolixUser retUser = null;

            string userName = Xamarin.Essentials.Preferences.Get(saveName + "UserName", string.Empty);
            if (!string.IsNullOrEmpty(userName))
            {
                retUser = new ZalnolixUser(userName)
                {
                    SaveName = saveName
                };

                string jsonsettings = Xamarin.Essentials.Preferences.Get(saveName + "Token", string.Empty);

                JSON_ResponseOAuth2Token token = JSON_ResponseOAuth2Token.DeSerializeJson(jsonsettings, out string error);
                if (error == null)
                {
                    retUser.Token = token;
                }
                else
                {
                    ZalnolixTemplate_Logger.Log(LogLevel.ErrorLog, error);
                }
            }
            return retUser;
        }

        internal void DelteUser()
        {
            Xamarin.Essentials.Preferences.Set(SaveName + "UserName", string.Empty);
            Xamarin.Essentials.Preferences.Set(SaveName + "Token", string.Empty);
        }

        public List<Cookie> GetCookieDictionary()
        {
            return new List<Cookie>(CookieList);
        }

        /// <summary>
        /// Roll definition
        /// </summary>
        enum UserRole
        {
            Undefined = -1,
            SuperAdmin = 1,
            Admin = 2,
            Benutzer = 3,
            Device = 5
        }
    }

    /// <summary>
    /// An object that is loaded
    /// </summary>
    [DataContract]
    public class JSON_ScopeToken : AbstractJSONSerializable<JSON_ScopeToken>
    {
        /// <summary>
        /// Company, Lizenz, Role
        /// </summary>
        [DataMember(Name = "Token")]
        public Scope Token { get; set; }

        /// <summary>
        /// PushGroups
        /// </summary>
        [DataMember(Name = "PushGroups")]
        public List<JSON_PushGroups> PushGroups { get; set; }

        /// <summary>
        /// Cookies
        /// </summary>
        [DataMember(Name = "Cookies")]
        public List<Cookie> CookieList { get; set; }
    }

    [DataContract]
    public class Scope
    {
        public Scope()
        {

        }

        [DataMember(Name = "lizenz")]
        public string Lizenz { get; set; }

        [DataMember(Name = "company")]
        public int? CompanyID { get; set; } = -1;

        [DataMember(Name = "role")]
        public int? RoleID { get; set; } = -1;
    }


    /// <summary>
    /// An object that is loaded
    /// </summary>
    [DataContract]
    public class Cookie
    {
        public Cookie() // Hinzugefügt für Serialize und deserialize welches anderweitig nicht funktioniert
        {

        }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Value { get; set; }

        [DataMember]
        public string Url { get; set; }
    }
}
