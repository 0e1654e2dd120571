// A small stand-in for the Lidgren.Network library, written from CagedMath's callers
// (MultiplayerLobbyScreen, MultiplayerGame). Only the members they use are here.
using System.Collections.Generic;

namespace Lidgren.Network
{
    /// <summary>
    /// Settings of a NetServer or NetClient. The timing settings are kept but not needed: TCP itself
    /// notices a closed peer.
    /// </summary>
    public class NetPeerConfiguration
    {
        private readonly HashSet<NetIncomingMessageType> enabled = new HashSet<NetIncomingMessageType>();

        /// <summary>
        /// The application identifier is not checked: only CagedMath uses this stand-in.
        /// </summary>
        public NetPeerConfiguration(string appIdentifier)
        {
        }

        /// <summary>Port the server listens on.</summary>
        public int Port { get; set; }

        public int MaximumConnections { get; set; }

        public float ConnectionTimeout { get; set; }

        public float PingFrequency { get; set; }

        public float KeepAliveDelay { get; set; }

        /// <summary>
        /// With ConnectionApproval enabled a client's hail is handed to the server as a ConnectionApproval
        /// message; otherwise the client is approved at once.
        /// </summary>
        public void EnableMessageType(NetIncomingMessageType type)
        {
            enabled.Add(type);
        }

        internal bool IsMessageTypeEnabled(NetIncomingMessageType type)
        {
            return enabled.Contains(type);
        }
    }
}
