using System;
using System.Net;
using Microsoft.Xna.Framework;

namespace CagedMath
{
    /// <summary>
    /// Lets the player choose a role in a multiplayer game: host a lobby, or join one as a client
    /// by typing the host's IP address.
    /// </summary>
    public class MultiplayerTypeMenuScreen : MenuScreen
    {
        public MultiplayerTypeMenuScreen()
            : base("ChooseRole", false)
        {
            MenuEntry hostMenuEntry = new MenuEntry("Host");
            MenuEntry clientMenuEntry = new MenuEntry("Client");
            MenuEntry backMenuEntry = new MenuEntry("Back");

            // Hook up menu event handlers.
            hostMenuEntry.Selected += HostMenuEntrySelected;
            clientMenuEntry.Selected += ClientMenuEntrySelected;
            backMenuEntry.Selected += OnCancel;

            MenuEntries.Add(hostMenuEntry);
            MenuEntries.Add(clientMenuEntry);
            MenuEntries.Add(backMenuEntry);
        }

        void HostMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // An empty address makes the lobby the host.
            LoadingScreen.Load(ScreenManager, false, e.PlayerIndex, new MultiplayerLobbyScreen(string.Empty));
        }

        void ClientMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            TextInputBoxScreen tic = new TextInputBoxScreen(Localization.GetString("InsertIP"), Global.TextInput.IP);
            tic.Accepted += IPTextInputBoxAccepted;
            ScreenManager.AddScreen(tic, e.PlayerIndex);
        }

        /// <summary>
        /// Joins the lobby at the typed address if it is a dotted IPv4 address (aaa.bbb.ccc.ddd).
        /// </summary>
        void IPTextInputBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            string ip = ((TextInputBoxScreen)sender).UserInput;
            IPAddress address;

            if (ip.Split('.').Length == 4 && IPAddress.TryParse(ip, out address))
            {
                LoadingScreen.Load(ScreenManager, false, e.PlayerIndex, new MultiplayerLobbyScreen(ip));
            }
            else
            {
                MessageBoxScreen wrongIPMessageBox = new MessageBoxScreen(Localization.GetString("WrongIP"), Localization.GetString("forReturn"), "", true);
                ScreenManager.AddScreen(wrongIPMessageBox, e.PlayerIndex);
            }
        }
    }
}
