/*
 * Gets OAuth2 tokens from the login servers set in CaltaVo.Settings and calls the protected
 * resource endpoints: sending notifications, fetching the app structure and uploading error files.
 * Each token request is built as a form NameValueCollection and goes through Login_Request, which
 * posts it, turns failures into a ZalnolixTemplate_Error and gives the returned token a local
 * expiry time. VerifyToken checks a stored token against that expiry without any network call.
 * Resource calls first get a bearer token from the user or device object through GetAuthToken,
 * then post and deserialize the reply. Errors come back through ref/out ZalnolixTemplate_Error
 * parameters, and a null error means nothing was recorded.
 */
using caltaVo.API;
using caltaVo.JSON;
using caltaVo.utils;
using seldeDor.Connection.utils;
using seldeDor.ErrorManagment;
using seldeDor.JSON;
using seldeDor.utils;
using System;
using System.Collections.Specialized;
using System.Linq;
using Xamarin.Essentials;

namespace caltaVo.Connection.Cloud
{
    public class ZalnolixTemplate_Cloud
    {
        /// <summary>
        /// Result of VerifyToken: Ungültig for a null token or an empty access token, Abgelaufen
        /// once ExpireDate has passed, Ok otherwise.
        /// </summary>
        internal enum TokenStatus
        {
            Ok,
            Ungültig,
            Abgelaufen,
        }
        /// <summary>
        /// Refresh grant using the configured defaults; it posts to the same
        /// OAuthLoginServerUserPassword server that password login uses.
        /// </summary>
        internal static JSON_ResponseOAuth2Token Login_GrantTypeRefreshToken(string refreshToken, ref ZalnolixTemplate_Error error)
        {
            return Login_GrantTypeRefreshToken(CaltaVo.Settings.OAuthLoginServerUserPassword, refreshToken, CaltaVo.Settings.AppID, CaltaVo.Settings.AppSecret, ref error);
        }
        /// <summary>
        /// A null or empty refresh token stops here with Unauthorized and a null result, and no
        /// request is sent. Every other path returns the non-null object from Login_Request, so
        /// callers must check error, not null, to see whether it failed.
        /// </summary>
        internal static JSON_ResponseOAuth2Token Login_GrantTypeRefreshToken(string server, string refreshToken, string appID, string AppSecret, ref ZalnolixTemplate_Error error)
        {
            
            if (string.IsNullOrEmpty(refreshToken))
            {
                error = new ZalnolixTemplate_Error { ErrorCode = ErrorCode.Unauthorized };
                return null;
            }
            NameValueCollection nvc = new NameValueCollection
                {
                    { "grant_type", "refresh_token" },
                    { "refresh_token", refreshToken},
                    { "client_id", appID},
                    { "client_secret",  AppSecret}
                };
            return Login_Request(server, nvc, ref error);
        }
        /// <summary>
        /// Password grant using the configured login server, AppID and AppSecret.
        /// </summary>
        internal static JSON_ResponseOAuth2Token Login_GrantTypePassword(string username, string password, ref ZalnolixTemplate_Error error)
        {
            return Login_GrantTypePassword(CaltaVo.Settings.OAuthLoginServerUserPassword, username, password, CaltaVo.Settings.AppID, CaltaVo.Settings.AppSecret, ref error);
        }
        /// <summary>
        /// Sends the credentials as form fields without checking them; an empty username or
        /// password reaches the server as is.
        /// </summary>
        internal static JSON_ResponseOAuth2Token Login_GrantTypePassword(string loginServer, string username, string password,string clientID,string clientSecret, ref ZalnolixTemplate_Error error)
        {
            NameValueCollection nvc = new NameValueCollection
            {
                { "grant_type", "password" },
                { "client_id", clientID},
                { "client_secret", clientSecret},
                { "username",  username},
                { "password",  password}

            };
            return Login_Request(loginServer, nvc, ref error);
        }

