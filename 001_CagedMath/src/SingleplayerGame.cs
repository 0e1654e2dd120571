#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Generator;
#endregion

namespace CagedMath
{
    /// <summary>
    /// The play screen of one puzzle: the grid of GamePieces on the left, the time, the record and
    /// the action buttons on the right. A click on a cell chooses it and opens the number menu;
    /// the keys 1 to 9 write into the chosen cell, and 0, Delete or Backspace clear it. A practice
    /// game also offers Check and Solution; it never enters the scoreboard or the challenges.
    /// MultiplayerGame derives from this class and overrides the methods of the Hooks region.
    /// </summary>
    public class SingleplayerGame : GameScreen
    {
        #region Fields
        ContentManager content;
        SpriteFont gameFont;

        Texture2D backgroundTexture;
        Texture2D buttonTexture;
        Texture2D whiteTexture;
        Texture2D borderLeft;
        Texture2D borderRight;
        Texture2D borderTop;
        Texture2D borderBottom;
        Texture2D choosenTexture;

        protected Board board;
        /// <summary>
        /// Indexed [row, column], as UserSolutionCheck reads them.
        /// </summary>
        protected GamePiece[,] gamePieces;
        protected int size;
        protected Global.Difficulty difficulty;
        protected bool practice;
        /// <summary>
        /// Runs only while this screen has the focus and the game is not finished.
        /// </summary>
        protected TimeSpan elapsedTime;
        protected bool finished;

        Stack<GameStep> steps;
        GamePiece choosenPiece;
        bool numberMenuActive;
        bool solutionShown;
        bool covered;

        /// <summary>
        /// Localization keys of the buttons, in the order they are drawn.
        /// </summary>
        string[] buttons;
        bool[] overButton;
        /// <summary>
        /// Click areas rebuilt on every Draw; index 0 of the number menu is the empty field.
        /// </summary>
        Rectangle[] buttonRectangles;
        Rectangle[] numberRectangles;
        #endregion

        #region Initialization
        /// <summary>
        /// A new puzzle; difficulty is a Global.Difficulty value, and Expert asks the generator
        /// for a board without operators, as the lobby does.
        /// </summary>
        public SingleplayerGame(int difficulty, int size, bool practice)
            : this(new Board(size, difficulty, difficulty == (int)Global.Difficulty.Expert), (Global.Difficulty)difficulty, practice)
        {
        }

        /// <summary>
        /// The game saved by Quit Game, with the player's numbers and time.
        /// </summary>
        public SingleplayerGame(GameSave save)
            : this(new Board(save.Size, save.Difficulty, save.Solution, save.Cages), (Global.Difficulty)save.Difficulty, save.Practice)
        {
            for (int i = 0; i < size * size; i++)
                gamePieces[i / size, i % size].NumberUser = save.Numbers[i];
            elapsedTime = TimeSpan.FromMilliseconds(save.Time);
        }

