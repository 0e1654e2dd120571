// A small stand-in for the Lidgren.Network library, written from CagedMath's callers
// (MultiplayerLobbyScreen, MultiplayerGame). Only the members they use are here.
using System.IO;

namespace Lidgren.Network
{
    /// <summary>
    /// A message returned by ReadMessage, read in the order it was written.
    /// </summary>
    public class NetIncomingMessage
    {
        private readonly MemoryStream stream;
        private readonly BinaryReader reader;

        internal NetIncomingMessage(NetIncomingMessageType type, NetConnection sender, byte[] data)
        {
            MessageType = type;
            SenderConnection = sender;
            stream = new MemoryStream(data);
            reader = new BinaryReader(stream);
        }

        public NetIncomingMessageType MessageType { get; private set; }

        public NetConnection SenderConnection { get; private set; }

        /// <summary>Length of the message in bits.</summary>
        public int LengthBits { get { return (int)stream.Length * 8; } }

        /// <summary>Read position in bits.</summary>
        public long Position { get { return stream.Position * 8; } }

        public byte ReadByte() { return reader.ReadByte(); }

        public bool ReadBoolean() { return reader.ReadBoolean(); }

        public int ReadInt32() { return reader.ReadInt32(); }

        public long ReadInt64() { return reader.ReadInt64(); }

        public string ReadString() { return reader.ReadString(); }
    }
}
