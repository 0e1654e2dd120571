/*
 * Pairs a GamePiece with an int kept as its old number, and only stores these two values, which
 * are given at construction and can be changed through the properties.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace CagedMath
{
    public class GameStep
    {
        public GamePiece GamePiece
        {
            get { return gamePiece; }
            set { gamePiece = value; }
        }
        private GamePiece gamePiece;

        public int OldNumber
        {
            get { return oldNumber; }
            set { oldNumber = value; }
        }
        private int oldNumber;

        /// <summary>
        /// The piece is held by reference, so later changes to that piece show through GamePiece.
        /// </summary>
        public GameStep(GamePiece gamePiece, int oldNumber)
        {
            this.GamePiece = gamePiece;
            this.OldNumber = oldNumber;
        }
    }
}
