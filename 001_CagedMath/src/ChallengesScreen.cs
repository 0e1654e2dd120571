#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace CagedMath
{
    /// <summary>
    /// The fifteen challenges of the active profile in pages of five: name, description and a
    /// mark that is green when the challenge is done.
    /// </summary>
    public class ChallengesScreen : PagedScreen
    {
        #region Fields
        const int perPage = 5;

        /// <summary>
        /// What Global.Challenges must reach for each challenge: the last three hold the count of
        /// finished games, the others are set to 1 once done.
        /// </summary>
        static int[] goals = new int[] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 10, 100, 1000 };
        #endregion

        public ChallengesScreen()
            : base(goals.Length / perPage)
        {
        }

        protected override string Title()
        {
            return Localization.GetString("Challenges") + " - " + Localization.GetString("Page") + " " + (index + 1).ToString() + "/" + (goals.Length / perPage).ToString();
        }

        protected override void DrawPage(SpriteBatch spriteBatch, int top, int bottom)
        {
            int blockHeight = (bottom - top) / perPage;
            int mark = font.LineSpacing;

            for (int i = 0; i < perPage; i++)
            {
                int challenge = index * perPage + i;
                bool done = Global.Challenges[challenge] >= goals[challenge];
                int blockY = top + i * blockHeight;

                spriteBatch.Draw(whiteTexture, new Rectangle(50, blockY, mark, mark), done ? Color.Green : Color.DarkGray);
                spriteBatch.DrawString(font, Localization.GetString("ChallengesName" + challenge.ToString()), new Vector2(60 + mark, blockY), done ? Color.Green : Color.Black);
                spriteBatch.DrawString(hintFont, Localization.GetString("ChallengesDescription" + challenge.ToString()), new Vector2(60 + mark, blockY + font.LineSpacing), Color.DimGray);
            }
        }
    }
}
