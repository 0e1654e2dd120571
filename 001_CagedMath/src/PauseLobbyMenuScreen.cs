/*
 * A pause menu for the multiplayer lobby with three entries: return, options and quit. Return
 * reuses OnCancel, options opens an OptionsScreen on top, and quit first asks for confirmation.
 * After confirmation, every screen is exited, each lobby screen is told to quit first, and a fresh
 * background screen and main menu screen are added.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace CagedMath
{
    public class PauseLobbyMenuScreen : MenuScreen
    {
        public PauseLobbyMenuScreen()
            : base("LobbyMenu", false)
        {
            // Create our menu entries.
            MenuEntry resumeGameMenuEntry = new MenuEntry("ReturnLobby");
            MenuEntry optionsGameMenuEntry = new MenuEntry("Options");
            MenuEntry quitGameMenuEntry = new MenuEntry("QuitLobby");

            // Hook up menu event handlers.
            resumeGameMenuEntry.Selected += OnCancel;
            optionsGameMenuEntry.Selected += OptionsMenuEntrySelected;
            quitGameMenuEntry.Selected += QuitMenuEntrySelected;

            // Add entries to the menu.
            MenuEntries.Add(resumeGameMenuEntry);
            MenuEntries.Add(optionsGameMenuEntry);
            MenuEntries.Add(quitGameMenuEntry);
            // The screen takes half a second to appear and half a second to leave.
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        void QuitMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            string lobbyMessage = Localization.GetString("LobbyQuit");
            string yesMessage = Localization.GetString("forYes");
            string noMessage = Localization.GetString("forNo");
            MessageBoxScreen confirmQuitMessageBox = new MessageBoxScreen(lobbyMessage, yesMessage, noMessage, false);
            confirmQuitMessageBox.Accepted += ConfirmQuitMessageBoxAccepted;
            // The message box is tied to ControllingPlayer, not to the event's player index.
            ScreenManager.AddScreen(confirmQuitMessageBox, ControllingPlayer);
        }
        void ConfirmQuitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            //inform others of exit
            foreach (GameScreen screen in ScreenManager.GetScreens())
            {
                // For each lobby screen, Quit runs before ExitScreen.
                if (screen is MultiplayerLobbyScreen)
                    (screen as MultiplayerLobbyScreen).Quit();
                screen.ExitScreen();
            }
            // The new screens are added after the loop, so the loop never exits them.
            ScreenManager.AddScreen(new BackgroundScreen(), e.PlayerIndex);
            ScreenManager.AddScreen(new MainMenuScreen(), e.PlayerIndex);
        }
        void OptionsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new OptionsScreen(), e.PlayerIndex);
        }
    }
}
