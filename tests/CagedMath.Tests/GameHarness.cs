using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CagedMath.Tests
{
    /// <summary>
    /// Test harness (not game code): starts the real GameStateManagementGame once for the run,
    /// with the isolated store under a fresh temp XDG_DATA_HOME, steps it frame by frame and
    /// feeds screens chosen key and mouse states. Needs a display (xvfb-run -a) and
    /// ALSOFT_DRIVERS=null in the environment.
    /// </summary>
    public class GameHarness : IDisposable
    {
        public GameStateManagementGame Game { get; private set; }

        public GameHarness()
        {
            string data = Path.Combine(Path.GetTempPath(), "cagedmath-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(data);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);

            Game = new GameStateManagementGame();
            Step();
            StartScreens = Screens.Select(s => s.GetType()).ToArray();
        }

        /// <summary>The screens the game showed after its first frame, bottom first.</summary>
        public Type[] StartScreens { get; private set; }

        public GraphicsDeviceManager Graphics
        {
            get { return (GraphicsDeviceManager)Game.Services.GetService(typeof(IGraphicsDeviceService)); }
        }

        public ScreenManager ScreenManager
        {
            get { return Game.Components.OfType<ScreenManager>().First(); }
        }

        public GameScreen[] Screens
        {
            get { return ScreenManager.GetScreens(); }
        }

        /// <summary>The topmost screen that is not on its way out.</summary>
        public GameScreen Top
        {
            get { return Screens.Last(s => !s.IsExiting); }
        }

        /// <summary>Runs the given number of frames (about 17 ms of game time each).</summary>
        public void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
                Game.RunOneFrame();
        }

        /// <summary>Runs frames until the transitions of about half a second are over.</summary>
        public void Settle()
        {
            Step(45);
        }

        /// <summary>Empties the store and brings the game back to its start (Reload).</summary>
        public void Restart()
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForDomain())
                foreach (string file in store.GetFileNames())
                    store.DeleteFile(file);

            Localization.CurrentLanguage = Localization.Language.English;
            Reload();
        }

        /// <summary>
        /// Brings the game back to its start on the stored profiles: Global initialized anew,
        /// the background and the profile screen.
        /// </summary>
        public void Reload()
        {
            foreach (GameScreen screen in Screens)
                ScreenManager.RemoveScreen(screen);

            Global.Initialize();
            ScreenManager.AddScreen(new BackgroundScreen(), null);
            ScreenManager.AddScreen(new ProfileChooseScreen(), null);
            Settle();
        }

        /// <summary>Gives the topmost screen one frame of input, then settles the game.</summary>
        public void Send(InputState input)
        {
            Top.HandleInput(input);
            Settle();
        }

        /// <summary>
        /// Moves the topmost menu's selection to the entry (its private selectedEntry) and
        /// presses Enter on it.
        /// </summary>
        public void Choose(int entryIndex)
        {
            typeof(MenuScreen).GetField("selectedEntry", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Top, entryIndex);
            Send(Press(Keys.Enter));
        }

        /// <summary>The text of the topmost message box (its private message field).</summary>
        public string Message
        {
            get { return (string)typeof(MessageBoxScreen).GetField("message", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Top); }
        }

        /// <summary>
        /// Whether Game.Exit was called since the last frame; clears the request so the game
        /// runs on for the other tests.
        /// </summary>
        public bool TakeExitRequest()
        {
            FieldInfo shouldExit = typeof(Game).GetField("_shouldExit", BindingFlags.NonPublic | BindingFlags.Instance);
            bool requested = (bool)shouldExit.GetValue(Game);
            shouldExit.SetValue(Game, false);
            typeof(Game).GetField("_suppressDraw", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Game, false);
            return requested;
        }

        /// <summary>The keys go down in this frame.</summary>
        public static InputState Press(params Keys[] keys)
        {
            InputState input = new InputState();
            for (int i = 0; i < InputState.MaxInputs; i++)
            {
                input.CurrentKeyboardStates[i] = new KeyboardState(keys);
                input.LastKeyboardStates[i] = new KeyboardState();
            }
            return input;
        }

        /// <summary>The keys come up in this frame (a text box types on release).</summary>
        public static InputState Release(params Keys[] keys)
        {
            InputState input = new InputState();
            for (int i = 0; i < InputState.MaxInputs; i++)
            {
                input.CurrentKeyboardStates[i] = new KeyboardState();
                input.LastKeyboardStates[i] = new KeyboardState(keys);
            }
            return input;
        }

        /// <summary>The left button goes down at (x, y), the pointer having come from elsewhere.</summary>
        public static InputState Click(int x, int y)
        {
            InputState input = Press();
            input.CurrentMouseState = new MouseState(x, y, 0, ButtonState.Pressed, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released);
            input.LastMouseState = new MouseState(x + 1, y + 1, 0, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released);
            return input;
        }

        /// <summary>The mouse wheel turns by the given amount (above zero: up).</summary>
        public static InputState Scroll(int change)
        {
            InputState input = Press();
            input.MouseScrollChange = change;
            return input;
        }

        /// <summary>Types lower-case letters into the topmost text box, then presses Enter.</summary>
        public void TypeAndAccept(string text)
        {
            foreach (char c in text)
            {
                Top.HandleInput(Release((Keys)char.ToUpperInvariant(c)));
                Step();
            }
            Send(Press(Keys.Enter));
        }

        public void Dispose()
        {
            Game.Dispose();
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameHarness>
    {
    }
}
