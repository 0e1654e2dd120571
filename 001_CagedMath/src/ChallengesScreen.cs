#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace CagedMath
{
    /// <summary>
    /// The fifteen challenges of the active profile in pages of five: name, description and a
    /// mark that is green when the challenge is done. The bottom strip is split into thirds like
    /// the how-to-play screen: previous page, quit, next page.
    /// </summary>
    public class ChallengesScreen : GameScreen
    {
        #region Fields
        ContentManager content;
        SpriteFont font;
        SpriteFont hintFont;

        Texture2D backgroundTexture;
        Texture2D whiteTexture;
        Texture2D leftArrow;
        Texture2D rightArrow;
        Texture2D escape;

        int index;
        int pageCount;
        int perPage;

        /// <summary>
        /// What Global.Challenges must reach for each challenge: the last three hold the count of
        /// finished games, the others are set to 1 once done.
        /// </summary>
        int[] goals = new int[] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 10, 100, 1000 };

        Rectangle next;
        Rectangle quit;
        Rectangle previous;
        #endregion

        public ChallengesScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            index = 0;
            perPage = 5;
            pageCount = goals.Length / perPage;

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
            whiteTexture = content.Load<Texture2D>(@"Textures\Others\white");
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
            if ((input.IsNewKeyPress(Keys.Left, ControllingPlayer, out playerIndex) || input.IsMouseClickIn(previous)) && index > 0)
            {
                index--;
                Global.SoundManager.PlaySound("button");
            }
            if ((input.IsNewKeyPress(Keys.Right, ControllingPlayer, out playerIndex) || input.IsMouseClickIn(next)) && index < pageCount - 1)
            {
                index++;
                Global.SoundManager.PlaySound("button");
            }
        }

        public override void Draw(GameTime gameTime)
        {
            ScreenManager.GraphicsDevice.Clear(ClearOptions.Target, Color.Black, 0, 0);
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            spriteBatch.Begin();

            spriteBatch.Draw(backgroundTexture, new Rectangle(Global.Width / 2 - backgroundTexture.Width / 2, Global.Height / 2 - backgroundTexture.Height / 2, backgroundTexture.Width, backgroundTexture.Height), Color.White);

            string title = Localization.GetString("Challenges") + " - " + Localization.GetString("Page") + " " + (index + 1).ToString() + "/" + pageCount.ToString();
            spriteBatch.DrawString(font, title, new Vector2(Global.Width / 2 - font.MeasureString(title).X / 2, Global.Height / 20), Color.Black);

            // The button strip, as on the how-to-play screen: rows 642 to 704 of a 720-high
            // layout. The challenges share the space between the title and the strip.
            int y = (int)((Global.Height / 720.0) * 642);
            int hei = (int)((Global.Height / 720.0) * 704) - y;
            int top = Global.Height / 20 + 2 * font.LineSpacing;
            int blockHeight = (y - top) / perPage;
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

            int k = (int)(leftArrow.Width * 0.8);
            int l = (int)(leftArrow.Height * 0.8);
            string previousMessage = Localization.GetString("toPrev");
            string exitMessage = Localization.GetString("toQuit");
            string nextMessage = Localization.GetString("toNext");
            float textY = y + hei / 2 - hintFont.MeasureString(exitMessage).Y / 2;

            // Click zones of a missing arrow collapse to an empty rectangle.
            if (index > 0)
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

            if (index < pageCount - 1)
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
    }
}
