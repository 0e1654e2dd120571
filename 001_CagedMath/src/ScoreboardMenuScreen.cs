#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace CagedMath
{
    /// <summary>
    /// The records of one difficulty at a time, a page for each difficulty with a column for each
    /// size from 4 to 10.
    /// </summary>
    public class ScoreboardMenuScreen : PagedScreen
    {
        /// <summary>
        /// A page for each difficulty: the page index is the difficulty.
        /// </summary>
        public ScoreboardMenuScreen()
            : base(4)
        {
        }

        protected override string Title()
        {
            return Localization.GetString("Scoreboard") + " - " + Localization.GetString(Global.StringDifficulty((Global.Difficulty)index));
        }

        protected override void DrawPage(SpriteBatch spriteBatch, int top, int bottom)
        {
            int rowHeight = Math.Min(font.LineSpacing, (bottom - top) / 11);
            int columnWidth = Global.Width / 7;

            List<string> records = Scoreboard.GetRecords((Global.Difficulty)index);
            for (int size = 4; size <= 10; size++)
            {
                int x = (size - 4) * columnWidth + 5;
                DrawText(spriteBatch, Localization.GetString("Size" + size.ToString()), new Rectangle(x, top, columnWidth - 10, rowHeight), Color.Black);

                // Each record is "size;name;time", the time in milliseconds.
                int row = 0;
                foreach (string record in records)
                {
                    string[] parts = record.Split(';');
                    if (int.Parse(parts[0]) != size)
                        continue;
                    row++;
                    string text = parts[1] + " " + SingleplayerGame.FormatTime(TimeSpan.FromMilliseconds(int.Parse(parts[2])));
                    DrawText(spriteBatch, text, new Rectangle(x, top + row * rowHeight, columnWidth - 10, rowHeight), Color.Black);
                }
                if (row == 0)
                    DrawText(spriteBatch, Localization.GetString("NoRecord"), new Rectangle(x, top + rowHeight, columnWidth - 10, rowHeight), Color.DimGray);
            }
        }

        /// <summary>
        /// Draws the text at the top left of the rectangle, scaled down when it is wider.
        /// </summary>
        private void DrawText(SpriteBatch spriteBatch, string text, Rectangle rectangle, Color color)
        {
            float scale = Math.Min(1f, rectangle.Width / font.MeasureString(text).X);
            spriteBatch.DrawString(font, text, new Vector2(rectangle.X, rectangle.Y), color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
        }
    }
}