        /// <summary>
        /// Makes one GamePiece per cell of a ready board. A cell gets a border on each side where
        /// its neighbour is in another cage or where the grid ends, and the first cell of a cage
        /// shows its result and operator. MultiplayerGame passes the lobby's common board here.
        /// </summary>
        protected SingleplayerGame(Board board, Global.Difficulty difficulty, bool practice)
        {
            this.board = board;
            this.size = board.Size;
            this.difficulty = difficulty;
            this.practice = practice;

            gamePieces = new GamePiece[size, size];
            for (int row = 0; row < size; row++)
                for (int col = 0; col < size; col++)
                    gamePieces[row, col] = new GamePiece(board.Numbers[row, col], col, row, difficulty == Global.Difficulty.Expert);

            for (int i = 0; i < board.Cages.Count; i++)
            {
                Cage cage = board.Cages[i];
                foreach (Cell cell in cage.Cells)
                    gamePieces[cell.Coor / size, cell.Coor % size].Cage = i;

                GamePiece first = gamePieces[cage.Cells[0].Coor / size, cage.Cells[0].Coor % size];
                first.ShowResult = true;
                first.CageResult = cage.Result;
                first.CageOp = cage.Operator;
            }

            foreach (GamePiece gp in gamePieces)
            {
                int row = gp.PositionY;
                int col = gp.PositionX;
                gp.Left = col == 0 || gamePieces[row, col - 1].Cage != gp.Cage;
                gp.Right = col == size - 1 || gamePieces[row, col + 1].Cage != gp.Cage;
                gp.Top = row == 0 || gamePieces[row - 1, col].Cage != gp.Cage;
                gp.Bottom = row == size - 1 || gamePieces[row + 1, col].Cage != gp.Cage;
            }

            steps = new Stack<GameStep>();
            elapsedTime = TimeSpan.Zero;

            // Check and Solution would make a time worthless, so only practice offers them.
            if (practice)
                buttons = new string[] { "forUndo", "forCheck", "forSolution", "forGiveup", "forMenu" };
            else
                buttons = new string[] { "forUndo", "forGiveup", "forMenu" };
            overButton = new bool[buttons.Length];
            buttonRectangles = new Rectangle[buttons.Length];
            numberRectangles = new Rectangle[size + 1];

            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void LoadContent()
        {
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            gameFont = content.Load<SpriteFont>(@"Fonts\gamefont");
            backgroundTexture = content.Load<Texture2D>(@"Textures\Menu\background");
            buttonTexture = content.Load<Texture2D>(@"Textures\Menu\button");
            whiteTexture = content.Load<Texture2D>(@"Textures\Others\white");
            borderLeft = content.Load<Texture2D>(@"Textures\Game\borderLeft");
            borderRight = content.Load<Texture2D>(@"Textures\Game\borderRight");
            borderTop = content.Load<Texture2D>(@"Textures\Game\borderTop");
            borderBottom = content.Load<Texture2D>(@"Textures\Game\borderBottom");
            choosenTexture = content.Load<Texture2D>(@"Textures\Game\choosen");

            foreach (GamePiece gp in gamePieces)
                gp.SetTextures(borderLeft, borderRight, borderTop, borderBottom, choosenTexture, gameFont);

            // The loading took time that must not count as playing time.
            ScreenManager.Game.ResetElapsedTime();
        }

        public override void UnloadContent()
        {
            content.Unload();
        }
        #endregion

        #region Save
        /// <summary>
        /// Everything Continue needs to bring this game back, the cages in the same strings the
        /// lobby sends.
        /// </summary>
        public GameSave ToGameSave()
        {
            GameSave save = new GameSave();
            save.Size = size;
            save.Difficulty = (int)difficulty;
            save.Practice = practice;
            save.Time = (int)elapsedTime.TotalMilliseconds;
            save.Solution = new int[size * size];
            save.Numbers = new int[size * size];
            for (int i = 0; i < size * size; i++)
            {
                save.Solution[i] = board.Numbers[i / size, i % size];
                save.Numbers[i] = gamePieces[i / size, i % size].NumberUser;
            }

            save.Cages = new string[board.Cages.Count];
            for (int i = 0; i < board.Cages.Count; i++)
            {
                string joinCells = board.Cages[i].Operator + ";" + board.Cages[i].Result + "#";
                foreach (Cell c in board.Cages[i].Cells)
                    joinCells += c.Coor.ToString() + "-" + c.Value.ToString() + ";";
                save.Cages[i] = joinCells;
            }
            return save;
        }
        #endregion

        #region Hooks
        /// <summary>
        /// Called once, when UserSolutionCheck.IsComplete first holds. A normal game enters the
        /// scoreboard and the challenges; either game deletes the save and shows a message that
        /// leads back to the main menu. MultiplayerGame overrides it: it tells the other player
        /// that it finished first (GameWin) and goes back to the lobby.
        /// </summary>
        protected virtual void OnGameComplete()
        {
            string game = size.ToString() + "x" + size.ToString();
            string message;

            if (practice)
            {
                message = Localization.GetString("PracticeGameCompletePart1") + " " + game + " " +
                    Localization.GetString("PracticeGameCompletePart2");
            }
            else
            {
                int time = (int)elapsedTime.TotalMilliseconds;
                message = Localization.GetString("NormalGameCompletePart1") + " " + game + " " +
                    Localization.GetString("NormalGameCompletePart2") + " " + FormatTime(elapsedTime) + Environment.NewLine +
                    Localization.GetString(Scoreboard.IsNewRecord(difficulty, size, time) ? "NewRecord" : "NoRecordSet");
                UpdateChallenges(time);
            }

            Storage.DeleteSaveGame();

            MessageBoxScreen completeMessageBox = new MessageBoxScreen(message, Localization.GetString("forReturnToMenu"), null, true);
            completeMessageBox.Accepted += ReturnToMainMenu;
            ScreenManager.AddScreen(completeMessageBox, ControllingPlayer);
        }

        /// <summary>
        /// Called when the player answers yes to "SureToGiveUp". The single player game deletes
        /// its save and goes back to the main menu. MultiplayerGame overrides it: it tells the
        /// other player (OtherQuit) and goes back to the lobby.
        /// </summary>
        protected virtual void OnGiveUpAccepted(object sender, PlayerIndexEventArgs e)
        {
            Storage.DeleteSaveGame();
            ReturnToMainMenu(sender, e);
        }

        /// <summary>
        /// Called by Escape and by the Menu button. The single player game opens PauseMenuScreen,
        /// whose Quit Game saves this game for Continue. MultiplayerGame overrides it with a menu
        /// that saves nothing, since a multiplayer game cannot be continued.
        /// </summary>
        protected virtual void OnMenu()
        {
            ScreenManager.AddScreen(new PauseMenuScreen(this), ControllingPlayer);
        }
        #endregion

        #region Handle Input
        public override void HandleInput(InputState input)
        {
            // Escape first closes an open number menu, and only then pauses.
            if (input.IsPauseGame(ControllingPlayer))
            {
                if (numberMenuActive)
                    numberMenuActive = false;
                else
                    OnMenu();
                return;
            }

            // A click beside the open number menu closes it and then acts as any other click.
            if (numberMenuActive)
            {
                for (int i = 0; i <= size; i++)
                {
                    if (input.IsMouseClickIn(numberRectangles[i]))
                    {
                        SetNumber(i);
                        return;
                    }
                }
                if (input.IsMouseClickIn(new Rectangle(0, 0, Global.Width, Global.Height)))
                    numberMenuActive = false;
            }

            if (!numberMenuActive && !solutionShown)
            {
                foreach (GamePiece gp in gamePieces)
                {
                    if (input.IsMouseClickIn(gp.Location))
                    {
                        Global.SoundManager.PlaySound("button");
                        choosenPiece = gp;
                        numberMenuActive = true;
                    }
                }
            }

            for (int i = 0; i < buttons.Length; i++)
            {
                overButton[i] = input.IsMouseIn(buttonRectangles[i]);
                if (input.IsMouseClickIn(buttonRectangles[i]))
                    ButtonSelected(buttons[i]);
            }
        }

        /// <summary>
        /// Writes a number (0 clears) into the chosen cell, keeps the old one for Undo and checks
        /// whether the puzzle is solved.
        /// </summary>
        private void SetNumber(int number)
        {
            numberMenuActive = false;
            if (choosenPiece.NumberUser == number)
                return;

            Global.SoundManager.PlaySound("button");
            steps.Push(new GameStep(choosenPiece, choosenPiece.NumberUser));
            choosenPiece.NumberUser = number;
            choosenPiece.IsWrong = false;

            if (UserSolutionCheck.IsComplete(size, board, gamePieces, difficulty))
            {
                finished = true;
                OnGameComplete();
            }
        }

        private void ButtonSelected(string button)
        {
            Global.SoundManager.PlaySound("button");
            switch (button)
            {
                case "forUndo":
                    if (steps.Count > 0)
                    {
                        GameStep step = steps.Pop();
                        step.GamePiece.NumberUser = step.OldNumber;
                        step.GamePiece.IsWrong = false;
                    }
                    break;
                case "forCheck":
                    // Marks from an earlier check are cleared, since the numbers may have changed.
                    foreach (GamePiece gp in gamePieces)
                        gp.IsWrong = false;
                    UserSolutionCheck.CheckUserBoardForErrors(size, board, gamePieces, difficulty);
                    break;
                case "forSolution":
                    // The right numbers replace the entries for good, so nothing more is entered.
                    solutionShown = true;
                    numberMenuActive = false;
                    foreach (GamePiece gp in gamePieces)
                        gp.ShowNumberRight = true;
                    break;
                case "forGiveup":
                    MessageBoxScreen giveUpMessageBox = new MessageBoxScreen(Localization.GetString("SureToGiveUp"),
                        Localization.GetString("forYes"), Localization.GetString("forNo"), false);
                    giveUpMessageBox.Accepted += OnGiveUpAccepted;
                    ScreenManager.AddScreen(giveUpMessageBox, ControllingPlayer);
                    break;
                case "forMenu":
                    OnMenu();
                    break;
            }
        }

        /// <summary>
        /// The fifteen ChallengesDescription rules, in their order: a finished game of each
        /// difficulty, under 60, 30 and 20 seconds, of each size from 6 to 10, and the count of
        /// finished games kept in the last three entries, which ChallengesScreen compares with 10,
        /// 100 and 1000.
        /// </summary>
        private void UpdateChallenges(int time)
        {
            Global.Challenges[(int)difficulty] = 1;
            if (time < 60000)
                Global.Challenges[4] = 1;
            if (time < 30000)
                Global.Challenges[5] = 1;
            if (time < 20000)
                Global.Challenges[6] = 1;
            if (size >= 6)
                Global.Challenges[size + 1] = 1;
            for (int i = 12; i < 15; i++)
                Global.Challenges[i]++;

            Storage.SaveProfileChanges();
        }

        private void ReturnToMainMenu(object sender, PlayerIndexEventArgs e)
        {
            foreach (GameScreen screen in ScreenManager.GetScreens())
                screen.ExitScreen();
            ScreenManager.AddScreen(new BackgroundScreen(), e.PlayerIndex);
            ScreenManager.AddScreen(new MainMenuScreen(), e.PlayerIndex);
        }
        #endregion

        #region Update and Draw
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Passes false for coveredByOtherScreen, so the game is not transitioned off under
            // the pause menu; Draw then shows only the background, as the lobby does.
            base.Update(gameTime, otherScreenHasFocus, false);
            covered = coveredByOtherScreen;

            // The clock stops while the pause menu or a message box has the focus.
            if (IsActive && !finished)
                elapsedTime += gameTime.ElapsedGameTime;

            // No cell lights up under the pointer while a message box has the focus.
            if (IsActive)
                foreach (GamePiece gp in gamePieces)
                    gp.Update(numberMenuActive);
        }

