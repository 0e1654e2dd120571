/*
 * Shows a series of instruction images, one set per language. The user pages through them with the
 * arrow keys, the mouse wheel or clicks in the footer, and returns to the main menu with the pause
 * input or a click in the middle of the footer. Draw lays out the footer and stores the three
 * click areas, and HandleInput tests clicks against them on later frames, so the areas follow the
 * most recent Draw. index selects the image and is held between 0 and screenCount - 1.
 */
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
    public class HowToPlayScreen : GameScreen
    {
        #region Fields

        /// <summary>
        /// One inner list per language, indexed by Localization.CurrentLanguage in Draw;
        /// LoadContent fills entries 0 and 1.
        /// </summary>
        List<List<Texture2D>> screens;
        ContentManager content;
        SpriteFont font;

        Texture2D backgroundFrame;
        Texture2D backgroundTexture;
        Texture2D leftArrow;
        Texture2D rightArrow;
        Texture2D escape;

        float pauseAlpha;
        int index;
        int screenCount;

        Rectangle next;
        Rectangle quit;
        Rectangle previous;
        #endregion

        public HowToPlayScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.3);
            TransitionOffTime = TimeSpan.FromSeconds(0.1);
            screens = new List<List<Texture2D>>();
            for (int i = 0; i < Localization.Languages; i++)
                screens.Add(new List<Texture2D>());
            index = 0;
            // Matches the five images per language that LoadContent loads, with i running from 1
            // to 5.
            screenCount = 5;

            next = new Rectangle();
            quit = new Rectangle();
            previous = new Rectangle();
        }
        public override void LoadContent()
        {
            // The ContentManager is created once and reused if LoadContent runs again;
            // UnloadContent releases everything it loaded.
            if(content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            font = content.Load<SpriteFont>("Fonts\\howtoplayfont");
            backgroundFrame = content.Load<Texture2D>("Textures\\HowToPlay\\howtoplay");
            backgroundTexture = content.Load<Texture2D>("Textures\\Menu\\background");
            leftArrow = content.Load<Texture2D>("Textures\\Keys\\leftArrow");
            rightArrow = content.Load<Texture2D>("Textures\\Keys\\rightArrow");
            escape = content.Load<Texture2D>("Textures\\Keys\\escape");

            for (int i = 1; i < 6; i++)
            {
                // Image names end in the language suffix: i = 3 loads screen3EN into list 0 and
                // screen3CZ into list 1.
                screens[0].Add(content.Load<Texture2D>("Textures\\HowToPlay\\screen" + i.ToString() + "EN")); 
                screens[1].Add(content.Load<Texture2D>("Textures\\HowToPlay\\screen" + i.ToString() + "CZ"));
            }
        }

        public override void UnloadContent()
        {
            content.Unload();
        }

        public override void HandleInput(InputState input)
        {
            int playerIndex = (int)ControllingPlayer;
            KeyboardState keyboardState = input.CurrentKeyboardStates[playerIndex];
            KeyboardState lastKeyboardState = input.LastKeyboardStates[playerIndex];
            GamePadState gamePadState = input.CurrentGamePadStates[playerIndex];
            int scroll = input.MouseScrollChange;
            // Leaving exits this screen and adds a new background screen and main menu screen.
            if (input.IsPauseGame(ControllingPlayer) ||
                input.IsMouseClickIn(quit))
            {
                ExitScreen();
                Global.SoundManager.PlaySound("button");
                ScreenManager.AddScreen(new BackgroundScreen(), null);
                ScreenManager.AddScreen(new MainMenuScreen(), null);
            }
            // A key counts only on the frame it goes down, because the previous state must show it
            // up; scrolling the wheel up also steps back.
            if ((keyboardState.IsKeyDown(Keys.Left) && lastKeyboardState.IsKeyUp(Keys.Left)) ||
                scroll > 0 ||
                input.IsMouseClickIn(previous))
            {
                // Clamped at the first image: at index 0 a step back stays at 0, though the button
                // sound still plays.
                if (--index < 0)
                    index = 0;
                Global.SoundManager.PlaySound("button");
            }
            if ((keyboardState.IsKeyDown(Keys.Right) && lastKeyboardState.IsKeyUp(Keys.Right)) ||
                (scroll < 0 ||
                input.IsMouseClickIn(next)))
            {
                // Clamped at the last image: from index 4, ++index gives 5, which is set back to
                // 4.
                if (++index > screenCount - 1)
                    index = screenCount - 1;
                Global.SoundManager.PlaySound("button");
            }
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // The base call is never told that the screen is covered. pauseAlpha moves by 1/32 per
            // update, so a full fade in either direction takes 32 updates.
            base.Update(gameTime, otherScreenHasFocus, false);
            // Gradually fade in or out depending on whether we are covered by the pause screen.
            if (coveredByOtherScreen)
                pauseAlpha = Math.Min(pauseAlpha + 1f / 32, 1);
            else
                pauseAlpha = Math.Max(pauseAlpha - 1f / 32, 0);
        }
        public override void Draw(GameTime gameTime)
        {
            ScreenManager.GraphicsDevice.Clear(ClearOptions.Target, Color.Black, 0, 0);

            // UI is drawn in a semitransparent batch.
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            spriteBatch.Begin();

            // The background is drawn at its own size, centred, and the frame is stretched over
            // the whole window.
            spriteBatch.Draw(backgroundTexture, new Rectangle(Global.Width / 2 - backgroundTexture.Width / 2, Global.Height / 2 - backgroundTexture.Height / 2, backgroundTexture.Width, backgroundTexture.Height), Color.White);
            spriteBatch.Draw(backgroundFrame, new Rectangle(0, 0, Global.Width, Global.Height), Color.White);

            string previousMessage = Localization.GetString("toPrev");
            string exitMessage = Localization.GetString("toQuit");
            string nextMessage = Localization.GetString("toNext");

            // All three key icons are drawn at 80% of the left-arrow texture's size.
            int keyWidth = (int)(leftArrow.Width * 0.8);
            int keyHeight = (int)(leftArrow.Height * 0.8);

            // The footer sits where rows 642 to 704 would be on a 720-pixel-high screen, scaled to
            // the real height: at 1080, y is 963, bottom is 1056 and hei is 93.
            int y = (int)((Global.Height / 720.0) * 642);
            int bottom = (int)((Global.Height / 720.0) * 704);
            int hei = bottom - y;

            if (index > 0)
            {
                spriteBatch.DrawString(font, previousMessage, new Vector2(55 + keyWidth, y + hei / 2 - font.MeasureString(previousMessage).Y / 2), Color.White);
                spriteBatch.Draw(leftArrow, new Rectangle(50, y + hei / 2 - keyHeight / 2, keyWidth, keyHeight), Color.White);
                // The click areas split the footer into thirds, with previous on the left, quit in
                // the middle and next on the right, each 640 pixels wide on a 1920-wide window.
                previous = new Rectangle(0, y, Global.Width / 3, hei);
            }
            else
            {
                // With no earlier image, the area has no size, so the footer's left third offers
                // nothing to click.
                previous = new Rectangle(0, 0, 0, 0);
            }

            // moveX is half the combined width of the label, a 10-pixel gap and the escape icon.
            // The icon starts moveX left of centre and the label follows it, so the pair sits
            // about centred.
            int moveX = (int)((font.MeasureString(exitMessage).X + 10 + keyWidth) / 2);

            // Every footer label is centred vertically using the height of previousMessage.
            spriteBatch.DrawString(font, exitMessage, new Vector2(Global.Width / 2 - moveX + keyWidth + 5, y + hei / 2 - font.MeasureString(previousMessage).Y / 2), Color.White);
            spriteBatch.Draw(escape, new Rectangle(Global.Width / 2 - moveX, y + hei / 2 - keyHeight / 2, keyWidth, keyHeight), Color.White);
            quit = new Rectangle(Global.Width / 3, y, Global.Width / 3, hei);

            if (index < screenCount - 1)
            {
                spriteBatch.DrawString(font, nextMessage, new Vector2(Global.Width - 50 - (int)font.MeasureString(nextMessage).X, y + hei / 2 - font.MeasureString(previousMessage).Y / 2), Color.White);
                spriteBatch.Draw(rightArrow, new Rectangle(Global.Width - 50 - (int)font.MeasureString(nextMessage).X - 5 - keyWidth, y + hei / 2 - keyHeight / 2, keyWidth, keyHeight), Color.White);
                next = new Rectangle(Global.Width / 3 * 2, y, Global.Width / 3, hei);
            }
            else
            {
                next = new Rectangle(0, 0, 0, 0);
            }
            // The image is scaled by the smaller ratio so that it fits: a 1024x768 image in
            // 1920x1080 gives ratios 1.875 and 1.40625 and is drawn at 1440x1080, centred
            // vertically but starting at x = 0. It is drawn after the footer in the same batch, so
            // it covers the footer where the two overlap.
            Texture2D screen = screens[(int)Localization.CurrentLanguage][index];
            float ratioW = (float)Global.Width / screen.Width;
            float ratioH = (float)Global.Height / screen.Height;
            float ratio = Math.Min(ratioW, ratioH);

            int screenHei = (int)(screen.Height * ratio);
            int screenY = Global.Height / 2 - screenHei / 2;
            spriteBatch.Draw(screen, new Rectangle(0, screenY, (int)(screen.Width * ratio), (int)(screen.Height * ratio)), Color.White);

            spriteBatch.End();

            // The fade applies during transitions and while pauseAlpha is above zero. pauseAlpha
            // is halved in the lerp, so a fully covered screen that is not transitioning gets an
            // alpha of 0.5.
            if (TransitionPosition > 0 || pauseAlpha > 0)
            {
                float alpha = MathHelper.Lerp(1f - TransitionAlpha, 1f, pauseAlpha / 2);
                ScreenManager.FadeBackBufferToBlack(alpha);
            }
        }
    }
}
