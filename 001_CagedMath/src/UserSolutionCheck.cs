/*
 * Checks a user's entries in a square cage-arithmetic puzzle against two rules: no value repeats
 * in a row or column, and each cage's values combine to the cage's result. IsComplete gives a
 * yes/no answer for a fully filled grid. CheckUserBoardForErrors instead sets IsWrong on the
 * offending pieces while the grid is still partly filled. Cells are addressed by a flat coordinate
 * split into row = coor / size and col = coor % size.
 */
using System.Collections.Generic;
using Generator;

namespace CagedMath
{
    public static class UserSolutionCheck
    {
        /// <summary>
        /// The checks run in a fixed order: first the fill count, then every cage, then row and
        /// column uniqueness. Uniqueness runs only after every piece is known to hold a positive
        /// value, so its value - 1 index never becomes -1.
        /// </summary>
        public static bool IsComplete(int size, Board board, GamePiece[,] gamePieces, Global.Difficulty diff)
        {
            int count = 0;
            foreach (GamePiece gp in gamePieces)
                if (gp.NumberUser > 0)
                    count++;

            // For a 4×4 board, all 16 pieces must hold a nonzero NumberUser before any cage or
            // uniqueness check runs.
            if (count < size * size)
                return false;

            foreach (Cage cage in board.Cages)
                if (!CheckCageSolution(size, gamePieces, cage, diff))
                    return false;
            if (CheckUniqueness(size, gamePieces))
                return true;

            return false;
        }

        /// <summary>
        /// Part of Sudoku algorithm
        /// </summary>
        public static void CheckUserBoardForErrors(int size, Board board, GamePiece[,] gamePieces, Global.Difficulty diff)
        {
            // Slot [r, v - 1] records that value v has already appeared in row r (or column r for
            // colCheck). This assumes entries fall in the range 1..size.
            bool[,] rowCheck = new bool[size, size]; //used to check each row
            bool[,] colCheck = new bool[size, size]; //used to check each column

            //Basic Sudoku
            for (int i = 0; i < size * size; i++)
            {
                int row = i / size;
                int col = i % size;
                int value = gamePieces[row, col].NumberUser;

                // Zero marks an empty cell, so it is skipped for duplicate tracking.
                if (value == 0)
                    continue;

                // The first occurrence is only recorded. On a repeat, every piece in the row
                // holding that value is flagged, so both the earlier and the later duplicate get
                // IsWrong.
                if (!rowCheck[row, value - 1])
                    rowCheck[row, value - 1] = true;
                else
                    HighlightInRow(size, gamePieces, row, value);

                if (!colCheck[col, value - 1])
                    colCheck[col, value - 1] = true;
                else
                    HighlightInColumn(size, gamePieces, col, value);
            }

            //Advanced Cage addition/mult/subtraction algorithm
            foreach (Cage cage in board.Cages)
            {
                // A cage is judged only after all its cells hold a value, so a partly filled cage
                // is never flagged.
                bool filled = true;
                foreach (Cell cell in cage.Cells)
                {
                    int row = cell.Coor / size;
                    int col = cell.Coor % size;
                    if (gamePieces[row, col].NumberUser == 0)
                    {
                        filled = false;
                        break;
                    }
                }

                //if cage is entirely filled out, and cage does not add up
                if (filled && !CheckCageSolution(size, gamePieces, cage, diff))
                {
                    foreach (Cell cell in cage.Cells)
                    {
                        int row = cell.Coor / size;
                        int col = cell.Coor % size;
                        gamePieces[row, col].IsWrong = true;
                    }
                }
            }
        }

        private static void HighlightInRow(int size, GamePiece[,] gamePieces, int row, int number)
        {
            for (int i = 0; i < size; i++)
                if (gamePieces[row, i].NumberUser == number)
                    gamePieces[row, i].IsWrong = true;
        }

