using System;
using caltaVo;
using caltaVo.utils;
using Xamarin.Forms;

namespace valreTo.Droid
{
    public class App : Application
    {
        /// <summary>
        /// Intent extra naming the sign-in and content server (e.g. "http://127.0.0.1:5080"); a
        /// start from the home screen has none, so the server set in CaltaVoSettings is used.
        /// </summary>
        public const string ServerExtra = "server";

        public App(string server)
        {
            string authServerBase = string.IsNullOrEmpty(server) ? string.Empty : server.TrimEnd('/') + "/zalnolixAppUser";
            CaltaVo.Initialize("valreTo", "valreTo-secret", CaltaVoSettings.IsLiveStatic, useAuthService: true, authServerBase: authServerBase);
            MainPage = CaltaVo.RootPage;
            CaltaVo.AddLanguage(ZalnolixLanguage.German);
            CaltaVo.AddLanguage(ZalnolixLanguage.English);

            Page page;
            try
            {
                page = CaltaVo.GetAppWebPage();
            }
            catch (Exception)
            {
                // No app structure is saved yet.
                page = CaltaVo.GetAppLoadingPage();
            }
            CaltaVo.ActivateMainPage(page);
        }
    }
}
