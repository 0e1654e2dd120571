using System;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Linq;

namespace CagedMath
{
    /// <summary>
    /// Keeps all game data as XML files in one isolated store. Profiles are "&lt;name&gt;.xml",
    /// each profile's save is "&lt;name&gt; Save.xml", and the high-score table is "Game
    /// Scoreboard.xml". GetProfiles relies on these names to tell the files apart.
    /// </summary>
    public static class Storage
    {
        // Save scoreboard
        public static void SaveScoreboard()
        {
            string name = "Game Scoreboard.xml";

            //Get the user's store
            IsolatedStorageFile isolatedStorage = GetUserStoreAsAppropriateForCurrentPlatform();

            //Check to see if the save exists. 
            string[] filesInDir = isolatedStorage.GetFileNames();
            // Scanning the file list and calling FileExists give the same answer here. Either
            // works, as long as the delete happens before the CreateNew below.
            bool exists = filesInDir.Contains(name);

            if (exists)
            {//If they have a board, overwrite it
                // The old file must be removed because FileMode.CreateNew throws if the file
                // already exists.
                isolatedStorage.DeleteFile(name);
            }

            //Create the new document
            IsolatedStorageFileStream DataFile = new IsolatedStorageFileStream(name, FileMode.CreateNew, isolatedStorage);
            XmlSerializer XMLData = new XmlSerializer(typeof(Scores));

            //Build the xml object

            int cnt = Scoreboard.Scores.Count;
            Scores scores = new Scores();
            // These four arrays are parallel: index i in each holds one score. All four must
            // always be the same length, or loading reads past the end.
            scores.Diffs = new int[cnt];
            scores.Sizes = new int[cnt];
            scores.Times = new int[cnt];
            scores.Names = new string[cnt];

            int idx = 0;
            foreach (Score s in Scoreboard.Scores)
            {
                // Diff is stored as an int and passed back to the Score constructor as an int on
                // load.
                scores.Diffs[idx] = (int)s.Diff;
                scores.Names[idx] = s.Name;
                scores.Sizes[idx] = s.Size;
                scores.Times[idx] = s.Time;
                idx++;
            }

            //Save to the file
            XMLData.Serialize(DataFile, scores);
            DataFile.Close();
            isolatedStorage.Dispose();
        }

        // Load scoreboard
        public static List<Score> GetScores()
        {
            //Create the return List
            List<Score> ret = new List<Score>();

            string name = "Game Scoreboard.xml";

            //Get the user's store
            IsolatedStorageFile isolatedStorage = GetUserStoreAsAppropriateForCurrentPlatform();

            //Check to see if the save exists. 
            bool exists = isolatedStorage.FileExists(name);
            // With no file, an empty list is returned, so a first run shows an empty table instead
            // of failing.
            if (!exists)
            {
                isolatedStorage.Dispose();
                return ret;
            }

            Scores scores = new Scores();
            XmlSerializer XMLData = new XmlSerializer(typeof(Scores));

            //Create the file stream and open it
            IsolatedStorageFileStream DataFile = new IsolatedStorageFileStream(name, FileMode.Open, isolatedStorage);

            //And read the file back in
            scores = (Scores)XMLData.Deserialize(DataFile);

            //Loop through all the records in the object. 
            //  Add them back into the objects global holder. This
            //  is much easier than XML serializing a List<Score> because
            //  Score has to have defined a parameterless constructor. 
            for (int i = 0; i < scores.Names.Length; i++)
            {
                int diff = scores.Diffs[i];
                int size = scores.Sizes[i];
                int time = scores.Times[i];
                string playerName = scores.Names[i];

                ret.Add(new Score(diff, size, playerName, time));
            }
            
            DataFile.Close();
            isolatedStorage.Dispose();

            return ret;
        }

