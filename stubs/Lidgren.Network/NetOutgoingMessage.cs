// A small stand-in for the Lidgren.Network library, written from CagedMath's callers
// (MultiplayerLobbyScreen, MultiplayerGame). Only the members they use are here.
using System.IO;

namespace Lidgren.Network
{
    /// <summary>
    /// A message being written. Values are written in BinaryWriter's encoding (little-endian numbers,
    /// length-prefixed UTF-8 strings); NetIncomingMessage reads the same encoding.
    /// </summary>
    public class NetOutgoingMessage
    {
        private readonly MemoryStream stream = new MemoryStream();
        private readonly BinaryWriter writer;

        internal NetOutgoingMessage()
        {
            writer = new BinaryWriter(stream);
        }

        public void Write(byte source) { writer.Write(source); }

        public void Write(bool source) { writer.Write(source); }

        public void Write(int source) { writer.Write(source); }

        public void Write(long source) { writer.Write(source); }

        public void Write(string source) { writer.Write(source); }

        internal byte[] GetBytes()
        {
            writer.Flush();
            return stream.ToArray();
        }
    }
}
