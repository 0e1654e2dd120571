// A small stand-in for the Lidgren.Network library, written from CagedMath's callers
// (MultiplayerLobbyScreen, MultiplayerGame). Only the members they use are here.
namespace Lidgren.Network
{
    /// <summary>
    /// Kind of a message returned by ReadMessage.
    /// </summary>
    public enum NetIncomingMessageType
    {
        StatusChanged,      // the sender connection's Status changed
        ConnectionApproval, // a client's hail, waiting for Approve()
        Data,               // a message sent by the other side
    }

    /// <summary>
    /// How a message is delivered. Every message goes over one TCP stream, so all are reliable and ordered.
    /// </summary>
    public enum NetDeliveryMethod
    {
        ReliableOrdered,
    }

    /// <summary>
    /// State of a NetServer or NetClient.
    /// </summary>
    public enum NetPeerStatus
    {
        NotRunning,
        Running,
    }

    /// <summary>
    /// State of one connection.
    /// </summary>
    public enum NetConnectionStatus
    {
        InitiatedConnect,
        RespondedAwaitingApproval,
        Connected,
        Disconnecting,
        Disconnected,
    }
}
