#region Using Statements
using Microsoft.Xna.Framework;
#endregion

namespace CagedMath
{
    /// <summary>
    /// The options screen changes the active profile's language, music, sounds, full screen and
    /// resolution. Each change takes effect at once and is saved to the profile.
    /// </summary>
    public class OptionsScreen : MenuScreen
    {
        #region Fields

        MenuEntry languageMenuEntry;
        MenuEntry musicMenuEntry;
        MenuEntry soundsMenuEntry;
        MenuEntry fullscreenMenuEntry;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public OptionsScreen()
            : base("Options", false)
        {
            // The "Language" entry reads as the current language's own name.
            languageMenuEntry = new MenuEntry("Language");
            musicMenuEntry = new MenuEntry(string.Empty);
            soundsMenuEntry = new MenuEntry(string.Empty);
            fullscreenMenuEntry = new MenuEntry(string.Empty);
            MenuEntry resolutionMenuEntry = new MenuEntry("Resolution");
            MenuEntry backMenuEntry = new MenuEntry("Back");

            SetMenuEntryText();

            // Hook up menu event handlers.
            languageMenuEntry.Selected += LanguageMenuEntrySelected;
            musicMenuEntry.Selected += MusicMenuEntrySelected;
            soundsMenuEntry.Selected += SoundsMenuEntrySelected;
            fullscreenMenuEntry.Selected += FullscreenMenuEntrySelected;
            resolutionMenuEntry.Selected += ResolutionMenuEntrySelected;
            backMenuEntry.Selected += OnCancel;

            // Add entries to the menu.
            MenuEntries.Add(languageMenuEntry);
            MenuEntries.Add(musicMenuEntry);
            MenuEntries.Add(soundsMenuEntry);
            MenuEntries.Add(fullscreenMenuEntry);
            MenuEntries.Add(resolutionMenuEntry);
            MenuEntries.Add(backMenuEntry);
        }

        /// <summary>
        /// Points the switch entries at the keys that tell their current state.
        /// </summary>
        void SetMenuEntryText()
        {
            musicMenuEntry.Text = Global.Music ? "MusicOn" : "MusicOff";
            soundsMenuEntry.Text = Global.Sounds ? "SoundsOn" : "SoundsOff";
            fullscreenMenuEntry.Text = Global.Fullscreen ? "FullscreenOn" : "FullscreenOff";
        }

        #endregion

        #region Handle Input

        void LanguageMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            Localization.SetNextLanguage();
            Storage.SaveProfileChanges();
        }

        void MusicMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            Global.Music = !Global.Music;
            Global.SoundManager.UpdateStatus();
            SetMenuEntryText();
            Storage.SaveProfileChanges();
        }

        void SoundsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            Global.Sounds = !Global.Sounds;
            SetMenuEntryText();
            Storage.SaveProfileChanges();
        }

        /// <summary>
        /// The game switches the mode on its next Draw, when the device and Global.Fullscreen
        /// disagree.
        /// </summary>
        void FullscreenMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            Global.Fullscreen = !Global.Fullscreen;
            SetMenuEntryText();
            Storage.SaveProfileChanges();
        }

        void ResolutionMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new ResolutionMenuScreen(), e.PlayerIndex);
        }

        /// <summary>
        /// The resolution screen sets the size without saving it, so leaving the options saves
        /// the profile once more.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            Storage.SaveProfileChanges();
            base.OnCancel(playerIndex);
        }

        #endregion
    }
}
