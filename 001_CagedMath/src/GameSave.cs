namespace CagedMath
{
    /// <summary>
    /// A single player game left through Quit Game, kept by Storage as "&lt;name&gt; Save.xml".
    /// A new GameSave has Size 0, which is how the Singleplayer menu tells an empty save apart.
    /// </summary>
    public class GameSave
    {
        public int Size { get; set; }
        /// <summary>
        /// Global.Difficulty as an int, Expert included.
        /// </summary>
        public int Difficulty { get; set; }
        public bool Practice { get; set; }
        /// <summary>
        /// Elapsed game time in milliseconds, as the scoreboard keeps it.
        /// </summary>
        public int Time { get; set; }
        /// <summary>
        /// The solution, row by row (size * size values).
        /// </summary>
        public int[] Solution { get; set; }
        /// <summary>
        /// The player's numbers, row by row, 0 for an empty cell.
        /// </summary>
        public int[] Numbers { get; set; }
        /// <summary>
        /// One "op;result#coor-value;coor-value;" string per cage, as Board reads them back.
        /// </summary>
        public string[] Cages { get; set; }
    }
}
