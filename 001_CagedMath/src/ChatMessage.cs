using System;

namespace CagedMath
{
    /// <summary>
    /// One line of the lobby chat. The parameters are plain texts or Localization keys, so each
    /// side shows the line in its own language.
    /// </summary>
    public class ChatMessage
    {
        #region Properties
        /// <summary>
        /// Who wrote the line (Host, Client) or what happened in the lobby.
        /// </summary>
        public MessageType Type { get; set; }

        /// <summary>
        /// Host, Client: the text. ClientConnect, ClientDisconnect: the client's name.
        /// ChangeState: the client's name and "Ready" or "NotReady". GameStart: difficulty and size.
        /// </summary>
        public string[] Parameters { get; set; }

        public DateTime Time { get; set; }
        #endregion

        #region Initialization
        /// <summary>
        /// Empty message, filled in field by field when read from the network.
        /// </summary>
        public ChatMessage()
        {
        }

        public ChatMessage(MessageType type, string[] parameters, DateTime time)
        {
            Type = type;
            Parameters = parameters;
            Time = time;
        }
        #endregion

        /// <summary>
        /// Gets the text of the line in the current language.
        /// </summary>
        public string GetMessageInLanguage()
        {
            switch (Type)
            {
                case MessageType.ClientConnect:
                    return Parameters[0] + " " + Localization.GetString("ClientConnect");
                case MessageType.ClientDisconnect:
                    return Parameters[0] + " " + Localization.GetString("ClientDisconnect");
                case MessageType.ChangeState:
                    return Parameters[0] + " " + Localization.GetString("ChangeStateTo") + " " + Localization.GetString(Parameters[1]);
                case MessageType.GameStart:
                    return Localization.GetString("GameStarted") + ": " + Localization.GetString(Parameters[0]) + ", "
                        + Localization.GetString("size") + " " + Parameters[1];
                default:
                    return Parameters[0];
            }
        }
    }
}
