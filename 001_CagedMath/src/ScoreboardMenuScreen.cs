#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace CagedMath
{
    /// <summary>
    /// The records of one difficulty at a time, a column for each size from 4 to 10. The bottom
    /// strip is split into thirds like the how-to-play screen: previous difficulty, quit, next.
    /// </summary>
    public class ScoreboardMenuScreen : GameScreen
    {
        #region Fields
        ContentManager content;
        SpriteFont font;
        SpriteFont hintFont;

        Texture2D backgroundTexture;
        Texture2D leftArrow;
        Texture2D rightArrow;
        Texture2D escape;

        Global.Difficulty difficulty;

        Rectangle next;
        Rectangle quit;
        Rectangle previous;
        #endregion

        public ScoreboardMenuScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            difficulty = Global.Difficulty.Easy;

            next = new Rectangle();
            quit = new Rectangle();
            previous = new Rectangle();
        }

        public override void LoadContent()
        {
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            font = content.Load<SpriteFont>(@"Fonts\gamefont");
            hintFont = content.Load<SpriteFont>(@"Fonts\howtoplayfont");
            backgroundTexture = content.Load<Texture2D>(@"Textures\Menu\background");
            leftArrow = content.Load<Texture2D>(@"Textures\Keys\leftArrow");
            rightArrow = content.Load<Texture2D>(@"Textures\Keys\rightArrow");
            escape = content.Load<Texture2D>(@"Textures\Keys\escape");
        }

        public override void UnloadContent()
        {
            content.Unload();
        }

        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;

            if (input.IsPauseGame(ControllingPlayer) || input.IsMouseClickIn(quit))
            {
                Global.SoundManager.PlaySound("button");
                ExitScreen();
            }
            // The difficulty stops at Easy and at Expert, where the arrow is not drawn.
            if ((input.IsNewKeyPress(Keys.Left, ControllingPlayer, out playerIndex) || input.IsMouseClickIn(previous)) &&
                difficulty > Global.Difficulty.Easy)
            {
                difficulty--;
                Global.SoundManager.PlaySound("button");
            }
            if ((input.IsNewKeyPress(Keys.Right, ControllingPlayer, out playerIndex) || input.IsMouseClickIn(next)) &&
                difficulty < Global.Difficulty.Expert)
            {
                difficulty++;
                Global.SoundManager.PlaySound("button");
            }
        }

        public override void Draw(GameTime gameTime)
        {
            ScreenManager.GraphicsDevice.Clear(ClearOptions.Target, Color.Black, 0, 0);
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            spriteBatch.Begin();

            spriteBatch.Draw(backgroundTexture, new Rectangle(Global.Width / 2 - backgroundTexture.Width / 2, Global.Height / 2 - backgroundTexture.Height / 2, backgroundTexture.Width, backgroundTexture.Height), Color.White);

            string title = Localization.GetString("Scoreboard") + " - " + Localization.GetString(Global.StringDifficulty(difficulty));
            spriteBatch.DrawString(font, title, new Vector2(Global.Width / 2 - font.MeasureString(title).X / 2, Global.Height / 20), Color.Black);

            // The button strip, as on the how-to-play screen: rows 642 to 704 of a 720-high
            // layout. The table fills the space between the title and the strip.
            int y = (int)((Global.Height / 720.0) * 642);
            int hei = (int)((Global.Height / 720.0) * 704) - y;
            int top = Global.Height / 20 + 2 * font.LineSpacing;
            int rowHeight = Math.Min(font.LineSpacing, (y - top) / 11);
            int columnWidth = Global.Width / 7;

            List<string> records = Scoreboard.GetRecords(difficulty);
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

            int k = (int)(leftArrow.Width * 0.8);
            int l = (int)(leftArrow.Height * 0.8);
            string previousMessage = Localization.GetString("toPrev");
            string exitMessage = Localization.GetString("toQuit");
            string nextMessage = Localization.GetString("toNext");
            float textY = y + hei / 2 - hintFont.MeasureString(exitMessage).Y / 2;

            // Click zones of a missing arrow collapse to an empty rectangle.
            if (difficulty > Global.Difficulty.Easy)
            {
                spriteBatch.DrawString(hintFont, previousMessage, new Vector2(55 + k, textY), Color.Black);
                spriteBatch.Draw(leftArrow, new Rectangle(50, y + hei / 2 - l / 2, k, l), Color.White);
                previous = new Rectangle(0, y, Global.Width / 3, hei);
            }
            else
                previous = new Rectangle(0, 0, 0, 0);

            int moveX = (int)((hintFont.MeasureString(exitMessage).X + 10 + k) / 2);
            spriteBatch.DrawString(hintFont, exitMessage, new Vector2(Global.Width / 2 - moveX + k + 5, textY), Color.Black);
            spriteBatch.Draw(escape, new Rectangle(Global.Width / 2 - moveX, y + hei / 2 - l / 2, k, l), Color.White);
            quit = new Rectangle(Global.Width / 3, y, Global.Width / 3, hei);

            if (difficulty < Global.Difficulty.Expert)
            {
                spriteBatch.DrawString(hintFont, nextMessage, new Vector2(Global.Width - 50 - (int)hintFont.MeasureString(nextMessage).X, textY), Color.Black);
                spriteBatch.Draw(rightArrow, new Rectangle(Global.Width - 50 - (int)hintFont.MeasureString(nextMessage).X - 5 - k, y + hei / 2 - l / 2, k, l), Color.White);
                next = new Rectangle(Global.Width / 3 * 2, y, Global.Width / 3, hei);
            }
            else
                next = new Rectangle(0, 0, 0, 0);

            spriteBatch.End();

            if (TransitionPosition > 0)
                ScreenManager.FadeBackBufferToBlack(1f - TransitionAlpha);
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
