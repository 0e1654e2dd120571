#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace CagedMath
{
    /// <summary>
    /// Base class for screens that contain a menu of options. The user can
    /// move up and down to select an entry, or point at one with the mouse,
    /// and pick it with Enter or a click, or cancel to back out of the screen.
    /// </summary>
    public abstract class MenuScreen : GameScreen
    {
        #region Fields

        List<MenuEntry> menuEntries = new List<MenuEntry>();
        int selectedEntry = 0;
        string menuTitle;
        SpriteFont font;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the list of menu entries, so derived classes can add or change the menu contents.
        /// </summary>
        protected IList<MenuEntry> MenuEntries
        {
            get { return menuEntries; }
        }

        #endregion

        #region Initialization

        /// <summary>
        /// The title is a Localization key. A popup menu stays over the screen that opened it,
        /// which is darkened beneath it.
        /// </summary>
        public MenuScreen(string menuTitle, bool isPopup)
        {
            this.menuTitle = menuTitle;
            IsPopup = isPopup;

            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void LoadContent()
        {
            font = ScreenManager.Game.Content.Load<SpriteFont>(@"Fonts\menufont");
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// Moves the selection by the keys or the pointer, and picks or cancels.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            if (input.IsMenuUp(ControllingPlayer))
            {
                selectedEntry--;

                if (selectedEntry < 0)
                    selectedEntry = menuEntries.Count - 1;
            }

            if (input.IsMenuDown(ControllingPlayer))
            {
                selectedEntry++;

                if (selectedEntry >= menuEntries.Count)
                    selectedEntry = 0;
            }

            // The pointer selects an entry only when it moves, so it does not undo the keys.
            bool mouseMoved = input.CurrentMouseState.X != input.LastMouseState.X ||
                              input.CurrentMouseState.Y != input.LastMouseState.Y;

            for (int i = 0; i < menuEntries.Count; i++)
            {
                Rectangle entryRectangle = GetEntryRectangle(i);

                if (mouseMoved && input.IsMouseIn(entryRectangle))
                    selectedEntry = i;

                if (input.IsMouseClickIn(entryRectangle))
                {
                    // A click has no player of its own; the controlling player, or the first.
                    OnSelectEntry(i, ControllingPlayer ?? PlayerIndex.One);
                    return;
                }
            }

            PlayerIndex playerIndex;

            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                OnSelectEntry(selectedEntry, playerIndex);
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                Global.SoundManager.PlaySound("button");
                OnCancel(playerIndex);
            }
        }

        /// <summary>
        /// Handler for when the user has chosen a menu entry.
        /// </summary>
        protected virtual void OnSelectEntry(int entryIndex, PlayerIndex playerIndex)
        {
            Global.SoundManager.PlaySound("button");
            menuEntries[entryIndex].OnSelectEntry(playerIndex);
        }

        /// <summary>
        /// Handler for when the user has cancelled the menu.
        /// </summary>
        protected virtual void OnCancel(PlayerIndex playerIndex)
        {
            ExitScreen();
        }

        /// <summary>
        /// Helper overload makes it easy to use OnCancel as a MenuEntry event handler.
        /// </summary>
        protected void OnCancel(object sender, PlayerIndexEventArgs e)
        {
            OnCancel(e.PlayerIndex);
        }

        #endregion

        #region Draw

        /// <summary>
        /// The entries are centred on the screen, one line of the menu font apart, so the same
        /// rectangles serve the pointer and the drawing.
        /// </summary>
        Rectangle GetEntryRectangle(int index)
        {
            string text = Localization.GetString(menuEntries[index].Text);
            Vector2 size = font.MeasureString(text);
            int lineHeight = font.LineSpacing + 10;
            int top = Global.Height / 2 - menuEntries.Count * lineHeight / 2;

            return new Rectangle(Global.Width / 2 - (int)size.X / 2, top + index * lineHeight, (int)size.X, lineHeight);
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            // A popup darkens the menu beneath it almost to black, so that its own entries,
            // drawn light over the same place, read clearly.
            if (IsPopup)
                ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 0.9f);

            Color textColor = IsPopup ? Color.White : Color.Black;

            spriteBatch.Begin();

            for (int i = 0; i < menuEntries.Count; i++)
            {
                Rectangle entryRectangle = GetEntryRectangle(i);
                Color color = (i == selectedEntry) ? Color.Red : textColor;

                spriteBatch.DrawString(font, Localization.GetString(menuEntries[i].Text),
                    new Vector2(entryRectangle.X, entryRectangle.Y + 5), color * TransitionAlpha);
            }

            // The title sits halfway between the top of the screen and the first entry.
            string title = Localization.GetString(menuTitle);
            Vector2 titlePosition = new Vector2(Global.Width / 2, GetEntryRectangle(0).Y / 2) - font.MeasureString(title) / 2;

            spriteBatch.DrawString(font, title, titlePosition, textColor * TransitionAlpha);

            spriteBatch.End();
        }

        #endregion
    }
}