        public static void DeleteSaveGame()
        {
            // The save file is tied to the active profile's name, so each profile has at most one
            // saved game.
            string name = Global.ActiveProfile.Name + " Save.xml";

            //Get the user's store
            IsolatedStorageFile isolatedStorage = GetUserStoreAsAppropriateForCurrentPlatform();

            //Check to see if the save exists. 
            bool exists = isolatedStorage.FileExists(name);
            if (!exists)
            {
                isolatedStorage.Dispose();
                return;
            }
            else
            {
                isolatedStorage.DeleteFile(name);
                isolatedStorage.Dispose();
                return;
            }
        }
        /// <summary>
        /// Deserializes a saved game of Caged Math from an Xml file.
        /// </summary>
        /// <returns>GameSave convert from Xml</returns>
        public static GameSave LoadGameSave()
        {
            // Load saved game
            GameSave save = new GameSave();

            string name = Global.ActiveProfile.Name + " Save.xml";

            //Get the user's store
            IsolatedStorageFile isolatedStorage = GetUserStoreAsAppropriateForCurrentPlatform();

            //Check to see if the save exists. 
            bool exists = isolatedStorage.FileExists(name);
            // Without a file, a newly constructed GameSave is returned rather than null. Callers
            // should use SaveFileExists to tell "no save" apart from a real save.
            if (!exists)
            {
                isolatedStorage.Dispose();
                return save;
            }

            XmlSerializer XMLData = new XmlSerializer(typeof(GameSave));

            //Create the file stream and open it
            IsolatedStorageFileStream DataFile = new IsolatedStorageFileStream(name, FileMode.Open, isolatedStorage);

            //And read the file back in
            save = (GameSave)XMLData.Deserialize(DataFile);

            DataFile.Close();

            isolatedStorage.Dispose();

            return save;
        }

        /// <summary>
        /// Serializes a GameSave object into an Xml file.
        /// </summary>
        /// <param name="save">GameSave to serialize</param>
        public static void SaveGameSave(GameSave save)
        {
            string name = Global.ActiveProfile.Name + " Save.xml";

            //Get the user's store
            IsolatedStorageFile isolatedStorage = GetUserStoreAsAppropriateForCurrentPlatform();

            //Check to see if the save exists. 
            string[] filesInDir = isolatedStorage.GetFileNames();
            bool exists = filesInDir.Contains(name);

            // Same delete-then-CreateNew order as the scoreboard. Saving again replaces the
            // previous game for this profile.
            if (exists)
            {//If they have a save, overwrite it
                isolatedStorage.DeleteFile(name);
            }

            //Create the new document
            IsolatedStorageFileStream DataFile = new IsolatedStorageFileStream(name, FileMode.CreateNew, isolatedStorage);
            XmlSerializer XMLData = new XmlSerializer(typeof(GameSave));

            //Save to the file
            XMLData.Serialize(DataFile, save);

            DataFile.Close();

            isolatedStorage.Dispose();
        }

        /// <summary>
        /// Checks the same "&lt;name&gt; Save.xml" path that LoadGameSave and SaveGameSave use.
        /// </summary>
        public static bool SaveFileExists()
        {
            bool ret;
            //Get the user's store
            IsolatedStorageFile isolatedStorage = GetUserStoreAsAppropriateForCurrentPlatform();

            //Check to see if the save exists. 
            ret = isolatedStorage.FileExists(Global.ActiveProfile.Name + " Save.xml");

            isolatedStorage.Dispose();
            return ret;
        }

        /// <summary>
        /// Deserializes every file in the store except the skipped ones. Any such file that is not
        /// a PlayerProfile makes Deserialize throw.
        /// </summary>
        public static List<PlayerProfile> GetProfiles()
        {
            List<PlayerProfile> ret = new List<PlayerProfile>(); 
            //Get the user's store
            IsolatedStorageFile isolatedStorage = GetUserStoreAsAppropriateForCurrentPlatform();
            string[] filesInDir = isolatedStorage.GetFileNames();

            XmlSerializer XMLData = new XmlSerializer(typeof(PlayerProfile));
            foreach (string file in filesInDir)
            {
                // Scoreboard and save files contain a space in their names, so any file name with
                // a space is skipped. For the same reason, a profile whose name contains a space
                // is never listed.
                if (file.Contains(" ")) continue;

                //Create the file stream and open it
                IsolatedStorageFileStream DataFile = new IsolatedStorageFileStream(file, FileMode.Open, isolatedStorage);
                //Load into a new profile
                PlayerProfile p = (PlayerProfile)XMLData.Deserialize(DataFile);

                ret.Add(p);

                DataFile.Close();
            }

            isolatedStorage.Dispose();

            return ret;
        }