        private static void HighlightInColumn(int size, GamePiece[,] gamePieces, int column, int number)
        {
            for (int i = 0; i < size; i++)
                if (gamePieces[i, column].NumberUser == number)
                    gamePieces[i, column].IsWrong = true;
        }

        /// <summary>
        /// Scans the grid in row-major order and returns false at the first repeat in any row or
        /// column. For example, on a 3×3 board with row 0 holding 1, 2, 1, the third cell finds
        /// rowCheck[0, 0] already set.
        /// </summary>
        private static bool CheckUniqueness(int size, GamePiece[,] gamePieces)
        {
            bool[,] rowCheck = new bool[size, size]; //used to check each row
            bool[,] colCheck = new bool[size, size]; //used to check each column

            for (int i = 0; i < size * size; i++)
            {
                int row = i / size;
                int col = i % size;
                int value = gamePieces[row, col].NumberUser - 1;
                
                if (rowCheck[row, value])
                    return false;
                else
                    rowCheck[row, value] = true;

                if (colCheck[col, value])
                    return false;
                else
                    colCheck[col, value] = true;
            }
            return true;
        }

        /// <summary>
        /// Checks each cage
        /// </summary>
        private static bool CheckCageSolution(int size, GamePiece[,] gamePieces, Cage cage, Global.Difficulty diff)
        {
            // Values are read in the order of cage.Coordinates, one for each cell. The order does
            // not change the result, because subtraction and division accept the pair either way
            // round.
            List<int> coor = cage.Coordinates;
            char op = cage.Operator;
            int result = cage.Result;
            int[] values = new int[cage.Cells.Count];
            for (int i = 0; i < values.Length; i++)
                values[i] = gamePieces[coor[i] / size, coor[i] % size].NumberUser;

            // At Expert difficulty the cage's operator is ignored, and a match with any of the
            // five operations passes the cage.
            if (diff == Global.Difficulty.Expert)
            {
                if (CheckEquality(values, result) ||
                    CheckAddition(values, result) ||
                    CheckSubtraction(values, result) ||
                    CheckMultiplication(values, result) ||
                    CheckDivision(values, result))
                    return true;
                return false;
            }

            if (op == '=' && CheckEquality(values, result))
                return true;
            else if (op == '+' && CheckAddition(values, result))
                return true;
            else if (op == '-' && CheckSubtraction(values, result))
                return true;
            else if (op == '*' && CheckMultiplication(values, result))
                return true;
            else if (op == '/' && CheckDivision(values, result))
                return true;

            return false;
        }

        /// <summary>
        /// Only a single-cell cage can pass, and only when its value equals the result.
        /// </summary>
        private static bool CheckEquality(int[] values, int result)
        {
            if (values.Length == 1 && values[0] == result)
                return true;
            return false;
        }

        private static bool CheckSubtraction(int[] values, int result)
        {
            // Passes when the two values differ by the result in either direction. For 5 and 2
            // with result 3, 2 + 3 == 5.
            if (values.Length == 2 && (values[0] + result == values[1] || values[1] + result == values[0]))
                return true;
            return false;
        }

        private static bool CheckAddition(int[] values, int result)
        {
            // Works for any number of cells; a cage with no cells would total 0.
            int total = 0;
            foreach (int value in values)
                total += value;

            if (total == result)
                return true;
            return false;
        }

        private static bool CheckMultiplication(int[] values, int result)
        {
            // The product starts at 1, so the multiplication works for any number of cells.
            int total = 1;
            foreach (int value in values)
                total = total * value;

            if (total == result)
                return true;
            return false;
        }

        private static bool CheckDivision(int[] values, int result)
        {
            // Multiplying avoids integer division, which would truncate a remainder. For 6 and 2
            // with result 3, 2 * 3 == 6 passes. For 7 and 2, 7 / 2 would give 3, but 2 * 3 != 7,
            // so the check rejects it.
            if (values.Length == 2 && (values[0] * result == values[1] || values[1] * result == values[0]))
                return true;
            return false;
        }
    }
}
