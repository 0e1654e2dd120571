/*
 * Popup that collects one line of typed text, capped at a length chosen by the input type.
 * HandleInput runs each frame: Enter or a click in the accept area raises Accepted, and Escape or
 * a click in the cancel area raises Cancelled, each followed by ExitScreen. It then turns key
 * releases into characters, adding at most one per call. Backspace is handled before the length
 * cap, so a full box can still be shortened. Draw sizes the box to the prompt text and draws the
 * prompt, the typed text and the key hints. DrawButtons also recomputes the mouse hit areas that
 * HandleInput tests, so those areas follow the most recent Draw.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion

namespace CagedMath
{
    /// <summary>
    /// A popup screen that asks the user to type a line of text,
    /// such as an IP address, a message or a profile name.
    /// </summary>
    public class TextInputBoxScreen : GameScreen
    {
        private string message;
        private Texture2D background;
        private SpriteFont hintFont;
        private SpriteFont messageFont;
        private Texture2D enter;
        private Texture2D escape;
        /// <summary>
        /// Upper bound on UserInput's length. It stays 0 when the input type is none of the three
        /// handled in the constructor, and then the length check rejects every character.
        /// </summary>
        private int maximalLength;
        /// <summary>
        /// Mouse hit areas for accept and cancel. DrawButtons rewrites them on every draw, and
        /// until the first draw they are empty rectangles.
        /// </summary>
        private Rectangle accept;
        private Rectangle cancel;
        /// <summary>
        /// In IP mode letters are skipped, and only digits and periods can be typed.
        /// </summary>
        private Global.TextInput inputType;

        /// <summary>
        /// The typed text so far. Accepted handlers can read it before the screen exits.
        /// </summary>
        public string UserInput { get; set; }

        /// <summary>
        /// Both events are raised before ExitScreen is called, with the index of the player who
        /// triggered them.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> Accepted;
        public event EventHandler<PlayerIndexEventArgs> Cancelled;

        public TextInputBoxScreen(string message, Global.TextInput input)
        {
            this.message = message;
            inputType = input;
            if (inputType == Global.TextInput.IP) maximalLength = 15;
            if (inputType == Global.TextInput.Message) maximalLength = 30;
            if (inputType == Global.TextInput.ProfileName) maximalLength = 12;
            UserInput = string.Empty;


            IsPopup = true;

            // Empty until DrawButtons gives them the box's real bounds.
            accept = new Rectangle();
            cancel = new Rectangle();

            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }


        /// <summary>
        /// Loads the message box content.
        /// </summary>
        public override void LoadContent()
        {
            // Uses the game's shared content manager rather than a private one. This class has no
            // UnloadContent, so these assets stay with the game's content.
            ContentManager content = ScreenManager.Game.Content;
            background = content.Load<Texture2D>(@"Textures\MessageBox\messagebox");
            hintFont = content.Load<SpriteFont>(@"Fonts\messagehintfont");
            messageFont = content.Load<SpriteFont>(@"Fonts\messagefont");
            escape = content.Load<Texture2D>(@"Textures\Keys\escape");
            enter = content.Load<Texture2D>(@"Textures\Keys\enter");
        }

        /// <summary>
        /// Handles input for the message box, processing any key
        /// strokes in the format that the user defined by input type.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex = ((PlayerIndex)ControllingPlayer);
            // A key counts when it was down in the last state and up in the current one, i.e. on
            // release. Holding a key down therefore adds only one character.
            KeyboardState lastState = input.LastKeyboardStates[(int)playerIndex];
            KeyboardState currentState = input.CurrentKeyboardStates[(int)playerIndex];

            // Accept is tested first, so when accept and cancel input arrive in the same frame,
            // only Accepted is raised.
            if (input.IsMessageAccept(ControllingPlayer, out playerIndex) || input.IsMouseClickIn(accept))
            {
                if (Accepted != null)
                    Accepted(this, new PlayerIndexEventArgs(playerIndex));

                // The method does not return here, so the backspace and character checks below
                // still run in this same call.
                ExitScreen();
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex) || input.IsMouseClickIn(cancel))
            {
                if (Cancelled != null)
                    Cancelled(this, new PlayerIndexEventArgs(playerIndex));

                ExitScreen();
            }

            // On Backspace remove the last character
            if (lastState.IsKeyDown(Keys.Back) && currentState.IsKeyUp(Keys.Back))
                if (UserInput.Length > 0)
                    UserInput = UserInput.Substring(0, UserInput.Length - 1);

            // At the limit another character would overflow, stop processing
            if (UserInput.Length >= maximalLength) return;

            // Help variable for uppercase handling.
            bool isUpper = false;
            // Shift is read from the current state, so it must still be held when the letter key
            // is released. Caps Lock is not consulted.
            if ((currentState.IsKeyDown(Keys.LeftShift)) || (currentState.IsKeyDown(Keys.RightShift))) isUpper = true;

            // Every mode accepts digits and the period key. Letters are accepted in every mode
            // except IP, and no other characters are accepted.
            if (inputType != Global.TextInput.IP)
            {
                // Each branch returns after appending, so if several keys are released in one
                // frame, only the first in A to Z order is kept; e.g. A and B released together
                // add just "a".
                if (lastState.IsKeyDown(Keys.A) && currentState.IsKeyUp(Keys.A))
                {
                    if (isUpper) UserInput += "A";
                    else UserInput += "a";
                    return;
                }
                if (lastState.IsKeyDown(Keys.B) && currentState.IsKeyUp(Keys.B))
                {
                    if (isUpper) UserInput += "B";
                    else UserInput += "b";
                    return;
                }
                if (lastState.IsKeyDown(Keys.C) && currentState.IsKeyUp(Keys.C))
                {
                    if (isUpper) UserInput += "C";
                    else UserInput += "c";
                    return;
                }
                if (lastState.IsKeyDown(Keys.D) && currentState.IsKeyUp(Keys.D))
                {
                    if (isUpper) UserInput += "D";
                    else UserInput += "d";
                    return;
                }
                if (lastState.IsKeyDown(Keys.E) && currentState.IsKeyUp(Keys.E))
                {
                    if (isUpper) UserInput += "E";
                    else UserInput += "e";
                    return;
                }
                if (lastState.IsKeyDown(Keys.F) && currentState.IsKeyUp(Keys.F))
                {
                    if (isUpper) UserInput += "F";
                    else UserInput += "f";
                    return;
                }
                if (lastState.IsKeyDown(Keys.G) && currentState.IsKeyUp(Keys.G))
                {
                    if (isUpper) UserInput += "G";
                    else UserInput += "g";
                    return;
                }
                if (lastState.IsKeyDown(Keys.H) && currentState.IsKeyUp(Keys.H))
                {
                    if (isUpper) UserInput += "H";
                    else UserInput += "h";
                    return;
                }
                if (lastState.IsKeyDown(Keys.I) && currentState.IsKeyUp(Keys.I))
                {
                    if (isUpper) UserInput += "I";
                    else UserInput += "i";
                    return;
                }
                if (lastState.IsKeyDown(Keys.J) && currentState.IsKeyUp(Keys.J))
                {
                    if (isUpper) UserInput += "J";
                    else UserInput += "j";
                    return;
                }
                if (lastState.IsKeyDown(Keys.K) && currentState.IsKeyUp(Keys.K))
                {
                    if (isUpper) UserInput += "K";
                    else UserInput += "k";
                    return;
                }
                if (lastState.IsKeyDown(Keys.L) && currentState.IsKeyUp(Keys.L))
                {
                    if (isUpper) UserInput += "L";
                    else UserInput += "l";
                    return;
                }
                if (lastState.IsKeyDown(Keys.M) && currentState.IsKeyUp(Keys.M))
                {
                    if (isUpper) UserInput += "M";
                    else UserInput += "m";
                    return;
                }
                if (lastState.IsKeyDown(Keys.N) && currentState.IsKeyUp(Keys.N))
                {
                    if (isUpper) UserInput += "N";
                    else UserInput += "n";
                    return;
                }
                if (lastState.IsKeyDown(Keys.O) && currentState.IsKeyUp(Keys.O))
                {
                    if (isUpper) UserInput += "O";
                    else UserInput += "o";
                    return;
                }
                if (lastState.IsKeyDown(Keys.P) && currentState.IsKeyUp(Keys.P))
                {
                    if (isUpper) UserInput += "P";
                    else UserInput += "p";
                    return;
                }
                if (lastState.IsKeyDown(Keys.Q) && currentState.IsKeyUp(Keys.Q))
                {
                    if (isUpper) UserInput += "Q";
                    else UserInput += "q";
                    return;
                }
                if (lastState.IsKeyDown(Keys.R) && currentState.IsKeyUp(Keys.R))
                {
                    if (isUpper) UserInput += "R";
                    else UserInput += "r";
                    return;
                }
                if (lastState.IsKeyDown(Keys.S) && currentState.IsKeyUp(Keys.S))
                {
                    if (isUpper) UserInput += "S";
                    else UserInput += "s";
                    return;
                }
                if (lastState.IsKeyDown(Keys.T) && currentState.IsKeyUp(Keys.T))
                {
                    if (isUpper) UserInput += "T";
                    else UserInput += "t";
                    return;
                }
                if (lastState.IsKeyDown(Keys.U) && currentState.IsKeyUp(Keys.U))
                {
                    if (isUpper) UserInput += "U";
                    else UserInput += "u";
                    return;
                }
                if (lastState.IsKeyDown(Keys.V) && currentState.IsKeyUp(Keys.V))
                {
                    if (isUpper) UserInput += "V";
                    else UserInput += "v";
                    return;
                }
                if (lastState.IsKeyDown(Keys.W) && currentState.IsKeyUp(Keys.W))
                {
                    if (isUpper) UserInput += "W";
                    else UserInput += "w";
                    return;
                }
                if (lastState.IsKeyDown(Keys.X) && currentState.IsKeyUp(Keys.X))
                {
                    if (isUpper) UserInput += "X";
                    else UserInput += "x";
                    return;
                }
                if (lastState.IsKeyDown(Keys.Y) && currentState.IsKeyUp(Keys.Y))
                {
                    if (isUpper) UserInput += "Y";
                    else UserInput += "y";
                    return;
                }
                if (lastState.IsKeyDown(Keys.Z) && currentState.IsKeyUp(Keys.Z))
                {
                    if (isUpper) UserInput += "Z";
                    else UserInput += "z";
                    // The Z branch is the last letter test. A frame with no letter released falls
                    // through to the period and digit checks.
                    return;
                }

            }


            // The period key is accepted in every mode, which lets IP input use the dotted form.
            if (lastState.IsKeyDown(Keys.OemPeriod) && currentState.IsKeyUp(Keys.OemPeriod))
            {
                UserInput += ".";
                return;
            }
            // The numpad key and the top-row digit key map to the same character. If both are
            // released in one frame, the digit is still added only once.
            if ((lastState.IsKeyDown(Keys.NumPad0) && currentState.IsKeyUp(Keys.NumPad0))  // Numpad !!
                || (lastState.IsKeyDown(Keys.D0) && currentState.IsKeyUp(Keys.D0))) // Normal !!
            {
                UserInput += "0";
                return;
            }
            if ((lastState.IsKeyDown(Keys.NumPad1) && currentState.IsKeyUp(Keys.NumPad1))
                || (lastState.IsKeyDown(Keys.D1) && currentState.IsKeyUp(Keys.D1)))
            {
                UserInput += "1";
                return;
            }
            if ((lastState.IsKeyDown(Keys.NumPad2) && currentState.IsKeyUp(Keys.NumPad2))
                || (lastState.IsKeyDown(Keys.D2) && currentState.IsKeyUp(Keys.D2)))
            {
                UserInput += "2";
                return;
            }
            if ((lastState.IsKeyDown(Keys.NumPad3) && currentState.IsKeyUp(Keys.NumPad3))
                || (lastState.IsKeyDown(Keys.D3) && currentState.IsKeyUp(Keys.D3)))
            {
                UserInput += "3";
                return;
            }
            if ((lastState.IsKeyDown(Keys.NumPad4) && currentState.IsKeyUp(Keys.NumPad4))
                || (lastState.IsKeyDown(Keys.D4) && currentState.IsKeyUp(Keys.D4)))
            {
                UserInput += "4";
                return;
            }
            if ((lastState.IsKeyDown(Keys.NumPad5) && currentState.IsKeyUp(Keys.NumPad5))
                || (lastState.IsKeyDown(Keys.D5) && currentState.IsKeyUp(Keys.D5)))
            {
                UserInput += "5";
                return;
            }
            if ((lastState.IsKeyDown(Keys.NumPad6) && currentState.IsKeyUp(Keys.NumPad6))
                || (lastState.IsKeyDown(Keys.D6) && currentState.IsKeyUp(Keys.D6)))
            {
                UserInput += "6";
                return;
            }
            if ((lastState.IsKeyDown(Keys.NumPad7) && currentState.IsKeyUp(Keys.NumPad7))
                || (lastState.IsKeyDown(Keys.D7) && currentState.IsKeyUp(Keys.D7)))
            {
                UserInput += "7";
                return;
            }
            if ((lastState.IsKeyDown(Keys.NumPad8) && currentState.IsKeyUp(Keys.NumPad8))
                || (lastState.IsKeyDown(Keys.D8) && currentState.IsKeyUp(Keys.D8)))
            {
                UserInput += "8";
                return;
            }
            if ((lastState.IsKeyDown(Keys.NumPad9) && currentState.IsKeyUp(Keys.NumPad9))
                || (lastState.IsKeyDown(Keys.D9) && currentState.IsKeyUp(Keys.D9)))
            {
                UserInput += "9";
                // Only one character can be added per call, so typing never exceeds maximalLength
                // by more than the check above allows.
                return;
            }
        }


        /// <summary>
        /// Draws the message box.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            
            // Fade the popup alpha during transitions.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2.0f / 3);

            // Center the message text in the viewport.
            int measureX = (int)messageFont.MeasureString(message).X;
            // Adds 100 pixels to the prompt width, leaving a 50-pixel margin on each side that
            // matches the prompt's x offset in DrawMessage. For example, a 300-pixel prompt gives
            // a 400-pixel box, and with Global.Width 1280 its left edge is at 640 - 200 = 440.
            int width = measureX + 100;
            // The height comes from the texture, so the background image is stretched only
            // horizontally.
            int height = background.Height;

            int titleBoxX = Global.Width / 2 - (width / 2);
            int titleBoxY = Global.Height / 2 - (height / 2);

            Rectangle titleBox = new Rectangle(titleBoxX, titleBoxY, width, height);

            // White scaled by TransitionAlpha fades the box and key icons during transitions. The
            // text is drawn in solid black or white and does not fade.
            Color color = Color.White * TransitionAlpha;

            spriteBatch.Begin();

            // Draw the message box.
            DrawMessage(spriteBatch, titleBox, color);
            // Drawn after the message so the key icons sit on top of the background. It also
            // refreshes the accept and cancel hit areas.
            DrawButtons(spriteBatch, titleBox, color);

            spriteBatch.End();
        }

        private void DrawMessage(SpriteBatch spriteBatch, Rectangle rectangle, Color color)
        {
            // A "|" is appended as a caret. The centering below measures the text including the
            // caret.
            string output = UserInput + "|";
            Vector2 messageLocation = new Vector2(rectangle.X + 50, rectangle.Y + 30);
            // Centers the input horizontally in the box and places it one prompt-line height below
            // the prompt.
            Vector2 inputLocation = new Vector2(rectangle.X + rectangle.Width / 2 - (messageFont.MeasureString(output).X / 2f),
                                                rectangle.Y + 30 + messageFont.MeasureString(message).Y);

            spriteBatch.Draw(background, rectangle, color);
            spriteBatch.DrawString(messageFont, message, messageLocation, Color.Black);
            spriteBatch.DrawString(messageFont, output, inputLocation, Color.Black);
        }

        private void DrawButtons(SpriteBatch spriteBatch, Rectangle rectangle, Color color)
        {
            // Both key icons are drawn at 60% of the enter texture's size, so the escape icon uses
            // enter's dimensions too.
            int width = (int)(enter.Width * 0.6);
            int height = (int)(enter.Height * 0.6);

            string acceptString = Localization.GetString("forAccept");
            string cancelString = Localization.GetString("forCancel");

            // Draw escape and enter buttons
            spriteBatch.Draw(escape, new Rectangle(rectangle.X + 80, rectangle.Y + rectangle.Height - 45, width, height), color);
            // Right-aligns the enter icon so it ends 85 pixels from the box's right edge minus the
            // accept text width. The text then starts at 80 pixels from that edge, leaving a
            // 5-pixel gap between icon and text.
            spriteBatch.Draw(enter, new Rectangle(rectangle.X + rectangle.Width - 85 - (int)(hintFont.MeasureString(acceptString).X) - width, 
                                                    rectangle.Y + rectangle.Height - 45, width, height), color);

            // Draw accept and cancel strings
            spriteBatch.DrawString(hintFont, cancelString, new Vector2(rectangle.X + 85 + width, rectangle.Y + rectangle.Height - 42), Color.White);
            // Mirrors the cancel side: there the escape icon starts 80 pixels in and its text 85
            // plus the icon width, also a 5-pixel gap.
            spriteBatch.DrawString(hintFont, acceptString, new Vector2(rectangle.X + rectangle.Width - 80 - hintFont.MeasureString(acceptString).X, rectangle.Y + rectangle.Height - 42), Color.White);

            // The bottom 55 pixels of the box are split into halves: the right half accepts and
            // the left half cancels. For a 400-wide box at x 440, accept covers x 640 to 840.
            accept = new Rectangle(rectangle.X + rectangle.Width / 2, rectangle.Y + rectangle.Height - 55, rectangle.Width / 2, 55);
            cancel = new Rectangle(rectangle.X, rectangle.Y + rectangle.Height - 55, rectangle.Width / 2, 55);
        }
    }
}
