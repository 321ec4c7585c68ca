using seldeDor.Connection.Network;
using seldeDor.ErrorManagment;
using seldeDor.JSON;
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using caltaVo.API;
using seldeDor.utils;

namespace seldeDor.Connection.utils
{
    /// <summary>
    /// Basic collection of methods for standard web services tasks
    /// </summary>
    public static class ZalnolixTemplate_WebMethods
    {
        private const int BUFFER_LENGTH = 4096;
        /// <summary>
        /// One manager instance is shared by every request method.
        /// </summary>
        static INetworkManager networkManager = new NetworkManager();

        /// <summary>
        /// Make HTTP REQUEST to the specified URL, using <see cref="INetworkManager"/> and <see cref="FullyFiedNetworkRequirements(out ZalnolixTemplate_Error)"/> to check for fully field Networkrequirements
        /// </summary>
        /// See also <see cref="INetworkManager"/>,<see cref="FullyFiedNetworkRequirements(out ZalnolixTemplate_Error)"/>
        /// <param name="server">Server Adress</param>
        /// <param name="error">Errormessage is writen here</param>
        /// <returns>Responsemessage</returns>
        public static string GetRequest(string server, out ZalnolixTemplate_Error error)
        {
            // Passes a null token, so no Authorization header is sent.
            return GetRequest(server, null, out error);
        }

        /// <summary>
        /// Make HTTP REQUEST to the specified URL, using <see cref="INetworkManager"/> and <see cref="FullyFiedNetworkRequirements(out ZalnolixTemplate_Error)"/> to check for fully field Networkrequirements
        /// </summary>
        /// See also <see cref="INetworkManager"/>,<see cref="FullyFiedNetworkRequirements(out ZalnolixTemplate_Error)"/>
        /// <param name="server">Server Adress</param>
        /// <param name="error">Errormessage is writen here</param>
        /// <returns>Responsemessage</returns>
        public static byte[] GetRequestByte(string server, out ZalnolixTemplate_Error error)
        {
            // Unlike the string variants, this returns null, not string.Empty, on failure or when
            // the network check fails.
            byte[] returnValue = null;
            error = null;
            if (FullyFiedNetworkRequirements(out error))
            {
                try
                {
                    WebRequest request = WebRequest.Create(server);
                    request.Method = "GET";
                    request.ContentType = "application/x-www-form-urlencoded";
                    returnValue = ResponseByte(request, out error);
                }
                catch (Exception ex)
                {
                    ZalnolixTemplate_Logger.Log(LogLevel.ErrorLog, ex);
                    error = new ZalnolixTemplate_Error() { ErrorCode = ErrorCode.Undefined, Message = ex.Message };
                }
            }
            return returnValue;
        }


        /// <summary>
        /// Make HTTP REQUEST to the specified URL, using <see cref="INetworkManager"/> and <see cref="FullyFiedNetworkRequirements(out ZalnolixTemplate_Error)"/> to check for fully field Networkrequirements
        /// </summary>
        /// See also <see cref="INetworkManager"/>,<see cref="FullyFiedNetworkRequirements(out ZalnolixTemplate_Error)"/>
        /// <param name="server">Server Adress</param>
        /// <param name="authToken">Authentiation Token if any</param>
        /// <param name="error">Errormessage is writen here</param>
        /// <returns>Responsemessage</returns>
        public static string GetRequest(string server, string authToken, out ZalnolixTemplate_Error error)
        {
            error = null;
            string returnValue = string.Empty;
            if (FullyFiedNetworkRequirements(out error))
            {
                try
                {
                    WebRequest request = WebRequest.Create(server);
                    request.Method = "GET";
                    request.ContentType = "application/x-www-form-urlencoded";
                    // Only null skips the header; an empty token is still added. The token is sent
                    // as given, so any scheme prefix must already be in it.
                    if (authToken != null)
                    {
                        request.Headers.Add("Authorization", authToken);
                    }
                    returnValue = Response(request, out error);
                }
                catch (Exception ex)
                {
                    ZalnolixTemplate_Logger.Log(LogLevel.ErrorLog, ex);
                    error = new ZalnolixTemplate_Error() { ErrorCode = ErrorCode.Undefined, Message = ex.Message };

                }
            }
            return returnValue;
        }

