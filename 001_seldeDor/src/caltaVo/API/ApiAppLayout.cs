/*
 * Builds and updates a RootPage: its side menu, language selection and info page, and the main
 * detail page it shows. UI changes are posted to the main thread through
 * MainThread.BeginInvokeOnMainThread. The final AddRootPageItem overload also blocks the calling
 * thread on a SemaphoreSlim until the main-thread add has run, so the caller sees the result and
 * any exception in order. The AddRootPageItem overloads chain from a single item to a single-item
 * group to that final overload. All of them report problems into a shared StringBuilder that is
 * created on demand. CreateSingleHeaderItem and CreateSideMenuItem build the objects the other
 * methods add.
 */
using caltaVo.utils;
using seldeDor.DependencyServices;
using seldeDor.ErrorManagment;
using seldeDor.JSON;
using seldeDor.utils;
using System;
using System.Linq;
using System.Text;
using System.Threading;
using Xamarin.Essentials;
using Xamarin.Forms;
using caltaVo.Resources.layout.util;
using caltaVo.Resources.layout.pages;
using seldeDor.Resources.layout.pages;
using caltaVo;
using caltaVo.Resources;

namespace caltaVo.API
{
    internal static class ApiAppLayout
    {
        /// <summary>
        /// Ändert die Main Page der Applikation
        /// </summary>
        /// <param name="rootPage"></param>
        /// <param name="welcomePage"></param>
        public static void ActivateMainPage(RootPage rootPage, Page welcomePage)
        {
            // The whole swap runs on the main thread because it replaces the RootPage detail and
            // changes the side menu state.
            MainThread.BeginInvokeOnMainThread(new Action(() =>
            {
                var navigationPage = new NavigationPage(welcomePage);
                // Bar colors are copied from CaltaVo.Settings.Colors when the action runs, so a
                // later color change does not restyle this NavigationPage.
                navigationPage.BarBackgroundColor = CaltaVo.Settings.Colors.MainColor;
                navigationPage.BarTextColor = CaltaVo.Settings.Colors.FifthColor;
                rootPage.Detail = navigationPage;
                rootPage.AcitvateSideMenu();
                // A separate main-thread post queues the replay behind the current action, so a
                // push notification opened before the main page existed is delivered only after
                // the detail page and side menu are in place.
                MainThread.BeginInvokeOnMainThread(new Action(() => ApiAppPush.ThrowLastRegistered()));
            }));

        }

        /// <summary>
        /// Fügt Sprachauswahl hinzu. Gibt es nur eine Sprache, wird die Sprachauswahl deaktiviert
        /// </summary>
        /// <param name="rootPage"></param>
        /// <param name="language"></param>
        public static void AddLanguage(RootPage rootPage, ZalnolixLanguage language)
        {
            // A null language changes nothing. A language with an empty name is not added, but the
            // selection state is still recomputed from the current list.
            if (language != null)
            {
                if (!String.IsNullOrEmpty(language.Name))
                {
                    rootPage.Languages.Add(language);
                }

                // Selection is shown only when at least two languages are registered. For example,
                // after the first add Count is 1 and selection is deactivated; after the second
                // add it is activated.
                if (rootPage.Languages.Count > 1)
                {
                    rootPage.ActivateLanguageSelection();
                }
                else
                {
                    rootPage.DeActivateLanguageSelection();
                }

            }
        }

        /// <summary>
        /// Erstellt eine Gruppe mit einem einzelnen Item, deren Titel dem Item folgt
        /// </summary>
        /// <param name="item"></param>
        /// <param name="color"></param>
        /// <returns></returns>
        public static ZalnolixSideMenuGroup CreateSingleHeaderItem(ZalnolixSideMenuItem item, Color color)
        {
            // The group copies title and icon from the item at creation time and holds the item
            // itself as its single entry.
            var headerGroup = new ZalnolixSideMenuGroup()
            {
                Item = item,
                Title = item.Title,
                Icon = item.Icon,
                Color = color
            };

            // Only Title is kept in sync afterwards, so a later Icon change on the item does not
            // reach the group. The handler keeps headerGroup referenced for as long as the item
            // lives.
            item.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == "Title")
                {
                    headerGroup.Title = item.Title;
                }
            };