        /// <summary>
        /// Hours, minutes and seconds, as Scoreboard.GetRecord shows a record.
        /// </summary>
        public static string FormatTime(TimeSpan ts)
        {
            return String.Format("{0:00}:{1:00}:{2:00}", ts.Hours, ts.Minutes, ts.Seconds);
        }

        public override void Draw(GameTime gameTime)
        {
            ScreenManager.GraphicsDevice.Clear(ClearOptions.Target, Color.Black, 0, 0);
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            // The grid is the largest square that fits the height and two thirds of the width;
            // the panel takes the rest of the width.
            int margin = Global.Height / 20;
            int cellSize = Math.Min(Global.Height - 2 * margin, Global.Width * 2 / 3 - 2 * margin) / size;
            Rectangle boardRectangle = new Rectangle(margin, Global.Height / 2 - cellSize * size / 2, cellSize * size, cellSize * size);
            Rectangle panelRectangle = new Rectangle(boardRectangle.Right + margin, boardRectangle.Y,
                Global.Width - boardRectangle.Right - 2 * margin, boardRectangle.Height);

            spriteBatch.Begin();

            spriteBatch.Draw(backgroundTexture, new Rectangle(Global.Width / 2 - backgroundTexture.Width / 2, Global.Height / 2 - backgroundTexture.Height / 2,
                                                               backgroundTexture.Width, backgroundTexture.Height), Color.White);
            if (covered)
            {
                spriteBatch.End();
                return;
            }

            // A thin grid under the cage borders, on a grey that black, red and white numbers
            // all show on.
            spriteBatch.Draw(whiteTexture, boardRectangle, Color.Gray);
            for (int i = 1; i < size; i++)
            {
                spriteBatch.Draw(whiteTexture, new Rectangle(boardRectangle.X + i * cellSize, boardRectangle.Y, 1, boardRectangle.Height), Color.DarkGray);
                spriteBatch.Draw(whiteTexture, new Rectangle(boardRectangle.X, boardRectangle.Y + i * cellSize, boardRectangle.Width, 1), Color.DarkGray);
            }

            // GamePiece clears its highlight on every Draw, so the chosen cell is lit again here.
            if (choosenPiece != null && !solutionShown)
                choosenPiece.IsChoosen = true;
            foreach (GamePiece gp in gamePieces)
                gp.Draw(spriteBatch, new Rectangle(boardRectangle.X + gp.PositionX * cellSize, boardRectangle.Y + gp.PositionY * cellSize, cellSize, cellSize));

            DrawPanel(spriteBatch, panelRectangle);

            if (numberMenuActive)
                DrawNumberMenu(spriteBatch, cellSize);

            spriteBatch.End();

            if (TransitionPosition > 0)
                ScreenManager.FadeBackBufferToBlack(1f - TransitionAlpha);
        }

