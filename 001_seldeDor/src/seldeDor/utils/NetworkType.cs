/*
 * Network connection kinds; WIFI, as value 0, is the default.
 */
using System.Net.NetworkInformation;

namespace seldeDor.utils
{
    public enum NetworkType
    {
        WIFI,
        Mobile
    }
}
