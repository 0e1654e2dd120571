namespace CagedMath
{
    /// <summary>
    /// These values are sent over the network as numbers, so host and client must share the same
    /// order. Add new kinds only at the end.
    /// </summary>
    public enum PacketTypes
    {
        Connect,
        Message,
        Error,
        GameSettings,
        StateChange,
        Board,
        BoardReceived,
        HostInfo,
        OtherQuit,
        OtherDone,
        HostQuit, // Sent to Clients if the Host decides to quit.
        UpdateMe, // Sent from the client to the host to update them on their status.
        HostConfirm, // Sent to the client that requires them to let the host know it starts.
    }

    /// <summary>
    /// Reordering these values changes their numbers, so both ends must agree on the order.
    /// </summary>
    public enum MessageType
    {
        Host,        // Defines the current client as the host 
        Client,      // Defines clients that are not hosts
        GameStart,   // Defines the message to be sent for starting the game
        ChangeState, // Any change in game state is sent with this message
        ClientConnect,
        ClientDisconnect,
    }
}