        /// <summary>
        /// Client-credentials grant that sends only the app's ID and secret, with no user, to
        /// OAuthLoginServerDevicePassword.
        /// </summary>
        internal static JSON_ResponseOAuth2Token Login_GrantTypeDevice(ref ZalnolixTemplate_Error error)
        {
            error = null;
            NameValueCollection nvc = new NameValueCollection
                {
                    { "grant_type", "client_credentials"},
                    { "client_id", CaltaVo.Settings.AppID},
                    { "client_secret", CaltaVo.Settings.AppSecret}                    
                
                };
            return Login_Request(CaltaVo.Settings.OAuthLoginServerDevicePassword, nvc, ref error);
        }
       /// <summary>
       /// Shared path for every token request. The result is never null: failures return the empty
       /// token created below together with a non-null error, and success returns a filled token
       /// with error null, unless deserialization reported an error string.
       /// </summary>
       private static JSON_ResponseOAuth2Token Login_Request(string server, NameValueCollection nvc, ref ZalnolixTemplate_Error error)
        {

            JSON_ResponseOAuth2Token token = new JSON_ResponseOAuth2Token();
            string resp = " ";
            error = null;

            // When PostRequest reports an error, the body is still parsed as a JSON_BaseResponse
            // so that the server's own message and code can replace the transport error's details.
            resp = ZalnolixTemplate_WebMethods.PostRequest(server, nvc, out error);
            if (error != null)
            {
                JSON_BaseResponse<JSON_Empty> expectedResult = AbstractJSONSerializable<JSON_BaseResponse<JSON_Empty>>.DeSerializeJson(resp, out string errorString);
                if (expectedResult == null)
                {
                    // No parsable body, so the existing error object is relabelled as Undefined
                    // with a no-data/timeout message.
                    error.Message = "Keine Daten Rückgabe vom Server order TimeOut";
                    error.ErrorCode = ErrorCode.Undefined;
                }
                else if (errorString == null)
                {
                    if (expectedResult.ResultCode != RestServiceResultCode.OK)
                    {
                        error.Message = expectedResult.Message;
                        // The server's RestServiceResultCode is cast straight to ErrorCode, so the
                        // numeric values of the two enums must match. If the result code is OK,
                        // the transport error is kept unchanged.
                        error.ErrorCode = (ErrorCode)expectedResult.ResultCode;
                    }
                }
            }
            else if (string.IsNullOrEmpty(resp))
            {
                error = new ZalnolixTemplate_Error { ErrorCode = ErrorCode.Undefined, Message = "Server Returned null" };
            }
            else
            {
                try
                {
                // If deserialization returns null, reading its fields below throws, and the catch
                // turns that into an Undefined error while the empty token is returned.
                JSON_ResponseOAuth2Token requestOauth2Token  = AbstractJSONSerializable<JSON_ResponseOAuth2Token>.DeSerializeJson(resp, out string errorString);
                    // ExpireDate is set 120 seconds before the server's lifetime ends. For
                    // example, Expires_in = 3600 marks the token expired 58 minutes from now, so
                    // VerifyToken reports Abgelaufen two minutes early.
                    token = new JSON_ResponseOAuth2Token
                    {
                        ExpireDate = DateTime.Now + TimeSpan.FromSeconds(requestOauth2Token.Expires_in) - TimeSpan.FromSeconds(120),
                        Access_token = requestOauth2Token.Access_token,
                        Refresh_token = requestOauth2Token.Refresh_token,
                        Expires_in = requestOauth2Token.Expires_in,
                        Token_type = requestOauth2Token.Token_type
                    };

                    // A partial parse still fills the token, but the error string is reported
                    // alongside it.
                    if (errorString != null)
                    {
                        error = new ZalnolixTemplate_Error { ErrorCode = ErrorCode.Undefined, Message = errorString };
                    }
                }
                catch (Exception e)
                {
                    ZalnolixTemplate_Logger.Log(LogLevel.ErrorLog, e);
                    error = new ZalnolixTemplate_Error { ErrorCode = ErrorCode.Undefined, Message = e.Message };
                }
            }
            return token;
        }

