/*
 * Draws a fixed background image behind the menu screens, centered in the window and faded by the
 * screen's transition alpha. Under it, the active profile's name is drawn centered near the bottom
 * edge. Each Update checks the topmost screen and hides the name while that screen is a
 * ProfileChooseScreen or a ResolutionMenuScreen. Draw reads this flag. Assets come from a content
 * manager that belongs to this screen and is created on the first LoadContent call.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace CagedMath
{
    /// <summary>
    /// The background screen sits behind all the other menu screens.
    /// It draws a background image that remains fixed in place regardless
    /// of whatever transitions the screens on top of it may be doing.
    /// </summary>
    public class BackgroundScreen : GameScreen
    {
        /// <summary>
        /// Private content manager, so UnloadContent releases only the assets loaded through it.
        /// </summary>
        private ContentManager content;
        private Texture2D backgroundTexture;
        private SpriteFont font;
        private bool showProfileName;

        public BackgroundScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            showProfileName = true;
        }

        public override void LoadContent()
        {
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            backgroundTexture = content.Load<Texture2D>(@"Textures\Menu\background");
            font = content.Load<SpriteFont>(@"Fonts\menufont");
        }

        public override void UnloadContent()
        {
            content.Unload();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Always passes false for coveredByOtherScreen, so the base update treats this screen
            // as uncovered whatever lies above it.
            base.Update(gameTime, otherScreenHasFocus, false);

            GameScreen[] screens = this.ScreenManager.GetScreens();
            // The last entry of the screen array is taken as the topmost screen.
            GameScreen topScreen = screens[screens.Length - 1];

            if (topScreen.GetType() == typeof(ProfileChooseScreen) || topScreen.GetType() == typeof(ResolutionMenuScreen))
            {
                showProfileName = false;
            }
            else
            {
                showProfileName = true;
            }
        }
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = this.ScreenManager.SpriteBatch;

            // Centers the texture at its own size; e.g. Global.Width 1280 and a 1024-wide texture
            // give x = 640 - 512 = 128.
            Rectangle backGroundRectangle = new Rectangle(Global.Width / 2 - backgroundTexture.Width / 2, Global.Height / 2 - backgroundTexture.Height / 2,
                                                            backgroundTexture.Width, backgroundTexture.Height);

            string name = Global.ActiveProfile.Name;

            spriteBatch.Begin();

            spriteBatch.Draw(backgroundTexture, backGroundRectangle, new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha));

            if (showProfileName)
            {
                // Centers the name horizontally and places its bottom 10 pixels above the window's
                // bottom edge.
                spriteBatch.DrawString(font, name, new Vector2(Global.Width / 2 - font.MeasureString(name).X / 2, Global.Height - font.MeasureString(name).Y - 10), Color.Black);
            }

            spriteBatch.End();
        }
    }
}
