namespace CagedMath
{
    /// <summary>
    /// A player's settings, kept by Storage as "&lt;name&gt;.xml". Global holds the settings of
    /// the active profile while the game runs.
    /// </summary>
    public class PlayerProfile
    {
        public string Name { get; set; }
        public bool Fullscreen { get; set; }
        public bool Music { get; set; }
        public bool Sounds { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        /// <summary>
        /// The Localization.Language as its number.
        /// </summary>
        public int Language { get; set; }
        /// <summary>
        /// One entry per challenge, 15 in all.
        /// </summary>
        public int[] Challenges { get; set; }
    }
}
