// A small stand-in for the Lidgren.Network library, written from CagedMath's callers
// (MultiplayerLobbyScreen, MultiplayerGame). Only the members they use are here.
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace Lidgren.Network
{
    /// <summary>
    /// One TCP connection between a NetServer and a NetClient. Each message travels as a frame:
    /// its length (4 bytes), its kind (1 byte), then its bytes. A background thread reads the frames
    /// and hands them to the peer, which queues them for ReadMessage.
    /// </summary>
    public class NetConnection
    {
        internal const byte Hail = 0, Approved = 1, Data = 2;

        private readonly NetPeer peer;
        private readonly object sendLock = new object();
        private volatile Socket socket;
        private volatile NetConnectionStatus status;

        internal NetConnection(NetPeer peer, NetConnectionStatus status)
        {
            this.peer = peer;
            this.status = status;
        }

        public NetConnectionStatus Status
        {
            get { return status; }
            internal set { status = value; }
        }

        /// <summary>
        /// Lets a client in after its hail: from now on its Data messages reach the server.
        /// </summary>
        public void Approve()
        {
            status = NetConnectionStatus.Connected;
            Send(Approved, new byte[0]);
        }

        /// <summary>
        /// Runs the connection on its own thread: connects (client) or takes the accepted socket (server),
        /// sends the hail if there is one, then reads frames until the other side closes.
        /// </summary>
        internal void Run(Func<Socket> open, byte[] hail)
        {
            Thread thread = new Thread(() =>
            {
                try
                {
                    socket = open();
                    if (hail != null)
                        Send(Hail, hail);
                    if (status == NetConnectionStatus.Disconnecting)
                        socket.Shutdown(SocketShutdown.Send);

                    NetworkStream stream = new NetworkStream(socket);
                    byte[] header;
                    while ((header = ReadExactly(stream, 5)) != null)
                    {
                        byte[] data = ReadExactly(stream, BitConverter.ToInt32(header, 0));
                        if (data == null)
                            break;
                        peer.Received(this, header[4], data);
                    }
                }
                catch (IOException) { }
                catch (SocketException) { }
                catch (ObjectDisposedException) { }

                NetConnectionStatus before = status;
                status = NetConnectionStatus.Disconnected;
                if (socket != null)
                    socket.Close();
                peer.Closed(this, before);
            });
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Sends one frame; a connection that is not open drops it.
        /// </summary>
        internal void Send(byte kind, byte[] data)
        {
            byte[] frame = new byte[data.Length + 5];
            BitConverter.GetBytes(data.Length).CopyTo(frame, 0);
            frame[4] = kind;
            data.CopyTo(frame, 5);

            lock (sendLock)
            {
                try
                {
                    if (socket != null && status != NetConnectionStatus.Disconnected)
                        socket.Send(frame);
                }
                catch (SocketException) { }
                catch (ObjectDisposedException) { }
            }
        }

        /// <summary>
        /// Closes the sending half after the frames already sent; the other side reads them, sees the end
        /// and closes too, which ends the reading thread here.
        /// </summary>
        internal void Close()
        {
            status = NetConnectionStatus.Disconnecting;
            lock (sendLock)
            {
                try
                {
                    if (socket != null)
                        socket.Shutdown(SocketShutdown.Send);
                }
                catch (SocketException) { }
                catch (ObjectDisposedException) { }
            }
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            byte[] buffer = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(buffer, read, count - read);
                if (n == 0)
                    return null;
                read += n;
            }
            return buffer;
        }
    }
}
