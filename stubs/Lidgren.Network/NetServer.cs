// A small stand-in for the Lidgren.Network library, written from CagedMath's callers
// (MultiplayerLobbyScreen, MultiplayerGame). Only the members they use are here.
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Lidgren.Network
{
    /// <summary>
    /// Listens on the configured TCP port. A client's hail arrives as ConnectionApproval; the server may
    /// answer that connection before approving it; once approved, its Data messages arrive and its
    /// disconnection arrives as StatusChanged.
    /// </summary>
    public class NetServer : NetPeer
    {
        private readonly List<NetConnection> connections = new List<NetConnection>();
        private TcpListener listener;

        public NetServer(NetPeerConfiguration config)
            : base(config)
        {
        }

        public override void Start()
        {
            listener = new TcpListener(IPAddress.Any, Configuration.Port);
            listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            listener.Start();
            base.Start();

            TcpListener accepting = listener;
            Thread thread = new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        Socket socket = accepting.AcceptSocket();
                        NetConnection connection = new NetConnection(this, NetConnectionStatus.InitiatedConnect);
                        lock (connections)
                            connections.Add(connection);
                        connection.Run(() => socket, null);
                    }
                }
                catch (SocketException) { }
                catch (System.ObjectDisposedException) { }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        public void SendMessage(NetOutgoingMessage msg, NetConnection recipient, NetDeliveryMethod method)
        {
            recipient.Send(NetConnection.Data, msg.GetBytes());
        }

        /// <summary>
        /// Stops listening and closes every connection after what was already sent to it.
        /// </summary>
        public void Shutdown(string bye)
        {
            Status = NetPeerStatus.NotRunning;
            listener.Stop();
            lock (connections)
                foreach (NetConnection connection in connections)
                    connection.Close();
        }

        internal override void Received(NetConnection connection, byte kind, byte[] data)
        {
            if (kind == NetConnection.Hail)
            {
                connection.Status = NetConnectionStatus.RespondedAwaitingApproval;
                if (Configuration.IsMessageTypeEnabled(NetIncomingMessageType.ConnectionApproval))
                    Enqueue(NetIncomingMessageType.ConnectionApproval, connection, data);
                else
                    connection.Approve();
            }
            else if (kind == NetConnection.Data && connection.Status == NetConnectionStatus.Connected)
                Enqueue(NetIncomingMessageType.Data, connection, data);
        }

        internal override void Closed(NetConnection connection, NetConnectionStatus before)
        {
            lock (connections)
                connections.Remove(connection);
            // Only an approved client was ever in; one that was never let in leaves without a word.
            if (before == NetConnectionStatus.Connected || before == NetConnectionStatus.Disconnecting)
                Enqueue(NetIncomingMessageType.StatusChanged, connection, new byte[0]);
        }
    }
}
