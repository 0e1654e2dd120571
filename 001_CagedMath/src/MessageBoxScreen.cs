using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace CagedMath
{
    /// <summary>
    /// A popup message box screen, used to display "are you sure?"
    /// confirmation messages.
    /// </summary>
    public class MessageBoxScreen : GameScreen
    {
        #region Fields
        private string message;
        private string firstButtonText;
        private string secondButtonText;

        private Texture2D background;
        private SpriteFont hintFont;
        private SpriteFont messageFont;
        private Texture2D enter;
        private Texture2D escape;

        /// <summary>
        /// When true, only the accept hint is drawn, the whole bottom strip accepts, and cancel by
        /// key or click is ignored.
        /// </summary>
        private bool onlyConfirm;
        /// <summary>
        /// The click areas are rebuilt on every Draw to follow the box's size and position. They
        /// are zero-sized until the first Draw.
        /// </summary>
        private Rectangle accept;
        private Rectangle cancel; 
        #endregion Fields

        #region Events
        public event EventHandler<PlayerIndexEventArgs> Accepted;

        public event EventHandler<PlayerIndexEventArgs> Cancelled;
        #endregion Events

        #region Initialization
        /// <summary>
        /// Constructor takes the message, the accept and cancel button texts
        /// and whether only the accept button is shown.
        /// </summary>
        public MessageBoxScreen(string message, string firstButton, string secondButton, bool onlyConfirm)
        {
            this.message = message;
            this.onlyConfirm = onlyConfirm;
            // Marks this screen as a popup, so the screens beneath are still drawn and Draw then
            // darkens them.
            IsPopup = true;

            firstButtonText = firstButton;
            secondButtonText = secondButton;

            accept = new Rectangle();
            cancel = new Rectangle();

            // TransitionAlpha, which changes over these times, drives both the darkening and the
            // box's fade.
            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }

        /// <summary>
        /// Loads graphics content for this screen. This uses the shared ContentManager
        /// provided by the Game class, so the content will remain loaded forever.
        /// Whenever a subsequent MessageBoxScreen tries to load this same content,
        /// it will just get back another reference to the already loaded data.
        /// </summary>
        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;

            background = content.Load<Texture2D>("Textures\\MessageBox\\messagebox");

            hintFont = content.Load<SpriteFont>("Fonts\\messagehintfont");
            messageFont = content.Load<SpriteFont>("Fonts\\messagefont");

            escape = content.Load<Texture2D>("Textures\\Keys\\escape");
            enter = content.Load<Texture2D>("Textures\\Keys\\enter");
        }
        #endregion Initialization

        #region Handle Input
        /// <summary>
        /// Responds to user input, accepting or cancelling the message box.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;

            // We pass in our ControllingPlayer, which may either be null (to
            // accept input from any player) or a specific index. If we pass a null
            // controlling player, the InputState helper returns to us which player
            // actually provided the input. We pass that through to our Accepted and
            // Cancelled events, so they can tell which player triggered them.
            if (input.IsMessageAccept(ControllingPlayer, out playerIndex) || input.IsMouseClickIn(accept))
            {
                // Accept is tested first, so if accept and cancel both happen in one frame, accept
                // wins. The key check runs before the mouse check, so playerIndex is assigned even
                // when a click triggers this.
                Global.SoundManager.PlaySound("button");

                // Raise the accepted event, then exit the message box.
                if (Accepted != null)
                    Accepted(this, new PlayerIndexEventArgs(playerIndex));

                // The event is raised before ExitScreen, so handlers run while the box is still on
                // the screen stack.
                ExitScreen();
            }
            else if ((input.IsMenuCancel(ControllingPlayer, out playerIndex) || input.IsMouseClickIn(cancel)) && !onlyConfirm)
            {
                // Never reached when onlyConfirm is set, because the whole condition then fails.
                Global.SoundManager.PlaySound("button");

                // Raise the cancelled event, then exit the message box.
                if (Cancelled != null)
                    Cancelled(this, new PlayerIndexEventArgs(playerIndex));

                ExitScreen();
            }
        }
        #endregion Handle Input

        #region Draw
        /// <summary>
        /// Draws the message box.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            // Darken down any other screens that were drawn beneath the popup.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            // Center the message box in the viewport.

            int width = (int)messageFont.MeasureString(message).X;

            // This adds a 50 px margin on each side of the text. For example, a 400 px message
            // gives a 500 px box at Global.Width / 2 - 250. The height is always the texture's
            // height, so longer text only widens the box.
            int backgroundWidth = width + 100;
            int backgroundHeight = background.Height;
            int backgroundX = Global.Width / 2 - backgroundWidth / 2;
            int backgroundY = Global.Height / 2 - backgroundHeight / 2;

            Rectangle rectangle = new Rectangle(backgroundX, backgroundY, backgroundWidth, backgroundHeight);

            // Scales every channel, including alpha, so the box and icons fade in and out with the
            // transition.
            Color color = Color.White * TransitionAlpha;

            spriteBatch.Begin();

            DrawMessage(spriteBatch, rectangle, color);
            DrawButtons(spriteBatch, rectangle, color);

            spriteBatch.End();
        }

        private void DrawMessage(SpriteBatch spriteBatch, Rectangle rectangle, Color color)
        {
            spriteBatch.Draw(background, rectangle, color);

            Vector2 messagePos;

            // Only the first two lines of a multi-line message are drawn. Each is centred on its
            // own, and the second sits 50 px below the first.
            if (message.Contains(Environment.NewLine))
            {
                string[] splitted = message.Split(new string[] { Environment.NewLine },StringSplitOptions.None);

                // The full message height is halved, so the two-line block is centred around 80 px
                // below the box top.
                messagePos = new Vector2(
                    rectangle.X + rectangle.Width / 2 - messageFont.MeasureString(splitted[0]).X / 2,
                    rectangle.Y + 80 - messageFont.MeasureString(message).Y / 2);

                spriteBatch.DrawString(messageFont, splitted[0], messagePos, Color.Black);

                messagePos = new Vector2(
                    rectangle.X + rectangle.Width / 2 - messageFont.MeasureString(splitted[1]).X / 2,
                    messagePos.Y + 50);

                spriteBatch.DrawString(messageFont, splitted[1], messagePos, Color.Black);

            }

            else
            {
                // A 50 px left offset centres a single line, because the box is exactly the text
                // width plus 100.
                messagePos = new Vector2(
                    rectangle.X + 50,
                    rectangle.Y + 80 - messageFont.MeasureString(message).Y / 2);

                spriteBatch.DrawString(messageFont, message, messagePos, Color.Black);
            }
        }
        private void DrawButtons(SpriteBatch spriteBatch, Rectangle rectangle, Color color)
        {
            // Key icons are drawn at 60% of the enter texture's size. The escape icon uses the
            // same size.
            int hintWidth = (int)(enter.Width * 0.6);
            int hintHeight = (int)(enter.Height * 0.6);

            if (onlyConfirm)
            {
                string acceptButton = firstButtonText;
                // The icon, a 5 px gap and the text are measured as one unit so they can be
                // centred together.
                int width = (int)(hintWidth + 5 + hintFont.MeasureString(acceptButton).X);

                Rectangle acceptRectangle = new Rectangle(rectangle.X + rectangle.Width / 2 - width / 2, rectangle.Y + rectangle.Height - 45, hintWidth, hintHeight);

                spriteBatch.Draw(enter, acceptRectangle, color);

               spriteBatch.DrawString(hintFont, acceptButton,
                new Vector2(rectangle.X + rectangle.Width / 2 - width / 2 + hintWidth + 5, rectangle.Y + rectangle.Height - 42), Color.White);

                // The whole bottom 55 px strip of the box accepts clicks, not just the icon and
                // its text.
                accept = new Rectangle(rectangle.X, rectangle.Y + rectangle.Height - 55, rectangle.Width, 55);
            }

            else
            {
                string acceptButton = firstButtonText;
                string cancelButton = secondButtonText;

               // Cancel is on the left: its icon sits 80 px in, and its text is 5 px past the
               // icon.
               Rectangle cancelRectangle = new Rectangle(rectangle.X + 80, rectangle.Y + rectangle.Height - 45, hintWidth, hintHeight);
               // Accept is right-aligned, with its text ending 80 px from the right edge and the
               // icon 5 px before the text. The text is drawn 3 px lower than the icons.
               Rectangle acceptRectangle = new Rectangle(rectangle.X + rectangle.Width - 85 - (int)hintFont.MeasureString(acceptButton).X - hintWidth, rectangle.Y + rectangle.Height - 45, hintWidth, hintHeight);

                spriteBatch.Draw(escape, cancelRectangle, color);
                spriteBatch.Draw(enter, acceptRectangle, color);

                spriteBatch.DrawString(hintFont, cancelButton,
                new Vector2(rectangle.X + 85 + hintWidth, rectangle.Y + rectangle.Height - 42), Color.White);
              
                spriteBatch.DrawString(hintFont, acceptButton,
                 new Vector2(rectangle.X + rectangle.Width - 80 - hintFont.MeasureString(acceptButton).X, rectangle.Y + rectangle.Height - 42), Color.White);
             
                // The strip is split in half to match the layout: the left half cancels (escape)
                // and the right half accepts (enter).
                cancel = new Rectangle(rectangle.X, rectangle.Y + rectangle.Height - 55, rectangle.Width / 2, 55);
                accept = new Rectangle(rectangle.X + rectangle.Width / 2, rectangle.Y + rectangle.Height - 55, rectangle.Width / 2, 55);
            }
        } 
        #endregion Draw
    }
}
