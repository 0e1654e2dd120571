#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace CagedMath
{
    /// <summary>
    /// The game's shared state: the active profile and its settings, the pointer, the sound
    /// manager, and a few helpers used by many screens.
    /// </summary>
    public static class Global
    {
        #region Enums

        public enum Difficulty
        {
            Easy,
            Medium,
            Hard,
            Expert
        }

        /// <summary>
        /// What a TextInputBoxScreen asks for; it sets the length limit and the keys taken.
        /// </summary>
        public enum TextInput
        {
            IP,
            Message,
            ProfileName
        }

        #endregion

        #region Properties

        /// <summary>
        /// The size of the back buffer, which all screens lay themselves out by.
        /// </summary>
        public static int Width { get; set; }
        public static int Height { get; set; }

        public static bool Fullscreen { get; set; }
        public static bool Music { get; set; }
        public static bool Sounds { get; set; }

        /// <summary>
        /// The active profile's 15 challenge entries.
        /// </summary>
        public static int[] Challenges { get; set; }

        public static PlayerProfile ActiveProfile { get; set; }
        public static List<PlayerProfile> AllProfiles { get; set; }

        /// <summary>
        /// The pointer's position, kept up to date by InputState.
        /// </summary>
        public static Vector2 Mouse { get; set; }

        public static SoundManager SoundManager { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Loads the profiles and scores, and starts full screen at the display's size with a
        /// dummy profile active until one is chosen.
        /// </summary>
        public static void Initialize()
        {
            AllProfiles = Storage.GetProfiles();
            Scoreboard.Scores = Storage.GetScores();

            Width = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Width;
            Height = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height;
            Fullscreen = true;
            Music = true;
            Sounds = true;

            SetActiveProfile(GetDummy());
        }

        /// <summary>
        /// Makes the profile active and applies its settings and language.
        /// </summary>
        public static void SetActiveProfile(PlayerProfile profile)
        {
            ActiveProfile = profile;

            Fullscreen = profile.Fullscreen;
            Music = profile.Music;
            Sounds = profile.Sounds;
            Width = profile.Width;
            Height = profile.Height;
            Challenges = profile.Challenges;
            Localization.CurrentLanguage = (Localization.Language)profile.Language;
        }

        /// <summary>
        /// A profile with an empty name, which stands for "no profile chosen". It keeps the
        /// current settings, so making it active changes nothing else.
        /// </summary>
        public static PlayerProfile GetDummy()
        {
            PlayerProfile dummy = new PlayerProfile();
            dummy.Name = "";
            dummy.Fullscreen = Fullscreen;
            dummy.Music = Music;
            dummy.Sounds = Sounds;
            dummy.Width = Width;
            dummy.Height = Height;
            dummy.Language = (int)Localization.CurrentLanguage;
            dummy.Challenges = new int[15];

            return dummy;
        }

        /// <summary>
        /// The Localization key of the difficulty, which is its name.
        /// </summary>
        public static string StringDifficulty(Difficulty difficulty)
        {
            return difficulty.ToString();
        }

        /// <summary>
        /// Draws the text scaled to fit into the rectangle, keeping its proportions, and centred
        /// in it.
        /// </summary>
        public static void PrintText(SpriteBatch spriteBatch, Rectangle rectangle, string text, SpriteFont font, Color color)
        {
            Vector2 size = font.MeasureString(text);
            float scale = Math.Min(rectangle.Width / size.X, rectangle.Height / size.Y);
            Vector2 position = new Vector2(rectangle.X + rectangle.Width / 2f, rectangle.Y + rectangle.Height / 2f) - size * scale / 2;

            spriteBatch.DrawString(font, text, position, color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
        }

        #endregion
    }
}
