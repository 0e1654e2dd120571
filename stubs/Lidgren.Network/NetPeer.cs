// A small stand-in for the Lidgren.Network library, written from CagedMath's callers
// (MultiplayerLobbyScreen, MultiplayerGame). Only the members they use are here.
using System.Collections.Concurrent;

namespace Lidgren.Network
{
    /// <summary>
    /// What NetServer and NetClient share: the configuration, the status and the queue of received
    /// messages that ReadMessage empties.
    /// </summary>
    public abstract class NetPeer
    {
        private readonly ConcurrentQueue<NetIncomingMessage> received = new ConcurrentQueue<NetIncomingMessage>();

        protected NetPeer(NetPeerConfiguration config)
        {
            Configuration = config;
            Status = NetPeerStatus.NotRunning;
        }

        protected NetPeerConfiguration Configuration { get; private set; }

        public NetPeerStatus Status { get; protected set; }

        public virtual void Start()
        {
            Status = NetPeerStatus.Running;
        }

        public NetOutgoingMessage CreateMessage()
        {
            return new NetOutgoingMessage();
        }

        /// <summary>
        /// Returns the next received message, or null when none is waiting. Never blocks.
        /// </summary>
        public NetIncomingMessage ReadMessage()
        {
            NetIncomingMessage message;
            return received.TryDequeue(out message) ? message : null;
        }

        internal void Enqueue(NetIncomingMessageType type, NetConnection sender, byte[] data)
        {
            received.Enqueue(new NetIncomingMessage(type, sender, data));
        }

        /// <summary>A frame arrived on the connection (called on its reading thread).</summary>
        internal abstract void Received(NetConnection connection, byte kind, byte[] data);

        /// <summary>The connection has closed; before is its status until then.</summary>
        internal abstract void Closed(NetConnection connection, NetConnectionStatus before);
    }
}
