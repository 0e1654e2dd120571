#region Using Statements
using System;
using Microsoft.Xna.Framework;
#endregion

namespace CagedMath
{
    /// <summary>
    /// Pause menu of a single player game. It can resume the game, open the options, or quit,
    /// which saves the game for Continue and goes back to the main menu.
    /// </summary>
    public class PauseMenuScreen : MenuScreen
    {
        SingleplayerGame game;

        public PauseMenuScreen(SingleplayerGame game)
            : base("Paused", false)
        {
            this.game = game;

            // Create our menu entries.
            MenuEntry resumeGameMenuEntry = new MenuEntry("ResumeGame");
            MenuEntry optionsGameMenuEntry = new MenuEntry("Options");
            MenuEntry quitGameMenuEntry = new MenuEntry("QuitGame");

            // Hook up menu event handlers.
            resumeGameMenuEntry.Selected += OnCancel;
            optionsGameMenuEntry.Selected += OptionsMenuEntrySelected;
            quitGameMenuEntry.Selected += QuitMenuEntrySelected;

            // Add entries to the menu.
            MenuEntries.Add(resumeGameMenuEntry);
            MenuEntries.Add(optionsGameMenuEntry);
            MenuEntries.Add(quitGameMenuEntry);
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        void QuitMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            string quitMessage = Localization.GetString("QuitConfirm");
            string yesMessage = Localization.GetString("forYes");
            string noMessage = Localization.GetString("forNo");
            MessageBoxScreen confirmQuitMessageBox = new MessageBoxScreen(quitMessage, yesMessage, noMessage, false);
            confirmQuitMessageBox.Accepted += ConfirmQuitMessageBoxAccepted;
            ScreenManager.AddScreen(confirmQuitMessageBox, ControllingPlayer);
        }

        /// <summary>
        /// Saves the game, closes every screen and rebuilds the background and main menu.
        /// </summary>
        void ConfirmQuitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            Storage.SaveGameSave(game.ToGameSave());
            foreach (GameScreen screen in ScreenManager.GetScreens())
                screen.ExitScreen();
            ScreenManager.AddScreen(new BackgroundScreen(), e.PlayerIndex);
            ScreenManager.AddScreen(new MainMenuScreen(), e.PlayerIndex);
        }

        void OptionsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new OptionsScreen(), e.PlayerIndex);
        }
    }
}
