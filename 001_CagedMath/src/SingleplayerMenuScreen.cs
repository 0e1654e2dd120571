/*
 * Builds the singleplayer menu and sends each entry's selection, with the selecting player's
 * index, to its next step. QuickPlay and Continue start a game through the loading screen.
 * CustomPlay, Scoreboard and Challenges push another screen on the screen manager. The Continue
 * entry appears only when a save file exists.
 */
using System;
using Microsoft.Xna.Framework;

namespace CagedMath
{
    public class SingleplayerMenuScreen : MenuScreen
    {
        public SingleplayerMenuScreen()
            : base("Singleplayer", false)
        {
            MenuEntry continueMenuEntry = new MenuEntry("Continue");
            MenuEntry quickPlayMenuEntry = new MenuEntry("QuickPlay");
            MenuEntry customPlayMenuEntry = new MenuEntry("CustomPlay");
            MenuEntry scoreboardMenuEntry = new MenuEntry("Scoreboard");
            MenuEntry challengesMenuEntry = new MenuEntry("Challenges");
            MenuEntry backMenuEntry = new MenuEntry("Back");

            // Hook up menu event handlers.
            continueMenuEntry.Selected += ContinueMenuEntrySelected;
            quickPlayMenuEntry.Selected += QuickPlayMenuEntrySelected;
            scoreboardMenuEntry.Selected += ScoreboardMenuEntrySelected;
            challengesMenuEntry.Selected += ChallengesMenuEntrySelected;
            // CustomPlay opens a settings screen instead of starting a game directly.
            customPlayMenuEntry.Selected += PlayMenuEntrySelected;
            backMenuEntry.Selected += OnCancel;

            // Continue is always created but added first only when a save exists, so without a
            // save it is never shown.
            if (Storage.SaveFileExists()) MenuEntries.Add(continueMenuEntry);
            MenuEntries.Add(quickPlayMenuEntry);
            MenuEntries.Add(customPlayMenuEntry);
            MenuEntries.Add(scoreboardMenuEntry);
            MenuEntries.Add(challengesMenuEntry);
            MenuEntries.Add(backMenuEntry);
        }

        void QuickPlayMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            Random rand = new Random();
            // Next(3) yields 0 to 2 and Next(4, 10) yields 4 to 9, because the upper bound is
            // exclusive.
            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex,
                new SingleplayerGame(rand.Next(3), rand.Next(4, 10), false));
        }

        void ContinueMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            GameSave save = Storage.LoadGameSave();
            // A save whose Size is zero or less loads nothing, and the menu stays open.
            if (save.Size > 0)
            {
                LoadingScreen.Load(ScreenManager, true, e.PlayerIndex,
                    new SingleplayerGame(save));
            }
        }

        void ChallengesMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new ChallengesScreen(), e.PlayerIndex);
        }

        void PlayMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new SingleplayerSettingsScreen(), e.PlayerIndex);
        }

        void ScoreboardMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new ScoreboardMenuScreen(), e.PlayerIndex);
        }
    }
}
