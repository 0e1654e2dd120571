/*
 * Builds a menu with one entry per saved profile, followed by create and delete entries and either
 * Back or Exit. Choosing a profile reloads the profiles from Storage and makes that profile
 * active. It then applies the profile's sound and resolution and replaces every open screen with a
 * background and the main menu. Create and delete each open a text input box, and its Accepted
 * handler checks the typed name, showing a message box when the name is rejected. A completed
 * create or delete adds a fresh ProfileChooseScreen so the list is rebuilt, then exits this one.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace CagedMath
{
    /// <summary>
    /// The profile choose screen lets the user pick an existing player
    /// profile, create a new one or delete one.
    /// </summary>
    public class ProfileChooseScreen : MenuScreen
    {
        #region Fields

        /// <summary>
        /// Holds the name matched in DeleteProfileTextInputBox until the confirmation box is
        /// accepted. It stays null until a match, in which case DeleteProfile skips the deletion.
        /// </summary>
        string profileToDelete;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public ProfileChooseScreen()
            : base("ProfileChoose", false)
        {
            // Create our menu entries.
            MenuEntry createProfileMenuEntry = new MenuEntry("CreateProfile");
            MenuEntry deleteProfileMenuEntry = new MenuEntry("DeleteProfile");
            MenuEntry backMenuEntry = new MenuEntry("Back");
            MenuEntry exitMenuEntry = new MenuEntry("Exit");

            List<MenuEntry> profileMenuEntries = new List<MenuEntry>();

            // Profile entries come first, in Global.AllProfiles order, and each entry's text is
            // the profile name that ProfileMenuEntrySelected later searches for.
            foreach (PlayerProfile profile in Global.AllProfiles)
                profileMenuEntries.Add(new MenuEntry(profile.Name));

            foreach (MenuEntry me in profileMenuEntries)
            {
                me.Selected += ProfileMenuEntrySelected;
                MenuEntries.Add(me);
            }

            // Hook up menu event handlers.
            createProfileMenuEntry.Selected += CreateMenuEntrySelected;
            deleteProfileMenuEntry.Selected += DeleteMenuEntrySelected;
            backMenuEntry.Selected += BackMenuEntrySelected;
            // Exit goes through OnCancel, so it asks for confirmation instead of quitting at once.
            exitMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(OnCancel);

            // Add entries to the menu.
            MenuEntries.Add(createProfileMenuEntry);
            MenuEntries.Add(deleteProfileMenuEntry);
                
            // Back is offered only when the active profile has a non-empty name; otherwise the
            // last entry is Exit.
            if (Global.ActiveProfile.Name!="")
                MenuEntries.Add(backMenuEntry);
            else MenuEntries.Add(exitMenuEntry);
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// Event handler for when the Create menu entry is selected.
        /// </summary>
        void CreateMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Accepted passes the box itself as sender, which is how ConfirmTextInputBox reads
            // UserInput.
            TextInputBoxScreen textInputBox = new TextInputBoxScreen(Localization.GetString("InsertProfileName"), Global.TextInput.ProfileName);
            textInputBox.Accepted += ConfirmTextInputBox;
            ScreenManager.AddScreen(textInputBox, e.PlayerIndex);
        }

        void DeleteMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            TextInputBoxScreen textInputBox = new TextInputBoxScreen(Localization.GetString("InsertProfileNameToDelete"), Global.TextInput.ProfileName);
            textInputBox.Accepted += DeleteProfileTextInputBox;
            ScreenManager.AddScreen(textInputBox, e.PlayerIndex);
        }

        void DeleteProfileTextInputBox(object sender, PlayerIndexEventArgs e)
        {
            String profileName = ((TextInputBoxScreen)sender).UserInput;

            // An empty name gets a one-button notice and no profile lookup.
            if (profileName.Equals(""))
            {
                MessageBoxScreen nullNameMessageBox = new MessageBoxScreen(Localization.GetString("NullName"), Localization.GetString("forReturn"), "", true);
                ScreenManager.AddScreen(nullNameMessageBox, e.PlayerIndex);
            }
            else
            {
                // This match is exact and case-sensitive, so "anna" does not find a profile named
                // "Anna".
                foreach (PlayerProfile pp in Global.AllProfiles)
                    if (pp.Name.Equals(profileName))
                    {
                        profileToDelete = profileName;
                        MessageBoxScreen deleteConfirmationMessageBox = new MessageBoxScreen(Localization.GetString("DeleteConfirmation"), Localization.GetString("forYes"), Localization.GetString("forNo"), false);
                        ScreenManager.AddScreen(deleteConfirmationMessageBox, e.PlayerIndex);
                        deleteConfirmationMessageBox.Accepted += DeleteProfile;
                        return;
                    }
                // Reached only when the loop found no matching profile.
                ScreenManager.AddScreen(new MessageBoxScreen(Localization.GetString("ProfileDontExists"), Localization.GetString("forReturn"), "", true), e.PlayerIndex);
            }
        }

        private void DeleteProfile(object sender, PlayerIndexEventArgs e)
        {
            if (profileToDelete != null)
            {
                Storage.DeleteProfile(profileToDelete);
                // The active profile is reset to the dummy after any deletion, whether or not the
                // deleted profile was the active one.
                Global.SetActiveProfile(Global.GetDummy());
            }

            // The new screen re-reads Global.AllProfiles in its constructor to rebuild the
            // entries.
            ScreenManager.AddScreen(new ProfileChooseScreen(), e.PlayerIndex);
            ExitScreen();
        }


        private void ConfirmTextInputBox(object sender, PlayerIndexEventArgs e)
        {
            string profileName = ((TextInputBoxScreen)sender).UserInput;

            if (profileName.Equals(""))
            {
                MessageBoxScreen nullNameMessageBox = new MessageBoxScreen(Localization.GetString("NullName"), Localization.GetString("forReturn"),"",true);
                ScreenManager.AddScreen(nullNameMessageBox, e.PlayerIndex);
            }

            else if (Global.AllProfiles.Count > 3)
            {
                // Creation is refused once four or more profiles exist; with three profiles a
                // fourth is still allowed.
                MessageBoxScreen tooMuchProfilesMessageBox = new MessageBoxScreen(Localization.GetString("TooMuchProfiles"), Localization.GetString("forReturn"), "", true);
                ScreenManager.AddScreen(tooMuchProfilesMessageBox, e.PlayerIndex);
            }
            else
            {
                // The duplicate check lowercases both names, so "Anna" blocks "anna". This keeps
                // every created name unique ignoring case.
                foreach (PlayerProfile pp in Global.AllProfiles)
                    if (pp.Name.ToLower().Equals(profileName.ToLower()))
                    {
                        MessageBoxScreen duplicateMessageBox = new MessageBoxScreen(Localization.GetString("DuplicateName"), Localization.GetString("forReturn"), "", true);
                        ScreenManager.AddScreen(duplicateMessageBox, e.PlayerIndex);
                        return;
                    }

                // Only reached after the empty, count and duplicate checks all pass.
                Storage.CreateNewProfile(profileName);

                ScreenManager.AddScreen(new ProfileChooseScreen(), e.PlayerIndex);
                ExitScreen();
            }


        }
        /// <summary>
        /// Event handler for when a profile menu entry is selected.
        /// </summary>
        void ProfileMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // The entry text is the profile name added in the constructor.
            string profileName = ((MenuEntry)sender).Text;

            // Selecting a profile applies its saved settings: sound state and resolution come from
            // the newly active profile. Storage writes the settings and challenges from Global, not
            // into the cached profiles, so the cache is reloaded to find them as saved.
            Global.AllProfiles = Storage.GetProfiles();
            // The loop has no break, but creation rejects names that differ only in case, so names
            // created here match at most once.
            foreach (PlayerProfile pp in Global.AllProfiles)
                if (pp.Name.Equals(profileName))
                {
                    Global.SetActiveProfile(pp);
                    Global.SoundManager.UpdateStatus();
                    this.ScreenManager.SetResolution(Global.Width, Global.Height);
                }

            // The screens are copied to an array before any of them exits. If no profile matched,
            // the screens are still replaced and the active profile is left unchanged.
            GameScreen[] currentScreens = this.ScreenManager.GetScreens();
            foreach (GameScreen screen in currentScreens)
                screen.ExitScreen();

            this.ScreenManager.AddScreen(new BackgroundScreen(), e.PlayerIndex);
            this.ScreenManager.AddScreen(new MainMenuScreen(), e.PlayerIndex);
        }

        /// <summary>
        /// Event handler for when the Back menu entry is selected.
        /// </summary>
        void BackMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Closes only this screen, returning to whatever screen is beneath it.
            ExitScreen();
        }


        /// <summary>
        /// When the exit message box is confirmed, exit the game.
        /// </summary>
        void ConfirmExitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            // Called only from the confirmation box opened in OnCancel.
            ScreenManager.Game.Exit();
        }

        /// <summary>
        /// Confirming ExitMessageBox.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            // Cancelling opens a two-button confirmation instead of closing the screen. One-button
            // notices elsewhere in this class pass an empty second label and true, while yes/no
            // boxes pass two labels and false.
            string message = Localization.GetString("ExitMessage");
            string yes = Localization.GetString("forYes");
            string no = Localization.GetString("forNo");
            MessageBoxScreen confirmExitMessageBox = new MessageBoxScreen(message,yes,no, false);

            confirmExitMessageBox.Accepted += ConfirmExitMessageBoxAccepted;

            ScreenManager.AddScreen(confirmExitMessageBox, playerIndex);
        }
        #endregion

    }
}
