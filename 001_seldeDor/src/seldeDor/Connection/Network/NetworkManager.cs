/*
 * Reports connectivity through the Xamarin.Essentials Connectivity API: whether internet counts as
 * available, and which of the WiFi and cellular profiles are active.
 */
using seldeDor.utils;
using caltaVo.API;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;

namespace seldeDor.Connection.Network
{
    /// <summary>
    /// Internally used network manager
    /// </summary>
    public class NetworkManager : NotifyPropertyChanged, INetworkManager
    {
        /// <summary>
        /// Check if internet is available
        /// </summary>
        public bool InternetAvailable
        {
            get
            {
                // Only a device for which ApiAppUtil.IsKnownDevice is true is checked; any other
                // falls through and is reported as connected.
                if (ApiAppUtil.IsKnownDevice())
                {
                    // Every access level other than None, such as Local or ConstrainedInternet,
                    // counts as available.
                    if (Connectivity.NetworkAccess == NetworkAccess.None)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// get the current internet connection type
        /// </summary>
        public List<NetworkType> ConnectionType
        {
            get
            {
                List<NetworkType> list = new List<NetworkType>();
                var profiles = Connectivity.ConnectionProfiles;
                // Other profiles, such as Ethernet, are ignored, so the list can be empty while
                // connected; with both active it holds WIFI, then Mobile.
                if (profiles.Contains(ConnectionProfile.WiFi))
                {
                    list.Add(NetworkType.WIFI);
                }
                if (profiles.Contains(ConnectionProfile.Cellular))
                {
                    list.Add(NetworkType.Mobile);
                }
                return list;
            }
        }
    }
}
