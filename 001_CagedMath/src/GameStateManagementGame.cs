#region Using Statements
#if WINDOWS
using System.Windows.Forms;
#endif
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace CagedMath
{
    /// <summary>
    /// Sample showing how to manage different game states, with transitions
    /// between menu screens, a pause menu, etc.
    /// </summary>
    public class GameStateManagementGame : Game
    {
        GraphicsDeviceManager graphics;
        ScreenManager screenManager;

        /// <summary>
        /// Starts full screen at the desktop resolution, with the custom cursor set on the
        /// underlying form in a WINDOWS build. The window handle must already exist, which it does
        /// once the base Game constructor has run.
        /// </summary>
        public GameStateManagementGame()
        {
            Content.RootDirectory = "Content";

            graphics = new GraphicsDeviceManager(this);
            graphics.IsFullScreen = true;
            graphics.PreferredBackBufferWidth = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Width;
            graphics.PreferredBackBufferHeight = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height;

            IsMouseVisible = true;

#if WINDOWS
            Form window = (Form)Form.FromHandle(Window.Handle);
            window.Cursor = NativeMethods.LoadCustomCursor("Content\\Textures\\mouseCursor.ico");
#endif

            // Create the screen manager component.
            screenManager = new ScreenManager(this, graphics);
            screenManager.TraceEnabled = false;

            Components.Add(screenManager);

            Global.SoundManager = new SoundManager(this);
            // The sound manager is assigned before Initialize, which may depend on it.
            Global.Initialize();

            // Activate the first screens.
            screenManager.AddScreen(new BackgroundScreen(), null);
            screenManager.AddScreen(new ProfileChooseScreen(), null);
        }
        /// <summary>
        /// The mode change is applied in Draw, so a change to Global.Fullscreen takes effect on the
        /// next frame. It runs only when the device and the setting disagree.
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {
            graphics.GraphicsDevice.Clear(Color.Black);
            if (graphics.IsFullScreen != Global.Fullscreen)
            {
                Window.BeginScreenDeviceChange(Global.Fullscreen);
                graphics.IsFullScreen = Global.Fullscreen;
                Window.EndScreenDeviceChange(Window.ScreenDeviceName, Global.Width, Global.Height);
            }
            base.Draw(gameTime);
        }
    }
}
