// Stand-in for the content and sign-in server that caltaVo's CaltaVoSettings points at
// (OAuthLoginServer*, OAuthServerResources*), written from the client's calls: OAuth2 tokens
// (password, refresh_token, client_credentials), password change, the app structure, log file
// upload, sending notifications and the notification history page of a group.
// Apps, users, structures and pages come from a data file (data.json beside the program by
// default); changed passwords, issued tokens and sent notifications are kept in state.json, and
// uploaded files in uploads/, both in the state folder (the data file's folder by default).
using System.IdentityModel.Tokens.Jwt;
using System.Net;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Server
{
    public static class ContentServer
    {
        /// <summary>The base folder every route lives under.</summary>
        public const string BaseFolder = "/zalnolixAppUser";

        /// <summary>
        /// dotnet run --project stubs/Server -- --urls http://127.0.0.1:PORT [--data FILE] [--state DIR]
        /// </summary>
        public static void Main(string[] args)
        {
            string url = "http://127.0.0.1:5080", data = Path.Combine(AppContext.BaseDirectory, "data.json"), state = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--urls": url = args[i + 1]; break;
                    case "--data": data = args[i + 1]; break;
                    case "--state": state = args[i + 1]; break;
                    default: throw new ArgumentException("Unbekannte Option " + args[i]);
                }
            }
            WebApplication app = Start(url, data, state);
            Console.WriteLine("Server läuft auf " + string.Join(", ", app.Urls) + BaseFolder + " (Daten: " + Path.GetFullPath(data) + ")");
            app.WaitForShutdown();
        }

        /// <summary>
        /// Starts the server on url (e.g. http://127.0.0.1:0 for a free port; app.Urls then holds
        /// the real one) with the given data file. stateFolder defaults to the data file's folder;
        /// expiresIn (seconds) overrides the data file's ExpiresIn. The caller disposes the app.
        /// </summary>
        public static WebApplication Start(string url, string dataFile, string stateFolder = null, int? expiresIn = null)
        {
            Store store = new Store(dataFile, stateFolder, expiresIn);
            WebApplicationBuilder builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { Args = Array.Empty<string>() });
            builder.WebHost.UseUrls(url);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            WebApplication app = builder.Build();

            // The client composes paths such as "//zalnolixAppUser/REST//ResourceAppStructure".
            app.Use((ctx, next) =>
            {
                ctx.Request.Path = new PathString(Regex.Replace(ctx.Request.Path.Value ?? "", "/{2,}", "/"));
                return next(ctx);
            });
            app.UseRouting();

            app.MapPost(BaseFolder + "/public/password.php/access_token", store.Token);
            app.MapPost(BaseFolder + "/public/passwordChange.php/changePassword", store.ChangePassword);
            app.MapPost(BaseFolder + "/REST/ResourceAppStructure", store.AppStructure);
            app.MapPost(BaseFolder + "/REST/UploadErrorFile", store.UploadErrorFile);
            app.MapPost(BaseFolder + "/REST/SendNotification", store.SendNotification);
            app.MapGet(BaseFolder + "/REST/NotificationMessages.aspx", store.NotificationMessages);
            app.MapGet(BaseFolder + "/pages/{name}", store.Page);

            app.Start();
            return app;
        }
    }

    /// <summary>Codes of the client's RestServiceResultCode.</summary>
    enum ResultCode
    {
        OK = 0,
        InvalidRequest = 1,
        AuthenticationFailed = 4,
        PasswordChangeRequired = 15,
    }

    class Data
    {
        public int ExpiresIn = 3600;
        /// <summary>HMAC key for the user JWT; when empty one is generated and kept in the state.</summary>
        public string JwtKey;
        public List<AppData> Apps = new List<AppData>();
        public Dictionary<string, PageData> Pages = new Dictionary<string, PageData>();
    }

    class AppData
    {
        public string ClientId, ClientSecret;
        public List<UserData> Users = new List<UserData>();
        /// <summary>JSON_AppStructure as the client reads it; "{server}" is replaced by the server's address.</summary>
        public JObject Structure;
    }

    class UserData
    {
        public string UserName, Password, Lizenz;
        public int Role, Company;
        public bool PasswordChangeDue;
        /// <summary>[{PushGroup, Title, Description}]</summary>
        public JArray PushGroups;
        /// <summary>[{Name, Value, Url}]</summary>
        public JArray Cookies;
    }

    class PageData
    {
        public string Title, Text;
    }

    class State
    {
        public string JwtKey;
        /// <summary>Password changes, by "app/user".</summary>
        public Dictionary<string, string> Passwords = new Dictionary<string, string>();
        public Dictionary<string, Grant> RefreshTokens = new Dictionary<string, Grant>();
        public Dictionary<string, Grant> DeviceTokens = new Dictionary<string, Grant>();
        public List<Notification> Notifications = new List<Notification>();
    }

    class Grant
    {
        public string App, User;
        /// <summary>Milliseconds since 1970 (UTC); 0 = no expiry.</summary>
        public long Expires;
    }

    class Notification
    {
        public string App, SentBy, Title, Message;
        public List<string> Groups;
        public long Sent;
        public long? TerminationDate;
    }

    class Store
    {
        const string Issuer = "zalnolixAppUser";
        readonly object gate = new object();
        readonly Data data;
        readonly State state;
        readonly string stateFile, uploadFolder;
        readonly int expiresIn;
        readonly SymmetricSecurityKey key;
        readonly JwtSecurityTokenHandler jwtHandler = new JwtSecurityTokenHandler { MapInboundClaims = false };

        public Store(string dataFile, string stateFolder, int? expiresInOverride)
        {
            data = JsonConvert.DeserializeObject<Data>(File.ReadAllText(dataFile));
            stateFolder = stateFolder ?? Path.GetDirectoryName(Path.GetFullPath(dataFile));
            Directory.CreateDirectory(stateFolder);
            stateFile = Path.Combine(stateFolder, "state.json");
            uploadFolder = Path.Combine(stateFolder, "uploads");
            state = File.Exists(stateFile) ? JsonConvert.DeserializeObject<State>(File.ReadAllText(stateFile)) : new State();
            expiresIn = expiresInOverride ?? data.ExpiresIn;
            if (string.IsNullOrEmpty(data.JwtKey) && string.IsNullOrEmpty(state.JwtKey))
            {
                state.JwtKey = Convert.ToBase64String(RandomNumberGenerator.GetBytes(32));
                Save();
            }
            key = new SymmetricSecurityKey(SHA256.HashData(Encoding.UTF8.GetBytes(string.IsNullOrEmpty(data.JwtKey) ? state.JwtKey : data.JwtKey)));
        }

        // ---------- routes ----------

        /// <summary>OAuth2 token endpoint: password, refresh_token, client_credentials.</summary>
        public async Task Token(HttpContext ctx)
        {
            Dictionary<string, string> form = await ReadForm(ctx);
            AppData app = FindApp(form);
            if (app == null)
            {
                await Fail(ctx, HttpStatusCode.Unauthorized, ResultCode.AuthenticationFailed, "Unbekannter Client oder falsches Client Secret");
                return;
            }
            switch (Get(form, "grant_type"))
            {
                case "password":
                    UserData user = FindUser(app, Get(form, "username"));
                    if (user == null || Get(form, "password") != PasswordOf(app, user))
                    {
                        await Fail(ctx, HttpStatusCode.Unauthorized, ResultCode.AuthenticationFailed, "Benutzername oder Passwort falsch");
                    }
                    else if (PasswordChangeDue(app, user))
                    {
                        await Fail(ctx, HttpStatusCode.Forbidden, ResultCode.PasswordChangeRequired, "Das Passwort muss geändert werden");
                    }
                    else
                    {
                        await UserToken(ctx, app, user);
                    }
                    break;
                case "refresh_token":
                    Grant grant;
                    lock (gate)
                    {
                        // Refresh tokens are single-use.
                        string refresh = Get(form, "refresh_token") ?? "";
                        if (state.RefreshTokens.Remove(refresh, out grant))
                        {
                            Save();
                        }
                    }
                    UserData refreshUser = grant != null && grant.App == app.ClientId ? FindUser(app, grant.User) : null;
                    if (refreshUser == null)
                    {
                        await Fail(ctx, HttpStatusCode.Unauthorized, ResultCode.AuthenticationFailed, "Refresh Token unbekannt oder bereits verwendet");
                    }
                    else
                    {
                        await UserToken(ctx, app, refreshUser);
                    }
                    break;
                case "client_credentials":
                    string device = NewSecret();
                    lock (gate)
                    {
                        state.DeviceTokens[device] = new Grant { App = app.ClientId, Expires = NowMs() + expiresIn * 1000L };
                        Save();
                    }
                    await Reply(ctx, HttpStatusCode.OK, new JObject { ["access_token"] = device, ["token_type"] = "Bearer", ["expires_in"] = expiresIn });
                    break;
                default:
                    await Fail(ctx, HttpStatusCode.BadRequest, ResultCode.InvalidRequest, "grant_type wird nicht unterstützt");
                    break;
            }
        }

        /// <summary>Password grant plus newPassword: checks the old password, stores the new one, answers with a token.</summary>
        public async Task ChangePassword(HttpContext ctx)
        {
            Dictionary<string, string> form = await ReadForm(ctx);
            AppData app = FindApp(form);
            UserData user = app == null ? null : FindUser(app, Get(form, "username"));
            string newPassword = Get(form, "newPassword");
            if (user == null || Get(form, "password") != PasswordOf(app, user))
            {
                await Fail(ctx, HttpStatusCode.Unauthorized, ResultCode.AuthenticationFailed, "Client, Benutzername oder Passwort falsch");
                return;
            }
            if (string.IsNullOrEmpty(newPassword))
            {
                await Fail(ctx, HttpStatusCode.BadRequest, ResultCode.InvalidRequest, "Es wurde kein neues Passwort angegeben");
                return;
            }
            lock (gate)
            {
                state.Passwords[app.ClientId + "/" + user.UserName] = newPassword;
                Save();
            }
            await UserToken(ctx, app, user);
        }

        /// <summary>The structure of the device token's app.</summary>
        public async Task AppStructure(HttpContext ctx)
        {
            AppData app = DeviceApp(ctx);
            if (app == null)
            {
                await Fail(ctx, HttpStatusCode.Unauthorized, ResultCode.AuthenticationFailed, "Geräte Token ungültig oder abgelaufen");
                return;
            }
            await Reply(ctx, HttpStatusCode.OK, new JObject
            {
                ["ResultCode"] = (int)ResultCode.OK,
                ["Message"] = "ok",
                ["Data"] = JToken.Parse(Resolve(ctx, (app.Structure ?? new JObject()).ToString(Formatting.None)))
            });
        }

        /// <summary>
        /// Multipart with AppName, AppVersion, OS, ErrorFileType and a file part named ""; stored as
        /// uploads/TIME_RANDOM_APPNAME_APPVERSION_OS_ERRORFILETYPE_FILENAME.
        /// </summary>
        public async Task UploadErrorFile(HttpContext ctx)
        {
            if (DeviceApp(ctx) == null)
            {
                await Fail(ctx, HttpStatusCode.Unauthorized, ResultCode.AuthenticationFailed, "Geräte Token ungültig oder abgelaufen");
                return;
            }
            IFormCollection form = ctx.Request.HasFormContentType ? await ctx.Request.ReadFormAsync() : null;
            IFormFile file = form?.Files.FirstOrDefault();
            if (file == null)
            {
                await Fail(ctx, HttpStatusCode.BadRequest, ResultCode.InvalidRequest, "Es wurde keine Datei gesendet");
                return;
            }
            string[] parts = { form["AppName"], form["AppVersion"], form["OS"], form["ErrorFileType"], file.FileName };
            string stored = DateTime.UtcNow.ToString("yyyyMMddHHmmssfff") + "_" + NewSecret().Substring(0, 8) + string.Concat(parts.Select(p => "_" + (p ?? "").Split('/', '\\').Last()));
            Directory.CreateDirectory(uploadFolder);
            using (FileStream target = File.Create(Path.Combine(uploadFolder, stored)))
            {
                await file.CopyToAsync(target);
            }
            await Reply(ctx, HttpStatusCode.OK, new JObject { ["ResultCode"] = (int)ResultCode.OK, ["Message"] = "ok" });
        }

        /// <summary>JSON_NotificationRequest with the user token of an Admin (2) or SuperAdmin (1).</summary>
        public async Task SendNotification(HttpContext ctx)
        {
            JwtSecurityToken jwt = UserJwt(ctx);
            if (jwt == null)
            {
                await Fail(ctx, HttpStatusCode.Unauthorized, ResultCode.AuthenticationFailed, "Benutzer Token ungültig oder abgelaufen");
                return;
            }
            int role = jwt.Claims.Where(x => x.Type == "scopes")
                .Select(x => { try { return (int?)JObject.Parse(x.Value).SelectToken("Token.role"); } catch (JsonException) { return null; } })
                .FirstOrDefault(x => x != null) ?? -1;
            if (role != 1 && role != 2)
            {
                await Fail(ctx, HttpStatusCode.Forbidden, ResultCode.AuthenticationFailed, "Der Benutzer ist nicht berechtigt");
                return;
            }
            JObject request;
            try
            {
                request = JObject.Parse(await new StreamReader(ctx.Request.Body, Encoding.UTF8).ReadToEndAsync());
            }
            catch (JsonException)
            {
                await Fail(ctx, HttpStatusCode.BadRequest, ResultCode.InvalidRequest, "Die Anfrage ist kein gültiges JSON");
                return;
            }
            string title = (string)request.GetValue("Title", StringComparison.OrdinalIgnoreCase);
            string message = (string)request.GetValue("Message", StringComparison.OrdinalIgnoreCase);
            List<string> groups = (request.GetValue("Groups", StringComparison.OrdinalIgnoreCase) as JArray)?
                .Select(x => (string)x).Where(x => !string.IsNullOrEmpty(x)).Distinct().ToList();
            string termination = (string)request.GetValue("TerminationDate", StringComparison.OrdinalIgnoreCase);
            long terminationMs = 0;
            if (string.IsNullOrEmpty(title) || string.IsNullOrEmpty(message) || groups == null || groups.Count == 0
                || (!string.IsNullOrEmpty(termination) && !long.TryParse(termination, out terminationMs)))
            {
                await Fail(ctx, HttpStatusCode.BadRequest, ResultCode.InvalidRequest, "Titel, Nachricht und Gruppen sind erforderlich; TerminationDate in Millisekunden seit 1970");
                return;
            }
            string appId = jwt.Audiences.FirstOrDefault();
            // A message ends at its TerminationDate only where the app's structure offers one.
            bool terminates = (bool?)data.Apps.FirstOrDefault(x => x.ClientId == appId)?.Structure?["PushNotificationTermination"] == true;
            lock (gate)
            {
                state.Notifications.Add(new Notification
                {
                    App = appId,
                    SentBy = jwt.Subject,
                    Title = title,
                    Message = message,
                    Groups = groups,
                    Sent = NowMs(),
                    TerminationDate = string.IsNullOrEmpty(termination) || !terminates ? null : terminationMs
                });
                Save();
            }
            await Reply(ctx, HttpStatusCode.OK, new JObject { ["ResultCode"] = (int)ResultCode.OK, ["Message"] = "ok" });
        }

        /// <summary>HTML list of a group's messages that have not terminated, newest first.</summary>
        public async Task NotificationMessages(HttpContext ctx)
        {
            AppData app = DeviceApp(ctx);
            string group = ctx.Request.Query["GroupName"].ToString();
            if (app == null)
            {
                await Html(ctx, HttpStatusCode.Unauthorized, "Nicht berechtigt", "<p>Geräte Token ungültig oder abgelaufen</p>");
                return;
            }
            if (string.IsNullOrEmpty(group))
            {
                await Html(ctx, HttpStatusCode.BadRequest, "Keine Gruppe", "<p>GroupName fehlt</p>");
                return;
            }
            List<Notification> list;
            long now = NowMs();
            lock (gate)
            {
                list = state.Notifications
                    .Where(x => x.App == app.ClientId && x.Groups.Contains(group) && (x.TerminationDate == null || x.TerminationDate > now))
                    .OrderByDescending(x => x.Sent).ToList();
            }
            string groupTitle = (string)(app.Structure?.SelectToken("AppMenu.PushGroups") as JArray)?
                .FirstOrDefault(x => (string)x["PushGroup"] == group)?["Title"] ?? group;
            StringBuilder body = new StringBuilder();
            if (list.Count == 0)
            {
                body.Append("<p>Keine Mitteilungen</p>");
            }
            foreach (Notification n in list)
            {
                body.Append("<div class=\"message\"><h2>").Append(WebUtility.HtmlEncode(n.Title)).Append("</h2><p>")
                    .Append(WebUtility.HtmlEncode(n.Message)).Append("</p><small>")
                    .Append(DateTimeOffset.FromUnixTimeMilliseconds(n.Sent).LocalDateTime.ToString("dd.MM.yyyy HH:mm")).Append("</small></div>");
            }
            await Html(ctx, HttpStatusCode.OK, "Mitteilungen " + groupTitle, body.ToString());
        }

        /// <summary>The small pages the structure's URLs point at.</summary>
        public async Task Page(HttpContext ctx, string name)
        {
            PageData page = data.Pages?.FirstOrDefault(x => string.Equals(x.Key, name, StringComparison.OrdinalIgnoreCase)).Value;
            if (page == null)
            {
                await Html(ctx, HttpStatusCode.NotFound, "Nicht gefunden", "<p>Seite " + WebUtility.HtmlEncode(name) + " gibt es nicht</p>");
                return;
            }
            await Html(ctx, HttpStatusCode.OK, page.Title, "<p>" + WebUtility.HtmlEncode(page.Text) + "</p>");
        }

        // ---------- tokens ----------

        async Task UserToken(HttpContext ctx, AppData app, UserData user)
        {
            JObject scope = new JObject
            {
                ["Token"] = new JObject { ["lizenz"] = user.Lizenz ?? "", ["company"] = user.Company, ["role"] = user.Role },
                ["PushGroups"] = user.PushGroups ?? new JArray(),
                ["Cookies"] = user.Cookies ?? new JArray()
            };
            DateTime now = DateTime.UtcNow;
            JwtSecurityToken jwt = new JwtSecurityToken(Issuer, app.ClientId,
                new[] { new Claim("sub", user.UserName), new Claim("name", user.UserName), new Claim("scopes", Resolve(ctx, scope.ToString(Formatting.None))) },
                now, now.AddSeconds(expiresIn), new SigningCredentials(key, SecurityAlgorithms.HmacSha256));
            string refresh = NewSecret();
            lock (gate)
            {
                state.RefreshTokens[refresh] = new Grant { App = app.ClientId, User = user.UserName };
                Save();
            }
            await Reply(ctx, HttpStatusCode.OK, new JObject
            {
                ["access_token"] = jwtHandler.WriteToken(jwt),
                ["token_type"] = "Bearer",
                ["expires_in"] = expiresIn,
                ["refresh_token"] = refresh
            });
        }

        /// <summary>The signed, unexpired user JWT from the Authorization header, or null.</summary>
        JwtSecurityToken UserJwt(HttpContext ctx)
        {
            string token = BearerValue(ctx);
            if (token == null)
            {
                return null;
            }
            try
            {
                jwtHandler.ValidateToken(token, new TokenValidationParameters
                {
                    ValidIssuer = Issuer,
                    ValidAudiences = data.Apps.Select(x => x.ClientId),
                    IssuerSigningKey = key,
                    ClockSkew = TimeSpan.Zero
                }, out SecurityToken validated);
                return validated as JwtSecurityToken;
            }
            catch (Exception e) when (e is SecurityTokenException || e is ArgumentException)
            {
                return null;
            }
        }

        /// <summary>The app of the unexpired device token in the Authorization header, or null.</summary>
        AppData DeviceApp(HttpContext ctx)
        {
            string token = BearerValue(ctx);
            Grant grant = null;
            lock (gate)
            {
                if (token == null || !state.DeviceTokens.TryGetValue(token, out grant) || grant.Expires < NowMs())
                {
                    return null;
                }
            }
            return data.Apps.FirstOrDefault(x => x.ClientId == grant.App);
        }

        /// <summary>"Bearer abc" gives "abc"; a value with no scheme is taken whole.</summary>
        static string BearerValue(HttpContext ctx)
        {
            string header = ctx.Request.Headers.Authorization.ToString().Trim();
            if (header.Length == 0)
            {
                return null;
            }
            int space = header.IndexOf(' ');
            string value = space < 0 ? header : header.Substring(space + 1).Trim();
            return value.Length == 0 ? null : value;
        }

        // ---------- data ----------

        AppData FindApp(Dictionary<string, string> form)
        {
            string id = Get(form, "client_id"), secret = Get(form, "client_secret");
            return data.Apps.FirstOrDefault(x => x.ClientId == id && x.ClientSecret == secret && id != null);
        }

        static UserData FindUser(AppData app, string name)
        {
            return name == null ? null : app.Users.FirstOrDefault(x => x.UserName == name);
        }

        string PasswordOf(AppData app, UserData user)
        {
            lock (gate)
            {
                return state.Passwords.TryGetValue(app.ClientId + "/" + user.UserName, out string changed) ? changed : user.Password;
            }
        }

        /// <summary>A stored password change clears the due flag of the data file.</summary>
        bool PasswordChangeDue(AppData app, UserData user)
        {
            lock (gate)
            {
                return user.PasswordChangeDue && !state.Passwords.ContainsKey(app.ClientId + "/" + user.UserName);
            }
        }

        /// <summary>Caller holds the lock (or is the constructor).</summary>
        void Save()
        {
            File.WriteAllText(stateFile, JsonConvert.SerializeObject(state, Formatting.Indented));
        }

        // ---------- helpers ----------

        /// <summary>
        /// The client sends k=v&amp;... without URL encoding, so the raw body is split on &amp; and
        /// the first =. A value that carries %XX escapes is taken as URL-encoded and decoded.
        /// </summary>
        static async Task<Dictionary<string, string>> ReadForm(HttpContext ctx)
        {
            string body = await new StreamReader(ctx.Request.Body, Encoding.UTF8).ReadToEndAsync();
            Dictionary<string, string> form = new Dictionary<string, string>();
            foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string name = eq < 0 ? pair : pair.Substring(0, eq);
                string value = eq < 0 ? "" : pair.Substring(eq + 1);
                form[Decode(name)] = Decode(value);
            }
            return form;
        }

        static string Decode(string raw)
        {
            return Regex.IsMatch(raw, "%[0-9A-Fa-f]{2}") ? Uri.UnescapeDataString(raw.Replace('+', ' ')) : raw;
        }

        static string Get(Dictionary<string, string> form, string name)
        {
            return form.TryGetValue(name, out string value) ? value : null;
        }

        /// <summary>Replaces "{server}" with the address the request came to, e.g. http://127.0.0.1:5080.</summary>
        static string Resolve(HttpContext ctx, string text)
        {
            return text.Replace("{server}", ctx.Request.Scheme + "://" + ctx.Request.Host);
        }

        static string NewSecret()
        {
            return Convert.ToHexString(RandomNumberGenerator.GetBytes(24)).ToLowerInvariant();
        }

        static long NowMs()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        static Task Fail(HttpContext ctx, HttpStatusCode status, ResultCode code, string message)
        {
            return Reply(ctx, status, new JObject { ["ResultCode"] = (int)code, ["Message"] = message });
        }

        static Task Reply(HttpContext ctx, HttpStatusCode status, JObject body)
        {
            ctx.Response.StatusCode = (int)status;
            ctx.Response.ContentType = "application/json; charset=utf-8";
            return ctx.Response.WriteAsync(body.ToString(Formatting.None));
        }

        static Task Html(HttpContext ctx, HttpStatusCode status, string title, string body)
        {
            ctx.Response.StatusCode = (int)status;
            ctx.Response.ContentType = "text/html; charset=utf-8";
            string t = WebUtility.HtmlEncode(title);
            return ctx.Response.WriteAsync("<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>" + t + "</title></head><body><h1>" + t + "</h1>" + body + "</body></html>");
        }
    }
}
