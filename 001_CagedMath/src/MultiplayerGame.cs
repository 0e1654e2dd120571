#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Lidgren.Network;
using Generator;
#endregion

namespace CagedMath
{
    /// <summary>
    /// The play screen of a two player game: both players solve the lobby's common board, each on
    /// their own, with the time running. Who finishes first wins; giving up lets the other win.
    /// Either way the other player is told and both go back to the lobby under this screen. Nothing
    /// is saved and no time enters the scoreboard.
    /// </summary>
    public class MultiplayerGame : SingleplayerGame
    {
        #region Fields
        NetServer server;
        NetClient client;
        NetConnection connection;
        bool host;
        #endregion

        #region Initialization
        public MultiplayerGame(Board board, NetServer server, NetClient client, NetConnection connection, bool host)
            : base(board, (Global.Difficulty)board.Difficulty, false)
        {
            this.server = server;
            this.client = client;
            this.connection = connection;
            this.host = host;
        }

        /// <summary>
        /// The board keeps an Expert game's difficulty as Hard (and the client's board does not
        /// know it has no operators), so the game takes its difficulty from the lobby beneath it.
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();
            foreach (GameScreen screen in ScreenManager.GetScreens())
                if (screen is MultiplayerLobbyScreen)
                    difficulty = ((MultiplayerLobbyScreen)screen).Difficulty;
            foreach (GamePiece gp in gamePieces)
                gp.Expert = difficulty == Global.Difficulty.Expert;
        }
        #endregion

        #region Network
        /// <summary>
        /// The lobby reads every message, also while a game runs, and passes the type of each data
        /// message here: OtherQuit and OtherDone end the running game, unless it is already over.
        /// </summary>
        public static void Receive(ScreenManager screenManager, byte messageType)
        {
            if (messageType != (byte)PacketTypes.OtherQuit && messageType != (byte)PacketTypes.OtherDone)
                return;

            foreach (GameScreen screen in screenManager.GetScreens())
            {
                MultiplayerGame game = screen as MultiplayerGame;
                if (game != null && !game.finished && !game.IsExiting)
                {
                    game.finished = true;
                    // The two packet types are named as their messages' Localization keys.
                    game.ShowMessage(((PacketTypes)messageType).ToString());
                }
            }
        }

        /// <summary>
        /// Tells the other player that this game is over.
        /// </summary>
        void Send(PacketTypes packetType)
        {
            if (host)
            {
                NetOutgoingMessage outmsg = server.CreateMessage();
                outmsg.Write((byte)packetType);
                server.SendMessage(outmsg, connection, NetDeliveryMethod.ReliableOrdered);
            }
            else
            {
                NetOutgoingMessage outmsg = client.CreateMessage();
                outmsg.Write((byte)packetType);
                client.SendMessage(outmsg, NetDeliveryMethod.ReliableOrdered);
            }
        }
        #endregion

        #region Hooks
        protected override void OnGameComplete()
        {
            Send(PacketTypes.OtherDone);
            ShowMessage("GameWin");
        }

        protected override void OnGiveUpAccepted(object sender, PlayerIndexEventArgs e)
        {
            finished = true;
            Send(PacketTypes.OtherQuit);
            ExitScreen();
        }

        /// <summary>
        /// A game against another player cannot be paused or saved, so the menu offers only to give up.
        /// </summary>
        protected override void OnMenu()
        {
            MessageBoxScreen giveUpMessageBox = new MessageBoxScreen(Localization.GetString("SureToGiveUp"),
                Localization.GetString("forYes"), Localization.GetString("forNo"), false);
            giveUpMessageBox.Accepted += OnGiveUpAccepted;
            ScreenManager.AddScreen(giveUpMessageBox, ControllingPlayer);
        }
        #endregion

        /// <summary>
        /// Shows how the game ended; accepting it goes back to the lobby.
        /// </summary>
        void ShowMessage(string key)
        {
            MessageBoxScreen messageBox = new MessageBoxScreen(Localization.GetString(key), Localization.GetString("forReturnToLobby"), null, true);
            messageBox.Accepted += ReturnToLobby;
            ScreenManager.AddScreen(messageBox, ControllingPlayer);
        }

        void ReturnToLobby(object sender, PlayerIndexEventArgs e)
        {
            ExitScreen();
        }
    }
}
