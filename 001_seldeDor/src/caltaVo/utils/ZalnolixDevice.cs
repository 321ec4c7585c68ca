using System;
using caltaVo.Connection.Cloud;
using caltaVo.API;
using seldeDor;
using seldeDor.JSON;
using seldeDor.utils;
using Xamarin.Forms;
using seldeDor.ErrorManagment;
using Xamarin.Essentials;

namespace caltaVo.utils
{
    /// <summary>
    /// Holds the device's own OAuth token. It is kept in Preferences under "ZalnolixDevice" only on
    /// a known device, so elsewhere it lasts only as long as this instance.
    /// </summary>
    public class ZalnolixDevice : NotifyPropertyChanged
    {
        /// <summary>
        /// Wird für den in Settingsgepsiecherten Token verwndet
        /// </summary>
        JSON_ResponseOAuth2Token token;

        /// <summary>
        /// Returns a Pseudo Id based on Guid mit zusätzlichem Settingsspeicher stored Value. Sobald die App gelöscht wird ist dieser Wert wieder gelöscht
        /// </summary>
        public static string PseudoGuidIdentifier
        {
            get
            {
                // The id is created once and stored. Later calls return the same value until the
                // app data is removed.
                string value = Preferences.Get("seldeDor_pseudoid", string.Empty);

                // A blank or whitespace value counts as missing and is replaced by a new Guid.
                if (string.IsNullOrWhiteSpace(value))
                {
                    value = Guid.NewGuid().ToString();
                    Preferences.Set("seldeDor_pseudoid", value);
                }

                return value;
            }
        }
        /// <summary>
        /// Returns a OS generated Id. The value can change after reset from Phone.
        /// Wobei beim Android Tablet, wie auch Telefon die ID bei einem Reset bestehen bleibt
        /// </summary>
        public string PseudoOSOwnIdentifier { get; private set; }

        /// <summary>
        /// Die Variable token muss mit der Seteigenschaft geadden und goetet werden
        /// </summary>
        JSON_ResponseOAuth2Token Token
        {
            get
            {
                JSON_ResponseOAuth2Token ret = null;
                // The field is not filled from storage here, so each read while it is null
                // deserializes Preferences again.
                if (token == null)
                {
                    string jsonSettings = string.Empty;

                    // On an unknown device nothing is read from Preferences.
                    if (ApiAppUtil.IsKnownDevice())
                    {
                        jsonSettings = Preferences.Get("ZalnolixDevice", string.Empty);
                    }

                    JSON_ResponseOAuth2Token storedToken = JSON_ResponseOAuth2Token.DeSerializeJson(jsonSettings, out string error);
                    // A stored value that fails to deserialize gives null, not an exception.
                    if (error == null)
                    {
                        ret = storedToken;
                    }
                }
                else
                {
                    ret = token;
                }

                return ret;
            }
            set
            {
                //Die set Methode muss bleiben
                token = value;

                if (ApiAppUtil.IsKnownDevice())
                {
                    // This reads back through the getter, which returns the field just set when it
                    // is not null.
                    Preferences.Set("ZalnolixDevice", Token.JSONContent);
                }
                OnPropertyChanged(nameof(Token));
            }
        }

        public ZalnolixDevice()
        {
            if (ApiAppUtil.IsKnownDevice())
            {
                // Only a known device asks the platform service for its id. Otherwise a fixed text
                // is used.
                PseudoOSOwnIdentifier = DependencyService.Get<seldeDor.DependencyServices.IIdentifierForDevice>().ID;
            }
            else
            {
                PseudoOSOwnIdentifier = "Fake Device";
            }

            JSON_ResponseOAuth2Token tmp = this.Token;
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

                if (tokenstatus != ZalnolixTemplate_Cloud.TokenStatus.Ok)
                {
                    // In case the refresh token is it try a login with GrantyTypeDevice token
                    JSON_ResponseOAuth2Token deviceToken = ZalnolixTemplate_Cloud.Login_GrantTypeDevice(ref error);
                    // The device-grant token replaces the stored one only if it verifies as Ok.
                    // Otherwise the old token stays.
                    tokenstatus = ZalnolixTemplate_Cloud.VerifyToken(deviceToken);
                    if (tokenstatus == ZalnolixTemplate_Cloud.TokenStatus.Ok)
                    {
                        this.Token = deviceToken;
                    }
                }

                // This overwrites any error returned by the device login with Unauthorized.
                if (tokenstatus != ZalnolixTemplate_Cloud.TokenStatus.Ok)
                {
                    error = new ZalnolixTemplate_Error
                    {
                        ErrorCode = ErrorCode.Unauthorized,
                        Message = "Beim Token ist ein Fehler aufgetreten. Fordern sie ein neues an"
                    };
                }
            }

            //Wenn alles okay ist, gebe das Token zurück
            string ret = string.Empty;
            // The stored token is returned even when error is set, so callers must check error. It
            // gives an empty string when there is no token.
            if (Token != null)
            {
                ret = Token.Token_type + " " + Token.Access_token;
            }
            return ret;
        }
    }
}
