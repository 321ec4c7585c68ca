using caltaVo.utils;
using seldeDor.Resources.layout.pages;
using Xamarin.Essentials;

namespace caltaVo.API
{
    /// <summary>
    /// Small helpers for images, login navigation and platform checks.
    /// </summary>
    internal static class ApiAppUtil
    {
        /// <summary>
        /// Ermittelt die Bildquelle einer Bildangabe
        /// </summary>
        /// <param name="image">Eingabeobjekt bspw. aus dem JSON</param>
        /// <returns>Bildquelle des Bildes als string</returns>
        public static string GetImageSourceString(string image)
        {
            // A URL is used as given; an embedded image name is resolved; anything else is
            // returned unchanged.
            if (image.IsURL())
            {
                return image;
            }
            else if (caltaVo.Resources.EmbeddedResources.IsEmbeddedImage(image))
            {
                return caltaVo.Resources.EmbeddedResources.GetEmbeddedImage(image);
            }

            return image;
        }

        /// <summary>
        /// Shows login Page
        /// </summary>
        /// <param name="rootPage"></param>
        public static void ShowLoginPage(RootPage rootPage)
        {
            // Navigates only when a navigation page and a login page exist; LoginItem itself must
            // not be null.
            if (rootPage.NavigationPage != null && rootPage.SideMenu.LoginItem.Item.Page != null)
            {
                rootPage.NavigationPage.PushAsync(rootPage.SideMenu.LoginItem.Item.Page);
            }
        }


        /// <summary>
        /// Checkt ob die Plattform des Devices bekannt ist
        /// </summary>
        /// <returns></returns>
        public static bool IsKnownDevice()
        {
            if (DeviceInfo.Platform == DevicePlatform.Unknown)
            {
                return false;
            }
            return true;
        }

    }
}