        /// <summary>
        /// The game's settings, time and record above the buttons, one line each.
        /// </summary>
        private void DrawPanel(SpriteBatch spriteBatch, Rectangle panel)
        {
            int lineHeight = panel.Height / 12;
            string[] lines = new string[] {
                Localization.GetString("Difficulty") + ": " + Localization.GetString(Global.StringDifficulty(difficulty)),
                Localization.GetString("Size") + ": " + size.ToString() + "x" + size.ToString(),
                Localization.GetString(practice ? "Practice" : "Normal"),
                Localization.GetString("Time") + ": " + FormatTime(elapsedTime),
                Localization.GetString("Record") + ": " + Scoreboard.GetRecord(difficulty, size) };

            for (int i = 0; i < lines.Length; i++)
            {
                // Lines wider than the panel are scaled down to fit.
                float scale = Math.Min(1f, panel.Width / gameFont.MeasureString(lines[i]).X);
                spriteBatch.DrawString(gameFont, lines[i], new Vector2(panel.X, panel.Y + i * lineHeight), Color.Black,
                    0, Vector2.Zero, scale, SpriteEffects.None, 0);
            }

            for (int i = 0; i < buttons.Length; i++)
            {
                buttonRectangles[i] = new Rectangle(panel.X, panel.Bottom - (buttons.Length - i) * lineHeight * 5 / 4, panel.Width, lineHeight);
                spriteBatch.Draw(buttonTexture, buttonRectangles[i], overButton[i] ? Color.Red : Color.White);

                string text = Localization.GetString(buttons[i]);
                Vector2 textSize = gameFont.MeasureString(text);
                spriteBatch.DrawString(gameFont, text, new Vector2(buttonRectangles[i].Center.X - textSize.X / 2, buttonRectangles[i].Center.Y - textSize.Y / 2),
                    overButton[i] ? Color.White : Color.Black);
            }
        }

        /// <summary>
        /// A row of the numbers 1..size and an empty field, under the chosen cell (above it when
        /// there is no room below) and kept inside the window.
        /// </summary>
        private void DrawNumberMenu(SpriteBatch spriteBatch, int cellSize)
        {
            int side = Math.Min(cellSize, Global.Width / (size + 1));
            Rectangle cell = choosenPiece.Location;
            int x = Math.Min(cell.X, Global.Width - side * (size + 1));
            int y = (cell.Bottom + side <= Global.Height) ? cell.Bottom : cell.Y - side;

            for (int i = 0; i <= size; i++)
            {
                // Number i sits at place i - 1, and the empty field (0) comes last.
                int place = (i == 0) ? size : i - 1;
                numberRectangles[i] = new Rectangle(x + place * side, y, side, side);
                spriteBatch.Draw(whiteTexture, numberRectangles[i], Color.Black);
                Rectangle field = numberRectangles[i];
                field.Inflate(-2, -2);
                spriteBatch.Draw(buttonTexture, field, Color.White);
                if (i > 0)
                {
                    field.Inflate(-side / 5, -side / 5);
                    Global.PrintText(spriteBatch, field, i.ToString(), gameFont, Color.Black);
                }
            }
        }
        #endregion
    }
}
