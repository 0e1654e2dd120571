#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace CagedMath
{
    /// <summary>
    /// The main menu screen is the first thing displayed when the game starts up.
    /// </summary>
    public class MainMenuScreen : MenuScreen
    {
        #region Initialization
        /// <summary>
        /// Constructor fills in the menu contents.
        /// </summary>
        public MainMenuScreen()
            : base("GameName", false)
        {
            // Create our menu entries.
            MenuEntry playGameMenuEntry = new MenuEntry("Singleplayer");
            MenuEntry onlineGameMenuEntry = new MenuEntry("Multiplayer");
            MenuEntry optionsMenuEntry = new MenuEntry("Options");
            MenuEntry howToPlayGameMenuEntry = new MenuEntry("HowToPlay");
            MenuEntry changeProfileMenuEntry = new MenuEntry("ChangeProfile");
            MenuEntry challengesMenuEntry = new MenuEntry("Challenges");
            MenuEntry exitMenuEntry = new MenuEntry("Exit");

            // Hook up menu event handlers.
            playGameMenuEntry.Selected += SingleplayerMenuEntrySelected;
            onlineGameMenuEntry.Selected += MultiplayerMenuEntrySelected;
            optionsMenuEntry.Selected += OptionsMenuEntrySelected;
            howToPlayGameMenuEntry.Selected += HowToPlayMenuEntrySelected;
            changeProfileMenuEntry.Selected += ChangeProfileMenuEntrySelected;
            challengesMenuEntry.Selected += ChallengesMenuEntrySelected;
            exitMenuEntry.Selected += OnCancel;

            // Add entries to the menu.
            MenuEntries.Add(playGameMenuEntry);
            MenuEntries.Add(onlineGameMenuEntry);
            MenuEntries.Add(optionsMenuEntry);
            MenuEntries.Add(howToPlayGameMenuEntry);
            MenuEntries.Add(changeProfileMenuEntry);
            // The challenges entry is created and wired up but never added, so the menu does not
            // show it.
            MenuEntries.Add(exitMenuEntry);
        }
        #endregion

        #region Handle Input
        /// <summary>
        /// Event handler for when the Singleplayer menu entry is selected.
        /// </summary>
        void SingleplayerMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new SingleplayerMenuScreen(), e.PlayerIndex);
        }
        void ChangeProfileMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new ProfileChooseScreen(), e.PlayerIndex);
        }
        /// <summary>
        /// Event handler for when the Multiplayer menu entry is selected.
        /// </summary>
        void MultiplayerMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new MultiplayerTypeMenuScreen(), e.PlayerIndex);
        }
        /// <summary>
        /// Event handler for when the Options menu entry is selected.
        /// </summary>
        void OptionsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new OptionsScreen(), e.PlayerIndex);
        }
        void ChallengesMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new ChallengesScreen(), e.PlayerIndex);
        }
        /// <summary>
        /// Cancel (Escape or the Exit entry) asks for confirmation instead of quitting at once.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            string exitMessage = Localization.GetString("ExitMessage");
            string yesMessage = Localization.GetString("forYes");
            string noMessage = Localization.GetString("forNo");
            MessageBoxScreen confirmExitMessageBox = new MessageBoxScreen(exitMessage, yesMessage, noMessage, false);
            confirmExitMessageBox.Accepted += ConfirmExitMessageBoxAccepted;
            ScreenManager.AddScreen(confirmExitMessageBox, playerIndex);
        }
        void HowToPlayMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // The how-to-play screen goes through the loading screen, which replaces the main menu
            // stack rather than stacking on top of it.
            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex, new HowToPlayScreen());
        }
        /// <summary>
        /// Event handler for when the user selects ok on the "are you sure
        /// you want to exit" message box.
        /// </summary>
        void ConfirmExitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            // Screens are closed before Game.Exit so each one can run its exit handling.
            foreach (GameScreen screen in ScreenManager.GetScreens())
                screen.ExitScreen();
            ScreenManager.Game.Exit();
        }
        #endregion
    }
}