            return headerGroup;
        }

        /// <summary>
        /// Erstellt ein Side Menu Item aus einem JSON Item
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static ZalnolixSideMenuItem CreateSideMenuItem(JSON_AppSideMenuItem item)
        {
            // WebID carries the JSON ID so GetAppWebPage can later match start-page items and push
            // groups to this entry. The page is a web view whose URI gets the OS parameter added
            // by ZalnolixLinkBuilder.
            return new ZalnolixSideMenuItem()
            {
                Icon = ApiAppUtil.GetImageSourceString(item.Icon),
                Title = item.Name,
                WebID = item.ID,
                Page = new HypridWebViewPage()
                {
                    Title = item.Name,
                    Uri = ZalnolixLinkBuilder.AddOSParameter(item.URL)
                }
            };
        }

        /// <summary>
        /// Wraps a single item in its own header group and forwards it. A null item only adds a
        /// message to error.
        /// </summary>
        public static void AddRootPageItem(RootPage rootPage, ZalnolixSideMenuItem item, Color color, ref StringBuilder error)
        {
            // error is created on demand, so the caller receives a builder even if it passed null.
            if (error == null) error = new StringBuilder();

            if (item != null)
            {
                var headerGroup = CreateSingleHeaderItem(item, color);
                AddRootPageItem(rootPage, headerGroup, color, ref error);
                return;
            }

            error.AppendFormat("Bei der Übergebenen Variable handelt es sich um einen Null Wert", "CaltaVo", "AddRootPageItem");
            error.AppendLine();
        }

        /// <summary>
        /// Forwards a group as a normal, non-header entry. A null group only adds a message to
        /// error.
        /// </summary>
        public static void AddRootPageItem(RootPage rootPage, ZalnolixSideMenuGroup item, Color color, ref StringBuilder error)
        {
            if (error == null) error = new StringBuilder();

            if (item != null)
            {
                AddRootPageItem(rootPage, item, false, color, ref error);
                return;
            }

            error.AppendFormat("Bei der Übergebenen Variable handelt es sich um einen Null Wert", "CaltaVo", "AddRootPageItem");
            error.AppendLine();
        }

        public static void AddRootPageItem(RootPage rootPage, ZalnolixSideMenuGroup item, bool isHeaderItem, Color color, ref StringBuilder error)
        {
            try
            {
                if (item != null)
                {
                    // Duplicates are detected by Title alone and are reported without being added.
                    // This check runs on the calling thread against the menu as it is at that
                    // moment.
                    if (rootPage.SideMenu.MenuItems.Where(x => x.Title == item.Title).Any())
                    {
                        if (error == null) error = new StringBuilder();

                        error.AppendFormat("{0} {1}, Das Item {2} ist bereits vorhanden", "CaltaVo", "AddRootPageItem", item.Title);
                        error.AppendLine();
                    }
                    else
                    {
                        // The color passed in overrides any color the group already had.
                        item.Color = color;

                        // The semaphore starts at zero, so the Wait below blocks the caller until
                        // the main-thread action releases it.
                        SemaphoreSlim slim = new SemaphoreSlim(0);
                        // Carries an exception from the main-thread action back to the caller's
                        // thread.
                        Exception addException = null;
                        MainThread.BeginInvokeOnMainThread(new Action(() =>
                        {
                            try
                            {
                                if (isHeaderItem)
                                {
                                    rootPage.SideMenu.AddHeaderItem(item);
                                }
                                else
                                {
                                    rootPage.SideMenu.AddItem(item);
                                }
                                slim.Release();
                            }
                            catch (Exception e)
                            {
                                addException = e;
                            }
                            finally
                            {
                                // Released in finally so the caller is woken even when the add
                                // throws; the exception is then thrown on the caller's thread.
                                slim.Release();
                            }
                        }));
                        // The calling thread waits here until the add has run on the main thread.
                        slim.Wait();
                        // Rethrowing here sends a failed add into the catch below, so it ends up
                        // in error and in the log.
                        if (addException != null)
                            throw addException;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors from the duplicate check, the add or the wait are all reported into error
                // and logged.
                if (error == null) error = new StringBuilder();

                error.Append(ex.Message);
                error.AppendLine();
                ZalnolixTemplate_Logger.Log(LogLevel.ErrorLog, ex);
            }
        }

        /// <summary>
        /// Erstellt die Info Page und fügt sie dem Side Menu hinzu
        /// </summary>
        public static InfoPage SetInfoPage(RootPage rootPage, Page privacyPage, Page impressumPage, string image, Page kontaktPage, Color textColor, Color sideMenuColor)
        {
            // The info page gets a fixed title, the given image and text color, and the three
            // linked pages.
            var infoPage = new InfoPage()
            {
                Title = "Info",
                Image = image,
                TextColor = textColor
            };
            infoPage.PrivacyPage = privacyPage;
            infoPage.ImpressumPage = impressumPage;
            infoPage.KontaktPage = kontaktPage;

            // License entries for the libraries in use; the Android support entry is added only
            // when running on Android.
            infoPage.AddLizenz(NuGet_Lizenzen.GetEssentials());
            infoPage.AddLizenz(NuGet_Lizenzen.GetNewtonsoftJson());
            infoPage.AddLizenz(NuGet_Lizenzen.GetSqliteNet());
            infoPage.AddLizenz(NuGet_Lizenzen.GetZXingNetMobile());

            if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                infoPage.AddLizenz(NuGet_Lizenzen.GetAndroidSupportComponents());
            }

            // The info entry is wrapped in its own header group with an embedded icon and
            // sideMenuColor.
            var menuItem_Info = CreateSingleHeaderItem(new ZalnolixSideMenuItem()
            {
                Icon = EmbeddedResources.GetEmbeddedImage("tabbar_infocircle_black.png"),
                Title = "Info",
                Page = infoPage
            }, sideMenuColor);

            // InfoItem is assigned on the main thread without waiting, so the method can return
            // before the menu shows the info entry.
            MainThread.BeginInvokeOnMainThread(new Action(() =>
            {
                rootPage.SideMenu.InfoItem = menuItem_Info;
            }));

            return infoPage;
        }

        /// <summary>
        /// Erstellt die Info Page aus den übergebenen Links
        /// </summary>
        public static InfoPage SetInfoPage(RootPage rootPage, string uri_privacy, string uri_impressum, string image, string uri_kontakt, Color textColor, Color sideMenuColor)
        {
            // The privacy and imprint pages are created even for empty URIs; only the contact page
            // is optional.
            var privacyPage = new HypridWebViewPage()
            {
                Uri = uri_privacy,
                IsLocalFile = false
            };
            var impressumPage = new HypridWebViewPage()
            {
                Uri = uri_impressum,
                IsLocalFile = false
            };

            Page kontaktPage = null;
            // A null or empty contact link leaves kontaktPage null, and it is passed on as null.
            if (!string.IsNullOrEmpty(uri_kontakt))
            {
                kontaktPage = new HypridWebViewPage()
                {
                    Uri = uri_kontakt,
                    IsLocalFile = false
                };
            }

            return SetInfoPage(rootPage, privacyPage, impressumPage, image, kontaktPage, textColor, sideMenuColor);
        }
    }
}
