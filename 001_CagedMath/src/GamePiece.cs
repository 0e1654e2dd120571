/*
 * Represents one cell of a grid puzzle. It holds the correct number, the number the user entered,
 * cage data and which of its four borders to draw, and it renders these over a rectangle the
 * caller supplies. Draw stores that rectangle as Location, and Update derives the two text areas
 * from it and tests the mouse against it, so Update always works from the rectangle of the
 * previous Draw. SetTextures must run before the first Draw, because Draw hands the stored
 * textures and font straight to the drawing calls. The highlight flag is set by Update and cleared
 * by Draw, so it lasts one frame unless the mouse stays over the cell.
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
    public class GamePiece
    {
        /// <summary>
        /// Guide Image of GamePiece
        /// </summary>
        private Rectangle partTop;
        private Rectangle partBottom;

        /// <summary>
        /// Content
        /// </summary>
        private Texture2D borderLeft;
        private Texture2D borderRight;
        private Texture2D borderTop;
        private Texture2D borderBottom;
        /// <summary>
        /// Drawn beneath the borders on a frame when the cell is highlighted.
        /// </summary>
        private Texture2D choosenTexture;

        private SpriteFont font;

        #region Properties

        public bool Expert
        {
            get { return expert; }
            set { expert = value; }
        }
        private bool expert;

        /// <summary>
        /// Is the left border drawn
        /// </summary>
        public bool Left
        {
            get { return left; }
            set { left = value; }
        }
        private bool left;

        /// <summary>
        /// Is the right border drawn
        /// </summary>
        public bool Right
        {
            get { return right; }
            set { right = value; }
        }
        private bool right;

        /// <summary>
        /// Is the top border drawan
        /// </summary>
        public bool Top
        {
            get { return top; }
            set { top = value; }
        }
        private bool top;

        /// <summary>
        /// Is the bottom border drawn
        /// </summary>
        
        public bool Bottom
        {
            get { return bottom; }
            set { bottom = value; }
        }
        private bool bottom;

        public bool ShowResult
        {
            get { return showResult; }
            set { showResult = value; }
        }
        private bool showResult;

        public bool IsWrong
        {
            get { return isWrong; }
            set { isWrong = value; }
        }
        private bool isWrong;

        public bool IsChoosen
        {
            get { return isChoosen; }
            set { isChoosen = value; }
        }
        private bool isChoosen;

        public bool ShowNumberRight
        {
            get { return showNumberRight; }
            set { showNumberRight = value; }
        }
        private bool showNumberRight;

        public int NumberUser
        {
            get { return numberUser; }
            set { numberUser = value; }
        }
        private int numberUser;

        public int NumberRight
        {
            get { return numberRight; }
            set { numberRight = value; }
        }
        private int numberRight;

        public int CageResult
        {
            get { return cageResult; }
            set { cageResult = value; }
        }
        private int cageResult;

        public char CageOp
        {
            get { return cageOp; }
            set { cageOp = value; }
        }
        private char cageOp;

        public Rectangle Location
        {
            get { return location; }
            set { location = value; }
        }
        private Rectangle location;

        public int Cage
        {
            get { return cage; }
            set { cage = value; }
        }
        private int cage;

        public int PositionX
        {
            get { return positionX; }
            set { positionX = value; }
        }
        private int positionX;

        public int PositionY
        {
            get { return positionY; }
            set { positionY = value; }
        }
        private int positionY;
        #endregion

        public GamePiece(int number, int x, int y, bool expert)
        {
            NumberRight = number;
            this.expert = expert;
            positionX = x;
            positionY = y;
            // Every border starts on, and a NumberUser of 0 shows nothing because Draw prints the
            // user's entry only when it is above zero; cage stays -1 until a caller assigns one.
            Bottom = Top = Right = Left = true;
            location = new Rectangle();
            partTop = new Rectangle();
            partBottom = new Rectangle();
            showResult = false;
            isChoosen = false;
            isWrong = false;
            showNumberRight = false;
            numberUser = 0;
            cage = -1;
        }
        public void SetTextures(Texture2D left, Texture2D right, Texture2D top, Texture2D bottom, Texture2D choosen, SpriteFont font)
        {
            borderLeft = left;
            borderRight = right;
            borderTop = top;
            borderBottom = bottom;
            choosenTexture = choosen;
            this.font = font;
        }
        /// <summary>
        /// The strict comparisons exclude points lying exactly on an edge. Before the first Draw,
        /// location is an empty rectangle, so no X can be both above and below 0 and the cell
        /// cannot be chosen.
        /// </summary>
        private bool Intersect(Vector2 mousePosition)
        {
                return ((mousePosition.X > location.X) &&
                        (mousePosition.X < location.X + location.Width) && 
                        (mousePosition.Y > location.Y) &&
                        (mousePosition.Y < location.Y + location.Height));
        }
        public void Draw(SpriteBatch spriteBatch, Rectangle rectangle)
        {
            location = rectangle;
            if (isChoosen)
                spriteBatch.Draw(choosenTexture, rectangle, Color.White);
            // Clearing the flag right after use means Update must set it again each frame; once
            // the mouse leaves the cell, the next Draw shows no highlight.
            isChoosen = false;
            if (left)
                spriteBatch.Draw(borderLeft, rectangle, Color.White);
            if (right)
                spriteBatch.Draw(borderRight, rectangle, Color.White);
            if (top)
                spriteBatch.Draw(borderTop, rectangle, Color.White);
            if (bottom)
                spriteBatch.Draw(borderBottom, rectangle, Color.White);
            if (showResult)
            {
                // Expert mode shows only the cage result; otherwise the operator character comes
                // first, so '+' with 12 prints "+ 12".
                if (Expert)
                    Global.PrintText(spriteBatch, partTop, cageResult.ToString(), font, Color.Black);
                else
                    Global.PrintText(spriteBatch, partTop, cageOp.ToString() + " " + cageResult.ToString(), font, Color.Black);
            }
            // When ShowNumberRight is set, the correct number in white replaces the user's entry;
            // otherwise a positive entry is printed dark red if IsWrong is set and black if not.
            if (numberUser > 0 && !showNumberRight)
                Global.PrintText(spriteBatch, partBottom, numberUser.ToString(), font, (isWrong) ? Color.DarkRed : Color.Black);
            if (showNumberRight)
                Global.PrintText(spriteBatch, partBottom, numberRight.ToString(), font, Color.White);
        }
        public void Update(bool numberMenuActive)
        {
            // The layout works in tenths of the height with integer division. A height of 100
            // gives spaceY 10, partTop from Y to Y+40 and partBottom from Y+20 to Y+100. A height
            // of 95 gives spaceY 9, so partBottom ends at Y+90.
            int spaceY = location.Height / 10;
            partTop.X = location.X;
            partTop.Y = location.Y;
            partTop.Width = location.Width;
            partBottom.X = location.X;
            partBottom.Width = location.Width;
            partTop.Height = spaceY * 4;
            partBottom.Y = location.Y + 2 * spaceY;
            partBottom.Height = 8 * spaceY;

            // No highlight is set while numberMenuActive is true, even when the mouse is over the
            // cell.
            if (Intersect(Global.Mouse) && !numberMenuActive)
                IsChoosen = true;
        }
    }
}