        public static void CreateNewProfile(string name)
        {
            //Get the user's store
            IsolatedStorageFile isolatedStorage = GetUserStoreAsAppropriateForCurrentPlatform();
            string[] filesInDir = isolatedStorage.GetFileNames();
            //If exists, don't create them, overwrite is bad if they typed it in by mistake. 
            if (filesInDir.Contains(name + ".xml"))
            {
                isolatedStorage.Dispose();
                return;
            }

            //Create the new document
            IsolatedStorageFileStream DataFile = new IsolatedStorageFileStream(name + ".xml", FileMode.CreateNew, isolatedStorage);
            XmlSerializer XMLData = new XmlSerializer(typeof(PlayerProfile));

            //Build the xml object
            PlayerProfile profile = new PlayerProfile();
            profile.Name = name;
            // New profiles start fullscreen, with music and sounds on, at the current Global
            // resolution.
            profile.Fullscreen = true;
            profile.Music = true;
            profile.Sounds = true;
            profile.Width = Global.Width;
            profile.Height = Global.Height;
            //Set to English
            profile.Language = 0;

            // Holds 15 challenge entries, all starting at 0.
            profile.Challenges = new int[15];

            //Save to the file
            XMLData.Serialize(DataFile, profile);
            DataFile.Close();
            isolatedStorage.Dispose();

            // The cached profile list is reloaded so it includes the new file.
            Global.AllProfiles = GetProfiles();
        }

        // Delete profile from all profiles
        public static void DeleteProfile(string name)
        {
            //Get the user's store
            IsolatedStorageFile isolatedStorage = GetUserStoreAsAppropriateForCurrentPlatform();
            string[] filesInDir = isolatedStorage.GetFileNames();

            if (filesInDir.Contains(name + ".xml")) isolatedStorage.DeleteFile(name + ".xml");

            isolatedStorage.Dispose();

            // The cached list is reloaded even if no file was deleted.
            Global.AllProfiles = GetProfiles();
        }

        /// <summary>
        /// Writes the active profile's name together with the current Global settings and language.
        /// It does not use the settings stored on the profile object, so Global must hold the
        /// settings to keep before this is called.
        /// </summary>
        public static void SaveProfileChanges()
        {
            PlayerProfile p = Global.ActiveProfile;

            string name = p.Name + ".xml";
            //Get the user's store
            IsolatedStorageFile isolatedStorage = GetUserStoreAsAppropriateForCurrentPlatform();

            //Check to see if the save exists. 
            string[] filesInDir = isolatedStorage.GetFileNames();
            bool exists = filesInDir.Contains(name);
            if (exists)
            {//If they have a profile, overwrite it
                isolatedStorage.DeleteFile(name);
            }
            //Create the new document
            IsolatedStorageFileStream DataFile = new IsolatedStorageFileStream(name, FileMode.CreateNew, isolatedStorage);
            XmlSerializer XMLData = new XmlSerializer(typeof(PlayerProfile));

            //Build the xml object
            PlayerProfile profile = new PlayerProfile();
            profile.Name = p.Name;
            profile.Fullscreen = Global.Fullscreen;
            profile.Music = Global.Music;
            profile.Sounds = Global.Sounds;
            profile.Width = Global.Width;
            profile.Height = Global.Height;
            profile.Language = (int)Localization.CurrentLanguage;
            // The Global.Challenges array itself is assigned here, so its length is whatever
            // Global holds.
            profile.Challenges = Global.Challenges;

            //Save to the file
            XMLData.Serialize(DataFile, profile);
            DataFile.Close();
            isolatedStorage.Dispose();
        }

        // Helper to get the user store.
        private static IsolatedStorageFile GetUserStoreAsAppropriateForCurrentPlatform()
        {
            // Every method opens the store with this one call and disposes of it before returning,
            // so no store handle is kept between calls.
            return IsolatedStorageFile.GetUserStoreForDomain();
        }
    }

}
