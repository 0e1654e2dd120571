// A small stand-in for the Lidgren.Network library, written from CagedMath's callers
// (MultiplayerLobbyScreen, MultiplayerGame). Only the members they use are here.
using System.Net.Sockets;

namespace Lidgren.Network
{
    /// <summary>
    /// Connects to a NetServer and sends its hail. The server's Data messages arrive even before the
    /// approval; the approval and the end of the connection arrive as StatusChanged.
    /// </summary>
    public class NetClient : NetPeer
    {
        private NetConnection serverConnection;

        public NetClient(NetPeerConfiguration config)
            : base(config)
        {
        }

        /// <summary>
        /// Starts connecting in the background and returns at once.
        /// </summary>
        public NetConnection Connect(string host, int port, NetOutgoingMessage hailMessage)
        {
            serverConnection = new NetConnection(this, NetConnectionStatus.InitiatedConnect);
            serverConnection.Run(() =>
            {
                TcpClient tcp = new TcpClient();
                tcp.Connect(host, port);
                return tcp.Client;
            }, hailMessage.GetBytes());
            return serverConnection;
        }

        public void SendMessage(NetOutgoingMessage msg, NetDeliveryMethod method)
        {
            serverConnection.Send(NetConnection.Data, msg.GetBytes());
        }

        public void SendMessage(NetOutgoingMessage msg, NetDeliveryMethod method, int sequenceChannel)
        {
            SendMessage(msg, method);
        }

        /// <summary>
        /// Closes the connection to the server after what was already sent.
        /// </summary>
        public void Disconnect(string byeMessage)
        {
            if (serverConnection != null)
                serverConnection.Close();
        }

        internal override void Received(NetConnection connection, byte kind, byte[] data)
        {
            if (kind == NetConnection.Approved)
            {
                connection.Status = NetConnectionStatus.Connected;
                Enqueue(NetIncomingMessageType.StatusChanged, connection, new byte[0]);
            }
            else if (kind == NetConnection.Data)
                Enqueue(NetIncomingMessageType.Data, connection, data);
        }

        internal override void Closed(NetConnection connection, NetConnectionStatus before)
        {
            Enqueue(NetIncomingMessageType.StatusChanged, connection, new byte[0]);
        }
    }
}
