#region Using Statements
using System;
using Microsoft.Xna.Framework;
#endregion

namespace CagedMath
{
    /// <summary>
    /// One entry of a MenuScreen. Its text is a Localization key, drawn as
    /// Localization.GetString(Text), so the entry follows the current language.
    /// </summary>
    public class MenuEntry
    {
        #region Properties

        /// <summary>
        /// The key of the text; a text with no key is shown as it is.
        /// </summary>
        public string Text { get; set; }

        #endregion

        #region Events

        /// <summary>
        /// Raised when the menu entry is selected.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> Selected;

        /// <summary>
        /// Raises the Selected event.
        /// </summary>
        protected internal virtual void OnSelectEntry(PlayerIndex playerIndex)
        {
            if (Selected != null)
                Selected(this, new PlayerIndexEventArgs(playerIndex));
        }

        #endregion

        #region Initialization

        public MenuEntry(string text)
        {
            Text = text;
        }

        #endregion
    }
}