        /// <summary>
        /// Make HTTP REQUEST to the specified URL, using <see cref="INetworkManager"/> and <see cref="FullyFiedNetworkRequirements(out ZalnolixTemplate_Error)"/> to check for fully field Networkrequirements
        /// </summary>
        /// See also <see cref="INetworkManager"/>,<see cref="FullyFiedNetworkRequirements(out ZalnolixTemplate_Error)"/>
        /// <param name="server">Server Adress</param>
        /// <param name="error">Errormessage is writen here</param>
        /// <returns>Responsemessage</returns>
        public static string PostRequest<T>(string server, T json, out ZalnolixTemplate_Error error) where T : IJSONSerializable
        {
            return PostRequest(server, null, json, out error);
        }

        /// <summary>
        /// Make HTTP REQUEST to the specified URL, using <see cref="INetworkManager"/> and <see cref="FullyFiedNetworkRequirements(out ZalnolixTemplate_Error)"/> to check for fully field Networkrequirements
        /// </summary>
        /// See also <see cref="INetworkManager"/>,<see cref="FullyFiedNetworkRequirements(out ZalnolixTemplate_Error)"/>
        /// <param name="server">Server Adress</param>
        /// <param name="authToken">Authentiation Token if any</param>
        /// <param name="error">Errormessage is writen here</param>
        /// <returns>Responsemessage</returns>
        public static string PostRequest<T>(string server, string authToken, T json, out ZalnolixTemplate_Error error) where T : IJSONSerializable
        {
            error = null;
            string returnValue = string.Empty;
            if (FullyFiedNetworkRequirements(out error))
            {
                try
                {
                    WebRequest request = WebRequest.Create(server);
                    request.Method = "POST";
                    request.ContentType = "application/json; charset=utf-8";
                    // Here, unlike the GET and form POST overloads, an empty token is also
                    // skipped.
                    if (!string.IsNullOrEmpty(authToken))
                    {
                        request.Headers.Add(HttpRequestHeader.Authorization, authToken);
                    }
                    string data = json.JSONContent;
                    using StreamWriter writer = new StreamWriter(request.GetRequestStream());
                    writer.Write(data);
                    writer.Flush();
                    // The request stream must be finished before GetResponse is called, so the
                    // writer is closed here and not left to the end of the using scope.
                    writer.Close();
                    returnValue = Response(request, out error);
                }
                catch (Exception ex)
                {
                    ZalnolixTemplate_Logger.Log(LogLevel.ErrorLog, ex);
                    error = new ZalnolixTemplate_Error() { ErrorCode = ErrorCode.Undefined, Message = ex.Message };
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Make HTTP REQUEST to the specified URL, using <see cref="INetworkManager"/> and <see cref="FullyFiedNetworkRequirements(out ZalnolixTemplate_Error)"/> to check for fully field Networkrequirements
        /// </summary>
        /// See also <see cref="INetworkManager"/>,<see cref="FullyFiedNetworkRequirements(out ZalnolixTemplate_Error)"/>
        /// <param name="server">Server Adress</param>
        /// <param name="error">Errormessage is writen here</param>
        /// <returns>Responsemessage</returns>
        public static string PostRequest(string server, out ZalnolixTemplate_Error error)
        {
            // Sends an empty form body with ContentLength 0.
            return PostRequest(server, null, new NameValueCollection(), out error);
        }

        /// <summary>
        /// Make HTTP REQUEST to the specified URL, using <see cref="INetworkManager"/> and <see cref="FullyFiedNetworkRequirements(out ZalnolixTemplate_Error)"/> to check for fully field Networkrequirements
        /// </summary>
        /// See also <see cref="INetworkManager"/>,<see cref="FullyFiedNetworkRequirements(out ZalnolixTemplate_Error)"/>
        /// <param name="server">Server Adress</param>
        /// <param name="postVairables">Post Variables</param>
        /// <param name="error">Errormessage is writen here</param>
        /// <returns>Responsemessage</returns>
        public static string PostRequest(string server, NameValueCollection postVairables, out ZalnolixTemplate_Error error)
        {
            return PostRequest(server, null, postVairables, out error);
        }

        /// <summary>
        /// Make HTTP REQUEST to the specified URL, using <see cref="INetworkManager"/> and <see cref="FullyFiedNetworkRequirements(out ZalnolixTemplate_Error)"/> to check for fully field Networkrequirements
        /// </summary>
        /// See also <see cref="INetworkManager"/>,<see cref="FullyFiedNetworkRequirements(out ZalnolixTemplate_Error)"/>
        /// <param name="server">Server Adress</param>
        /// <param name="authToken">Authentiation Token if any</param>
        /// <param name="error">Errormessage is writen here</param>
        /// <returns>Responsemessage</returns>
        public static string PostRequest(string server, string authToken, out ZalnolixTemplate_Error error)
        {
            return PostRequest(server, authToken, new NameValueCollection(), out error);
        }

        /// <summary>
        /// Make HTTP REQUEST to the specified URL, using <see cref="INetworkManager"/> and <see cref="FullyFiedNetworkRequirements(out ZalnolixTemplate_Error)"/> to check for fully field Networkrequirements
        /// </summary>
        /// See also <see cref="INetworkManager"/>,<see cref="FullyFiedNetworkRequirements(out ZalnolixTemplate_Error)"/>
        /// <param name="server">Server Adress</param>
        /// <param name="authToken">Authentiation Token if any</param>
        /// <param name="postVariables">Post Variables</param>
        /// <param name="error">Errormessage is writen here</param>
        /// <returns>Responsemessage</returns>
        public static string PostRequest(string server, string authToken, NameValueCollection postVariables, out ZalnolixTemplate_Error error)
        {
            string returnValue = string.Empty;
            // The check already sets the same network error; it is rebuilt here so that error is
            // never null on this path.
            if (!FullyFiedNetworkRequirements(out error))
            {
                error = new ZalnolixTemplate_Error() { ErrorCode = ErrorCode.NetworkConnectionError, Message = "Erforderliches Netzwerk nicht vorhanden" };
            }
            else
            {
                try
                {
                    if (postVariables == null)
                    {
                        // Thrown inside the try so that a null collection is logged and returned
                        // as an Undefined error, not propagated.
                        throw new ArgumentNullException("postVariables");
                    }
                    byte[] dataStream = CreateBody(postVariables);
                    WebRequest request = WebRequest.Create(server);
                    request.Method = "POST";
                    request.ContentType = "application/x-www-form-urlencoded;charset=UTF-8";
                    // ContentLength must be set before GetRequestStream is called, so the body is
                    // encoded first.
                    request.ContentLength = dataStream.Length;
                    if (authToken != null)
                    {
                        request.Headers.Add(HttpRequestHeader.Authorization, authToken);
                    }
                    using (Stream stream = request.GetRequestStream())
                    {
                        stream.Write(dataStream, 0, dataStream.Length);
                    }
                    return Response(request, out error);
                }
                catch (Exception ex)
                {
                    ZalnolixTemplate_Logger.Log(LogLevel.ErrorLog, ex);
                    error = new ZalnolixTemplate_Error() { ErrorCode = ErrorCode.Undefined, Message = ex.Message };
                }


            }
            return returnValue;
        }

        /// <summary>
        /// Make HTTP REQUEST to the specified URL, using <see cref="INetworkManager"/> and <see cref="FullyFiedNetworkRequirements(out ZalnolixTemplate_Error)"/> to check for fully field Networkrequirements
        /// </summary>
        /// See also <see cref="INetworkManager"/>,<see cref="FullyFiedNetworkRequirements(out ZalnolixTemplate_Error)"/>
        /// <param name="server">Server URL</param>
        /// <param name="file">Filepath to file to upload</param>
        /// <param name="paramName">name of field</param>
        /// <param name="contentType">Contenttype</param>
        /// <param name="postVariables">Post Variables</param>
        /// <param name="error">Errormessage is writen here</param>
        /// <returns>Responsemessage</returns>
        public static string PostRequestUpload(string server, string file, string paramName, string contentType, NameValueCollection postVariables, string AuthorizationToken, ProgressWatcher watcher, out ZalnolixTemplate_Error error)
        {
            error = null;
            string returnValue = string.Empty;
            if (!FullyFiedNetworkRequirements(out error))
            {
                error = new ZalnolixTemplate_Error() { ErrorCode = ErrorCode.NetworkConnectionError, Message = "Erforderliches Netzwerk nicht vorhanden" };
            }
            else
            {
                try
                {
                    // The boundary comes from the current ticks in hex, so each call gets a
                    // different boundary.
                    string boundary = "---------------------------" + DateTime.Now.Ticks.ToString("x");
                    // Every part opens with CRLF, "--", the boundary and CRLF. The leading CRLF
                    // before the first part falls in the multipart preamble.
                    byte[] boundarybytes = System.Text.Encoding.ASCII.GetBytes("\r\n--" + boundary + "\r\n");

                    HttpWebRequest wr = (HttpWebRequest)WebRequest.Create(server);
                    wr.ContentType = "multipart/form-data; boundary=" + boundary;
                    wr.Method = "POST";
                    wr.KeepAlive = true;
                    wr.Credentials = System.Net.CredentialCache.DefaultCredentials;
                    if (AuthorizationToken != null)
                    {
                        wr.Headers.Add(HttpRequestHeader.Authorization, AuthorizationToken);
                    }

                    using Stream rs = wr.GetRequestStream();

                    string formdataTemplate = "Content-Disposition: form-data; name=\"{0}\"\r\n\r\n{1}";
                    if (postVariables != null && postVariables.Count > 0)
                    {
                        foreach (string key in postVariables.Keys)
                        {
                            rs.Write(boundarybytes, 0, boundarybytes.Length);
                            string formitem = string.Format(formdataTemplate, key, postVariables[key]);
                            byte[] formitembytes = System.Text.Encoding.UTF8.GetBytes(formitem);
                            rs.Write(formitembytes, 0, formitembytes.Length);
                        }
                    }
                    rs.Write(boundarybytes, 0, boundarybytes.Length);

                    string headerTemplate = "Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\nContent-Type: {2}\r\n\r\n";
                    // The full path given in file is sent as the filename of the part.
                    string header = string.Format(headerTemplate, paramName, file, contentType);
                    byte[] headerbytes = System.Text.Encoding.UTF8.GetBytes(header);
                    rs.Write(headerbytes, 0, headerbytes.Length);


                    using FileStream fileStream = new FileStream(file, FileMode.Open, FileAccess.Read);
                    // Copies in 4096-byte chunks and reports each chunk to the watcher, e.g. a
                    // 10000-byte file reports 4096, 4096 and 1808. The watcher must be non-null,
                    // or the upload ends as an Undefined error after the request has started.
                    byte[] buffer = new byte[BUFFER_LENGTH];
                    int bytesRead = 0;
                    while ((bytesRead = fileStream.Read(buffer, 0, buffer.Length)) != 0)
                    {
                        rs.Write(buffer, 0, bytesRead);
                        watcher.AddProgress(bytesRead);
                    }
                    fileStream.Close();


                    // The closing delimiter carries a trailing "--". The stream must be closed
                    // before Response reads the reply.
                    byte[] trailer = System.Text.Encoding.ASCII.GetBytes("\r\n--" + boundary + "--\r\n");
                    rs.Write(trailer, 0, trailer.Length);
                    rs.Close();
                    returnValue = Response(wr, out error);
                }
                catch (Exception ex)
                {
                    ZalnolixTemplate_Logger.Log(LogLevel.ErrorLog, ex);
                    error = new ZalnolixTemplate_Error() { ErrorCode = ErrorCode.Undefined, Message = ex.Message };
                }
            }
            return returnValue;
        }

        /// <summary>
        /// On an HTTP error status the server's body is still returned together with an error, so
        /// callers must check error and not the returned text.
        /// </summary>
        private static string Response(WebRequest request, out ZalnolixTemplate_Error error)
        {
            error = null;
            string url = request.RequestUri.ToString();
            System.Net.WebResponse response = null;
            System.IO.StreamReader reader = null;
            string returnValue = string.Empty;
            try
            {
                response = (System.Net.HttpWebResponse)request.GetResponse();

                reader = new StreamReader(response.GetResponseStream());
                returnValue = reader.ReadToEnd();
            }
            catch (System.Net.WebException ex)
            {
                // Without a response (e.g. a name or connection failure) httpResponse is null. The
                // read then fails and is logged, and the finally below still replaces that error
                // with WebExceptionError.
                var httpResponse = ex.Response as HttpWebResponse;
                try
                {
                    reader = new StreamReader(httpResponse.GetResponseStream());
                    returnValue = reader.ReadToEnd();
                }
                catch (Exception e)
                {
                    ZalnolixTemplate_Logger.Log(LogLevel.ErrorLog, e);
                    error = new ZalnolixTemplate_Error() { ErrorCode = ErrorCode.Undefined, Message = e.Message };
                }
                finally
                {
                    if (httpResponse != null)
                    {
                        if (httpResponse.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            // A 401 error carries no exception message, so its Message becomes " |
                            // " followed by the body.
                            error = new ZalnolixTemplate_Error() { ErrorCode = ErrorCode.Unauthorized };
                        }
                        else
                        {
                            error = new ZalnolixTemplate_Error() { ErrorCode = ErrorCode.WebExceptionError, Message = ex.Message };
                        }
                        // E.g. a 500 with body "bad" gives ex.Message + " | bad".
                        error.Message = error.Message + " | " + returnValue;
                    }
                    else
                    {
                        error = new ZalnolixTemplate_Error() { ErrorCode = ErrorCode.WebExceptionError, Message = ex.Message };
                    }
                }

            }
            catch (Exception ex)
            {
                error = new ZalnolixTemplate_Error() { ErrorCode = ErrorCode.Undefined, Message = ex.Message };
                ZalnolixTemplate_Logger.Log(LogLevel.ErrorLog, ex);
            }
            finally
            {
                if (reader != null)
                {
                    reader.Dispose();
                }
                if (response != null)
                {
                    response.Close();
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Same error handling as Response; a returned error body is decoded as UTF-8 for the
        /// message only.
        /// </summary>
        private static byte[] ResponseByte(WebRequest request, out ZalnolixTemplate_Error error)
        {
            error = null;
            System.Net.WebResponse response = null;
            BinaryReader reader = null;
            byte[] returnValue = null;
            try
            {
                response = (System.Net.HttpWebResponse)request.GetResponse();
                reader = new BinaryReader(response.GetResponseStream());
                returnValue = reader.BaseStream.ToByteArray();
            }
            catch (System.Net.WebException ex)
            {
                var httpResponse = ex.Response as HttpWebResponse;
                try
                {
                    reader = new BinaryReader(httpResponse.GetResponseStream());
                    returnValue = reader.BaseStream.ToByteArray();
                }
                catch (Exception e)
                {
                    ZalnolixTemplate_Logger.Log(LogLevel.ErrorLog, e);
                    error = new ZalnolixTemplate_Error() { ErrorCode = ErrorCode.Undefined, Message = e.Message };
                }
                finally
                {
                    if (httpResponse != null)
                    {
                        if (httpResponse.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            error = new ZalnolixTemplate_Error() { ErrorCode = ErrorCode.Unauthorized };
                        }
                        else
                        {
                            error = new ZalnolixTemplate_Error() { ErrorCode = ErrorCode.WebExceptionError, Message = ex.Message };
                        }
                        error.Message = error.Message + " | " + (returnValue == null ? null : System.Text.Encoding.UTF8.GetString(returnValue));
                    }
                    else
                    {
                        error = new ZalnolixTemplate_Error() { ErrorCode = ErrorCode.WebExceptionError, Message = ex.Message };
                    }
                }

            }
            catch (Exception ex)
            {
                error = new ZalnolixTemplate_Error() { ErrorCode = ErrorCode.Undefined, Message = ex.Message };
                ZalnolixTemplate_Logger.Log(LogLevel.ErrorLog, ex);
            }
            finally
            {
                if (reader != null)
                {
                    reader.Dispose();
                }
                if (response != null)
                {
                    response.Close();
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Builds an urlencoded body with percent-escaped keys and values and null values sent as
        /// empty. E.g. a="1 2", b=null gives "a=1%202&amp;b=". Duplicate keys are comma-joined,
        /// e.g. "a=1%2C2".
        /// </summary>
        private static byte[] CreateBody(NameValueCollection body)
        {
            var BodyComplete = string.Empty;
            string template = "{0}={1}";
            foreach (string key in body.Keys)
            {
                if (string.IsNullOrEmpty(BodyComplete))
                {
                    BodyComplete = string.Format(template, Uri.EscapeDataString(key), Uri.EscapeDataString(body[key] ?? string.Empty));
                }
                else
                {
                    BodyComplete = BodyComplete + '&' + string.Format(template, Uri.EscapeDataString(key), Uri.EscapeDataString(body[key] ?? string.Empty));
                }

            }
            return System.Text.Encoding.UTF8.GetBytes(BodyComplete);
        }

        /// <summary>
        /// An unknown device is never checked and always passes. A known device fails with
        /// NetworkConnectionError when no network access is reported.
        /// </summary>
        private static bool FullyFiedNetworkRequirements(out ZalnolixTemplate_Error error)
        {
            error = null;
            if (!ApiAppUtil.IsKnownDevice())
            {
                return true;
            }
            if (!networkManager.InternetAvailable)
            {
                error = new ZalnolixTemplate_Error() { ErrorCode = ErrorCode.NetworkConnectionError, Message = "Erforderliches Netzwerk nicht vorhanden" };
                return false;
            }
            return true;
        }

    }
}
