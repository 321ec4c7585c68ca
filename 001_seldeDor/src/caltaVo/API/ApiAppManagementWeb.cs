/*
 * Turns the app structure stored as JSON in Xamarin.Essentials Preferences into the welcome page,
 * side menu, push groups and base settings. It also refreshes that stored structure from the
 * cloud. RealoadAppConfig, or its background variant, fetches a JSON_AppStructure and writes it
 * through SavedStruct; GetAppWebPage and SetAppBaseConfig read it back. SavedStruct is guarded by
 * a semaphore and deserializes the stored string again on every read. GetAppWebPage creates the
 * WelcomePage on the main thread and fills the side menu from the JSON items, filtered by
 * platform. It then moves the pages of referenced items onto up to six start-page tiles and
 * registers push groups by matching IDs.
 */
using caltaVo.Connection.Cloud;
using caltaVo.ErrorManagement.Exceptions;
using caltaVo.Resources;
using caltaVo.Resources.layout.pages;
using caltaVo.Resources.layout.util;
using caltaVo.utils;
using seldeDor.ErrorManagment;
using seldeDor.JSON;
using seldeDor.Resources.layout.pages;
using seldeDor.utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace caltaVo.API
{
    internal static class ApiAppManagementWeb
    {
        /// <summary>
        /// Allows only one thread at a time to read or write the stored structure.
        /// </summary>
        private static readonly SemaphoreSlim savedStructSemaphore = new SemaphoreSlim(1);

        internal static JSON_AppStructure SavedStruct
        {
            get
            {
                JSON_AppStructure returnValue = null;
                try
                {
                    savedStructSemaphore.Wait();
                    // Reads the preference key "SavedStruct", using String.Empty when the key is
                    // missing. The error output of the deserialization is discarded.
                    returnValue = JSON_AppStructure.DeSerializeJson(Xamarin.Essentials.Preferences.Get("SavedStruct", String.Empty), out _);
                }
                catch (Exception ex)
                {
                    // Any failure is logged and the getter returns null, which callers treat as no
                    // stored structure.
                    ZalnolixTemplate_Logger.Log(LogLevel.ErrorLog, ex);
                }
                finally
                {
                    savedStructSemaphore.Release();
                }

                return returnValue;
            }
            set
            {
                try
                {
                    savedStructSemaphore.Wait();
                    // Stores the JSON text of the value. A null value throws inside the try and is
                    // only logged, leaving the stored text unchanged.
                    Xamarin.Essentials.Preferences.Set("SavedStruct", value.JSONContent);

                }
                catch (Exception ex)
                {
                    ZalnolixTemplate_Logger.Log(LogLevel.ErrorLog, ex);
                }
                finally
                {
                    savedStructSemaphore.Release();
                }
            }
        }

        /// <summary>
        /// Autmoatische Generierung der WelcomePage anhand der gespeicherten Json Struktur
        /// </summary>
        /// <param name="rootPage"></param>
        /// <returns></returns>
        public static Page GetAppWebPage(RootPage rootPage, Color sideMenuColor)
        {
            Page returnValue = null;

            try
            {

                // Any platform other than Android is treated as iOS when items are filtered by
                // OSAvailability.
                var currentOS = DeviceInfo.Platform == DevicePlatform.Android ? ZalnolixOS.Android : ZalnolixOS.iOS;

                // Each SavedStruct access in this method reads and deserializes the preference
                // again.
                if (SavedStruct != null)
                {
                    string footerImage = string.Empty;
                    ObservableCollection<ZalnolixImage> headerImageList = new ObservableCollection<ZalnolixImage>();

                    if (SavedStruct.Images != null)
                    {
                        if (SavedStruct.Images.HeaderImages != null)
                        {
                            foreach (var headerImage in SavedStruct.Images.HeaderImages)
                            {
                                headerImageList.Add(new ZalnolixImage()
                                {
                                    Image = ApiAppUtil.GetImageSourceString(headerImage.Image),
                                    ImageOverlay = ApiAppUtil.GetImageSourceString(headerImage.OverlayImage)
                                });
                            }
                        }

                        if (SavedStruct.Images.FooterImage != null)
                        {
                            footerImage = ApiAppUtil.GetImageSourceString(SavedStruct.Images.FooterImage.Image);
                        }
                    }


                    // The WelcomePage is created on the main thread. The semaphore starts at zero,
                    // so this thread blocks until the page exists and the code below can assign
                    // its tile slots.
                    SemaphoreSlim slimSem = new SemaphoreSlim(0);
                    WelcomePage welcomePage = null;

                    MainThread.BeginInvokeOnMainThread(new Action(() =>
                    {
                        welcomePage = new WelcomePage()
                        {
                            HeaderImageList = headerImageList,
                            FooterImage = footerImage
                        };
                        slimSem.Release();
                    }));
                    slimSem.Wait();
                    slimSem.Dispose();

                    if (SavedStruct.AppMenu != null)
                    {
                        // Counts start-page entries in JSON order to choose slots MenuItem1 to
                        // MenuItem6.
                        int startPageItemCounter = 0;
                        // Collects every created item, both top-level and child, so start-page
                        // items and push groups can be matched to them by WebID.
                        List<ZalnolixSideMenuItem> dynamicListMenu = new List<ZalnolixSideMenuItem>();

                        var jsonItems = SavedStruct.AppMenu.SideMenuItems;
                        var jsonStartPageItems = SavedStruct.AppMenu.StartPageItem;
                        var jsonPushGroups = SavedStruct.AppMenu.PushGroups;

                        StringBuilder errorBuilder = null;

                        if (jsonItems != null)
                        {
                            foreach (var jitem in jsonItems)
                            {
                                // Only entries marked Any or the current platform are used. A
                                // skipped entry also skips its children.
                                if (jitem.OSAvailability == ZalnolixOS.Any || jitem.OSAvailability == currentOS)
                                {
                                    // Default Item ohne Items
                                    if (jitem.Items == null || jitem.Items.Count == 0)
                                    {
                                        var menuItem = ApiAppLayout.CreateSideMenuItem(jitem);
                                        dynamicListMenu.Add(menuItem);

                                        // Entries without children go through
                                        // CaltaVo.AddRootPageItem, entries with children are added
                                        // here as a group.
                                        CaltaVo.AddRootPageItem(menuItem, ref errorBuilder);
                                    }
                                    else
                                    {
                                        // A group takes its name and icon from the JSON entry;
                                        // when it has no icon, an embedded chevron image is used.
                                        var menuItemGroup = new ZalnolixSideMenuGroup()
                                        {
                                            Icon = ApiAppUtil.GetImageSourceString(jitem.Icon),
                                            Title = jitem.Name
                                        };

                                        if (string.IsNullOrEmpty(menuItemGroup.Icon))
                                        {
                                            menuItemGroup.Icon = EmbeddedResources.GetEmbeddedImage("tabbar_chevron_right_black.png");
                                        }

                                        foreach (var childjitem in jitem.Items)
                                        {
                                            // Children are filtered by platform on their own. A
                                            // group whose children are all filtered out is still
                                            // added, empty.
                                            if (childjitem.OSAvailability == ZalnolixOS.Any || childjitem.OSAvailability == currentOS)
                                            {
                                                var childMenuItem = ApiAppLayout.CreateSideMenuItem(childjitem);

                                                dynamicListMenu.Add(childMenuItem);
                                                menuItemGroup.Add(childMenuItem);
                                            }
                                        }

                                        // Groups are added directly to rootPage with
                                        // sideMenuColor, unlike childless entries.
                                        ApiAppLayout.AddRootPageItem(rootPage, menuItemGroup, sideMenuColor, ref errorBuilder);
                                    }


                                }
                            }
                        }



                        if (jsonStartPageItems != null)
                        {
                            foreach (var jstartPageItem in jsonStartPageItems)
                            {
                                // The counter advances even when no side menu item matches, so an
                                // unmatched entry leaves its slot empty. For example, if the
                                // second of three entries has no match, MenuItem2 stays null and
                                // the third fills MenuItem3. Entries after the sixth fall through
                                // the switch and are ignored.
                                startPageItemCounter++;
                                // Only the first item with the matching WebID is used.
                                var sideMenuItem = dynamicListMenu.Where(x => x.WebID == jstartPageItem.SideMenuItemID).FirstOrDefault();
                                if (sideMenuItem != null)
                                {
                                    var menuItem = new ZenmeDorMenuItem()
                                    {
                                        IsForcingReload = true,
                                        TabItem = new ZalnolixTabMenuItem()
                                        {
                                            Icon = ApiAppUtil.GetImageSourceString(jstartPageItem.Icon),
                                            Title = jstartPageItem.Name
                                        },
                                        SideItem = sideMenuItem,
                                        Page = sideMenuItem.Page
                                    };

                                    if (menuItem.Page != null)
                                    {
                                        menuItem.Page.Title = jstartPageItem.Name;
                                    }
                                    // The page moves to the start-page tile and takes the tile
                                    // name as its title; the side menu item no longer holds it.
                                    sideMenuItem.Page = null;

                                    switch (startPageItemCounter)
                                    {
                                        case 1:
                                            welcomePage.MenuItem1 = menuItem;
                                            break;
                                        case 2:
                                            welcomePage.MenuItem2 = menuItem;
                                            break;
                                        case 3:
                                            welcomePage.MenuItem3 = menuItem;
                                            break;
                                        case 4:
                                            welcomePage.MenuItem4 = menuItem;
                                            break;
                                        case 5:
                                            welcomePage.MenuItem5 = menuItem;
                                            break;
                                        case 6:
                                            welcomePage.MenuItem6 = menuItem;
                                            break;
                                    }
                                }

                            }
                        }

                        if (jsonPushGroups != null)
                        {
                            foreach (var jPushItem in jsonPushGroups)
                            {
                                // A push group whose ID matches no item gets a null Page.
                                var sideMenuItem = dynamicListMenu.Where(x => x.WebID == jPushItem.SideMenuItemID).FirstOrDefault();
                                CaltaVo.AddPushGroup(new ZalnolixPushItem(jPushItem.PushGroup)
                                {
                                    Name = jPushItem.Title,
                                    Description = jPushItem.Description,
                                    Page = sideMenuItem
                                }, ref errorBuilder);
                            }
                        }

                        // All collected messages are logged together as one entry.
                        if (errorBuilder != null)
                        {
                            ZalnolixTemplate_Logger.Log(LogLevel.ErrorLog, errorBuilder.ToString(), null);
                        }
                    }

                    // A welcome page without any start-page tile is rejected. The exception is
                    // caught below and rethrown as GetAppWebPageException.
                    if (welcomePage.MenuItem1 == null &&
                        welcomePage.MenuItem2 == null &&
                        welcomePage.MenuItem3 == null &&
                        welcomePage.MenuItem4 == null &&
                        welcomePage.MenuItem5 == null &&
                        welcomePage.MenuItem6 == null)
                    {
                        throw new Exception();
                    }


                    returnValue = welcomePage;
                }
                else
                {

                    throw new Exception("Page not Exist");
                }
            }
            catch (Exception ex)
            {

                ZalnolixTemplate_Logger.Log(LogLevel.ErrorLog, ex.Message + " " + ex.StackTrace, null);
                // Every failure, including a missing stored structure, is logged with its stack
                // trace and wrapped. Callers therefore see one exception type, with the cause as
                // the inner exception.
                throw new Exception("GetAppWebPageException", ex);
            }

            return returnValue;
        }

        public static void SetAppBaseConfig()
        {
            // Does nothing when no structure is stored or the stored one cannot be read.
            if (SavedStruct != null)
            {

                SetAppBaseConfig(SavedStruct);
            }
        }

        /// <summary>
        /// Fetches the structure for the device from the cloud. On error a ZalnolixAPIException is
        /// thrown and the stored structure is kept; on success the new one replaces it for later
        /// reads of SavedStruct.
        /// </summary>
        public static JSON_AppStructure RealoadAppConfig(ZalnolixTemplate_Cloud cloud, ZalnolixDevice device)
        {
            var data = cloud.GetAppConstruction(device, out var error);

            if (error != null)
            {
                throw new ZalnolixAPIException(error.Message);
            }

            SavedStruct = data;

            return data;
        }

        public static void RealoadAppConfigTask(ZalnolixTemplate_Cloud cloud, ZalnolixDevice device)
        {
            // Runs the reload on a thread-pool task without waiting for it; failures are only
            // logged.
            Task.Run(new Action(() =>
            {
                try
                {
                    ApiAppManagementWeb.RealoadAppConfig(cloud, device);
                }
                catch (Exception ex)
                {
                    ZalnolixTemplate_Logger.Log(LogLevel.ErrorLog, ex);
                }
            }));

        }

        private static void SetAppBaseConfig(JSON_AppStructure savedStruct)
        {
            if (savedStruct != null)
            {
                // The whole color palette is recalculated from a single hex color, and only when
                // one is given.
                if (savedStruct.HexColorValue != null)
                {
                    CaltaVo.Settings.Colors.ChangeColorAutoCalculate(Xamarin.Forms.Color.FromHex(savedStruct.HexColorValue));
                }

                CaltaVo.Settings.IsNotification_PushTerminationAllowed = savedStruct.PushNotificationTermination;

                // Side menu images are set only when the JSON provides them; otherwise the
                // previous settings stay.
                if (savedStruct.Images != null && savedStruct.Images.SideMenuImage != null)
                {
                    var image = ApiAppUtil.GetImageSourceString(savedStruct.Images.SideMenuImage.Image);
                    var imageOverlay = ApiAppUtil.GetImageSourceString(savedStruct.Images.SideMenuImage.OverlayImage);

                    CaltaVo.Settings.SideMenuImage_Background = image;
                    CaltaVo.Settings.SideMenuOverlayImage_Background = imageOverlay;
                }

                // The footer image is also used as the info page image; without it an empty string
                // is passed.
                string infoPageImage = string.Empty;
                if (savedStruct.Images != null && savedStruct.Images.FooterImage != null)
                {
                    infoPageImage = ApiAppUtil.GetImageSourceString(savedStruct.Images.FooterImage.Image);
                }

                CaltaVo.SetInfoPage(savedStruct.InfoPrivacyURI, savedStruct.InfoImpressumURI, infoPageImage, savedStruct.InfoContactLink);
            }
        }
    }
}