        internal static JSON_ResponseOAuth2Token PasswordChangeRequired(string username, string password, string newPassword, out ZalnolixTemplate_Error error)
        {
            // error must be assigned before it is passed by ref, because the out parameter is not
            // yet definitely assigned.
            error = null;
            // Same password grant as a login, plus a newPassword field, posted to the separate
            // OAuthPasswordChangeLogin server.
            NameValueCollection nvc = new NameValueCollection
            {
                { "grant_type", "password" },
                { "client_id", CaltaVo.Settings.AppID},
                { "client_secret", CaltaVo.Settings.AppSecret},
                { "username",  username},
                { "password",  password},
                { "newPassword", newPassword}

            };
            return Login_Request(CaltaVo.Settings.OAuthPasswordChangeLogin, nvc, ref error);
        }

        /// <summary>
        /// Purely local check against the ExpireDate set in Login_Request. Only a null token is
        /// logged; an empty access token returns Ungültig silently.
        /// </summary>
        internal static TokenStatus VerifyToken(JSON_ResponseOAuth2Token token)
        {
            TokenStatus retVal = TokenStatus.Ungültig;
            if (token != null)
            {
                if (!string.IsNullOrEmpty(token.Access_token))
                {
                    if (token.ExpireDate < DateTime.Now)
                    {
                        retVal = TokenStatus.Abgelaufen;
                    }
                    else
                    {
                        retVal = TokenStatus.Ok;
                    }
                }
            }
            else
            {
                ZalnolixTemplate_Logger.Log(LogLevel.ErrorLog, "Token ist null");
            }
            return retVal;
        }

        /// <summary>
        /// Checks run in order before any token is fetched: network, user present, user is admin,
        /// title, message, groups not null and not empty. The first one that fails returns null
        /// with an InvalidRequest error.
        /// </summary>
        internal JSON_BaseResponse<JSON_Empty> SendNotification(ZalnolixUser zalnolixUser, JSON_NotificationRequest request, out ZalnolixTemplate_Error error)
        {
            error = null;
            JSON_BaseResponse<JSON_Empty> retVal = null;
            // Only NetworkAccess.None is rejected here; limited or local access still goes on to
            // the request.
            if (Connectivity.NetworkAccess == NetworkAccess.None)
            {
                error = new ZalnolixTemplate_Error { ErrorCode = ErrorCode.InvalidRequest, Message = "Es ist kein Netzwerk vorhanden" };
                return retVal;
            }

            if (zalnolixUser == null)
            {
                error = new ZalnolixTemplate_Error { ErrorCode = ErrorCode.InvalidRequest, Message = "Es wurde kein Benutzer angegeben" };
                return retVal;
            }

            if (!zalnolixUser.IsAdmin)
            {
                error = new ZalnolixTemplate_Error { ErrorCode = ErrorCode.InvalidRequest, Message = "Der Benutzer ist nicht berechtigt" };
                return retVal;
            }

            if (string.IsNullOrEmpty(request.Title))
            {
                error = new ZalnolixTemplate_Error { ErrorCode = ErrorCode.InvalidRequest, Message = "Der Titel wurde nicht gesetzt" };
                return retVal;
            }

            if (string.IsNullOrEmpty(request.Message))
            {
                error = new ZalnolixTemplate_Error { ErrorCode = ErrorCode.InvalidRequest, Message = "Es wurde keine Nachricht angegeben" };
                return retVal;
            }

            if (request.Groups == null)
            {
                error = new ZalnolixTemplate_Error { ErrorCode = ErrorCode.InvalidRequest, Message = "Es wurden keine Ziel Gruppen Angegeben" };
                return retVal;
            }

            if (request.Groups.Count <= 0)
            {
                error = new ZalnolixTemplate_Error { ErrorCode = ErrorCode.InvalidRequest, Message = "Es wurden keine Ziel Gruppen Angegeben" };
                return retVal;
            }

            // GetAuthToken reports failure through error; the method stops before posting if it is
            // set.
            string token = zalnolixUser.GetAuthToken(ref error);
            if(error != null)
            {
                return retVal;
            }

            string resp = ZalnolixTemplate_WebMethods.PostRequest(CaltaVo.Settings.OAuthServerResourcesUser + "SendNotification", token, request, out error);
            // Auch eine Ablehnung kommt als JSON_BaseResponse; ihr ResultCode wird vom Aufrufer ausgewertet.
            retVal = AbstractJSONSerializable<JSON_BaseResponse<JSON_Empty>>.DeSerializeJson(resp, out string errorString);
            // A parsable reply clears any transport error from PostRequest. If parsing failed and
            // there was no transport error, the deserializer's message becomes the error. If both
            // failed, the transport error is kept.
            if (retVal != null)
            {
                error = null;
            }
            else if (error == null)
            {
                error = new ZalnolixTemplate_Error { ErrorCode = ErrorCode.Undefined, Message = errorString };
            }
            return retVal;
        }

