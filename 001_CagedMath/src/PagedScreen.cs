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
    /// A screen of pages under a title, turned like the how-to-play screen: the bottom strip is
    /// split into thirds that act as previous page, quit and next page, as do the arrow keys and
    /// Escape. ChallengesScreen and ScoreboardMenuScreen draw their pages on it.
    /// </summary>
    public abstract class PagedScreen : GameScreen
    {
        #region Fields
        ContentManager content;
        protected SpriteFont font;
        protected SpriteFont hintFont;

        Texture2D backgroundTexture;
        protected Texture2D whiteTexture;
        Texture2D leftArrow;
        Texture2D rightArrow;
        Texture2D escape;

        protected int index;
        int pageCount;

        Rectangle next;
        Rectangle quit;
        Rectangle previous;
        #endregion

        protected PagedScreen(int pageCount)
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            index = 0;
            this.pageCount = pageCount;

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

        /// <summary>
        /// The page stops at the first and the last, where the arrow is not drawn.
        /// </summary>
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

        /// <summary>
        /// The title of the current page.
        /// </summary>
        protected abstract string Title();

        /// <summary>
        /// Draws the current page between the title (top) and the button strip (bottom).
        /// </summary>
        protected abstract void DrawPage(SpriteBatch spriteBatch, int top, int bottom);

        public override void Draw(GameTime gameTime)
        {
            ScreenManager.GraphicsDevice.Clear(ClearOptions.Target, Color.Black, 0, 0);
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            spriteBatch.Begin();

            spriteBatch.Draw(backgroundTexture, new Rectangle(Global.Width / 2 - backgroundTexture.Width / 2, Global.Height / 2 - backgroundTexture.Height / 2, backgroundTexture.Width, backgroundTexture.Height), Color.White);

            string title = Title();
            spriteBatch.DrawString(font, title, new Vector2(Global.Width / 2 - font.MeasureString(title).X / 2, Global.Height / 20), Color.Black);

            // The button strip, as on the how-to-play screen: rows 642 to 704 of a 720-high
            // layout. The page fills the space between the title and the strip.
            int y = (int)((Global.Height / 720.0) * 642);
            int hei = (int)((Global.Height / 720.0) * 704) - y;
            DrawPage(spriteBatch, Global.Height / 20 + 2 * font.LineSpacing, y);

            int keyWidth = (int)(leftArrow.Width * 0.8);
            int keyHeight = (int)(leftArrow.Height * 0.8);
            string previousMessage = Localization.GetString("toPrev");
            string exitMessage = Localization.GetString("toQuit");
            string nextMessage = Localization.GetString("toNext");
            float textY = y + hei / 2 - hintFont.MeasureString(exitMessage).Y / 2;

            // Click zones of a missing arrow collapse to an empty rectangle.
            if (index > 0)
            {
                spriteBatch.DrawString(hintFont, previousMessage, new Vector2(55 + keyWidth, textY), Color.Black);
                spriteBatch.Draw(leftArrow, new Rectangle(50, y + hei / 2 - keyHeight / 2, keyWidth, keyHeight), Color.White);
                previous = new Rectangle(0, y, Global.Width / 3, hei);
            }
            else
                previous = new Rectangle(0, 0, 0, 0);

            int moveX = (int)((hintFont.MeasureString(exitMessage).X + 10 + keyWidth) / 2);
            spriteBatch.DrawString(hintFont, exitMessage, new Vector2(Global.Width / 2 - moveX + keyWidth + 5, textY), Color.Black);
            spriteBatch.Draw(escape, new Rectangle(Global.Width / 2 - moveX, y + hei / 2 - keyHeight / 2, keyWidth, keyHeight), Color.White);
            quit = new Rectangle(Global.Width / 3, y, Global.Width / 3, hei);

            if (index < pageCount - 1)
            {
                spriteBatch.DrawString(hintFont, nextMessage, new Vector2(Global.Width - 50 - (int)hintFont.MeasureString(nextMessage).X, textY), Color.Black);
                spriteBatch.Draw(rightArrow, new Rectangle(Global.Width - 50 - (int)hintFont.MeasureString(nextMessage).X - 5 - keyWidth, y + hei / 2 - keyHeight / 2, keyWidth, keyHeight), Color.White);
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
