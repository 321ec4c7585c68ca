/*
 * Contract reporting whether internet is available and which network types are connected.
 */
using seldeDor.utils;
using System.Collections.Generic;

namespace seldeDor.Connection.Network
{
    public interface INetworkManager
    {
        bool InternetAvailable { get; }

        List<NetworkType> ConnectionType { get; }
    }
}
