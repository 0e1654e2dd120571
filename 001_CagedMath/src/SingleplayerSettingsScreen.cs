/*
 * Lets the player pick a custom game's size, difficulty and mode before starting it. Selecting one
 * of the first three entries steps its own field to the next value, then rewrites all entry texts
 * from the fields through SetMenuEntryText. Start builds a SingleplayerGame from the current
 * fields and hands it to the loading screen, and Back closes this screen.
 */
using System;
using Microsoft.Xna.Framework;

namespace CagedMath
{
    /// <summary>
    /// Settings of a custom game. Selecting the size, difficulty or mode entry steps it to the
    /// next value; Start opens the game through the loading screen.
    /// </summary>
    public class SingleplayerSettingsScreen : MenuScreen
    {
        int size;
        Global.Difficulty difficulty;
        bool practice;

        MenuEntry sizeMenuEntry;
        MenuEntry difficultyMenuEntry;
        MenuEntry modeMenuEntry;

        public SingleplayerSettingsScreen()
            : base("Settings", false)
        {
            // Defaults to a 4x4 Easy normal game, the first value of each cycle.
            size = 4;
            difficulty = Global.Difficulty.Easy;
            practice = false;

            sizeMenuEntry = new MenuEntry(string.Empty);
            difficultyMenuEntry = new MenuEntry(string.Empty);
            modeMenuEntry = new MenuEntry(string.Empty);
            MenuEntry startMenuEntry = new MenuEntry("Start");
            MenuEntry backMenuEntry = new MenuEntry("Back");

            // The entries were made with empty text, so their keys are filled in from the fields
            // before the menu is shown.
            SetMenuEntryText();

            // Hook up menu event handlers.
            sizeMenuEntry.Selected += SizeMenuEntrySelected;
            difficultyMenuEntry.Selected += DifficultyMenuEntrySelected;
            modeMenuEntry.Selected += ModeMenuEntrySelected;
            startMenuEntry.Selected += StartMenuEntrySelected;
            backMenuEntry.Selected += OnCancel;

            MenuEntries.Add(sizeMenuEntry);
            MenuEntries.Add(difficultyMenuEntry);
            MenuEntries.Add(modeMenuEntry);
            MenuEntries.Add(startMenuEntry);
            MenuEntries.Add(backMenuEntry);
        }

        /// <summary>
        /// The entry texts are the keys Size4..Size10, Easy..Expert and Practice/Normal.
        /// </summary>
        void SetMenuEntryText()
        {
            sizeMenuEntry.Text = "Size" + size.ToString();
            difficultyMenuEntry.Text = Global.StringDifficulty(difficulty);
            modeMenuEntry.Text = practice ? "Practice" : "Normal";
        }

        void SizeMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Cycles from 4 to 10: from 10 the increment gives 11, which wraps back to 4.
            if (++size > 10)
                size = 4;
            SetMenuEntryText();
        }

        void DifficultyMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // The enum is stepped in place and compared as an int, so the step after Expert
            // returns to Easy.
            if ((int)++difficulty > (int)Global.Difficulty.Expert)
                difficulty = Global.Difficulty.Easy;
            SetMenuEntryText();
        }

        void ModeMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            practice = !practice;
            SetMenuEntryText();
        }

        void StartMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // The difficulty is passed as its int value, and SingleplayerGame's constructor asks
            // for a board without operators when that value is Expert.
            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex,
                new SingleplayerGame((int)difficulty, size, practice));
        }
    }
}
