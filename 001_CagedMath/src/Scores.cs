namespace CagedMath
{
    /// <summary>
    /// The scoreboard as Storage writes it to "Game Scoreboard.xml": four parallel arrays, index
    /// i of each holding one score.
    /// </summary>
    public class Scores
    {
        public int[] Diffs { get; set; }
        public int[] Sizes { get; set; }
        public int[] Times { get; set; }
        public string[] Names { get; set; }
    }
}