        /// <summary>
        /// Fetches the app structure using the device's token and returns only the Data part of a
        /// reply whose ResultCode is OK; in every other case it returns null.
        /// </summary>
        internal JSON_AppStructure GetAppConstruction(caltaVo.utils.ZalnolixDevice zalnolixDevice, out ZalnolixTemplate_Error error)
        {
            JSON_AppStructure retVal = null;
            error = null;
            string token = zalnolixDevice.GetAuthToken(ref error);
            if (error != null || token == null)
            {
                return retVal;
            }
            string resp = ZalnolixTemplate_WebMethods.PostRequest(CaltaVo.Settings.OAuthServerResourcesDevice + "/ResourceAppStructure", token, out error);
            // Transport errors are logged and returned as they are, and the body is not parsed.
            if (error != null)
            {
                ZalnolixTemplate_Logger.Log(LogLevel.ErrorLog, error.Message);
            }
            else
            {

                JSON_BaseResponse<JSON_AppStructure> expectedResult = AbstractJSONSerializable<JSON_BaseResponse<JSON_AppStructure>>.DeSerializeJson(resp, out string errorString);
                if (errorString != null)
                {
                    error = new ZalnolixTemplate_Error { ErrorCode = ErrorCode.Undefined, Message = errorString };
                }
                else if (expectedResult.ResultCode != RestServiceResultCode.OK)
                {
                    // Unlike Login_Request, a non-OK result code is reported as Undefined; only
                    // the server's message is kept.
                    error = new ZalnolixTemplate_Error { ErrorCode = ErrorCode.Undefined, Message = expectedResult.Message };
                }
                else
                {
                    retVal = expectedResult.Data;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Uploads one log file with app and platform metadata using the current device's token.
        /// The Logger deletes the file only when error comes back null, so error is the success
        /// signal.
        /// </summary>
        public static void SendErrorFile(ErrorFileType fileType, string file, out ZalnolixTemplate_Error error)
        {
            try
            {
                // error must be assigned before it can be passed by ref to GetAuthToken below.
                error = new ZalnolixTemplate_Error();
                // Metadata sent with the upload: the AppID as AppName, the version string, the
                // platform name and the file type as its integer value.
                NameValueCollection nvc = new NameValueCollection
                {
                    { "AppName", CaltaVo.Settings.AppID},
                    { "AppVersion", AppInfo.VersionString},
                    { "OS", DeviceInfo.Platform.ToString()},
                    { "ErrorFileType", ((int)fileType).ToString()}
                };
                string token = CaltaVo.CurrentDevice.GetAuthToken(ref error);
                if (error != null)
                {
                    return;
                }
                string resp = ZalnolixTemplate_WebMethods.PostRequestUpload(CaltaVo.Settings.OAuthServerResourcesDevice + "UploadErrorFile", file, "", "application/x-www-form-urlencoded", nvc, token, new ProgressWatcher(0), out error);
                // The parsed response is not used further. Only a parse failure replaces error, so
                // a transport error from the upload stays in place when the body still parses.
                JSON_ErrorFileResponse response= AbstractJSONSerializable<JSON_ErrorFileResponse>.DeSerializeJson(resp, out string errorString);
                if (errorString != null)
                {
                    error = new ZalnolixTemplate_Error { ErrorCode = ErrorCode.Undefined, Message = errorString };
                }
            }
            catch (Exception e)
            {
                ZalnolixTemplate_Logger.Log(LogLevel.ErrorLog, e);
                error = new ZalnolixTemplate_Error { ErrorCode = ErrorCode.Undefined, Message = e.Message };
            }
        }
    }
}
