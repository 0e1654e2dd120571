/*
 * xUnit tests for Board construction. Generated boards must be Latin squares whose cages cover
 * every cell once and hold correct results, and a board rebuilt from its solution and cage strings
 * must match the original. Out-of-range size or difficulty falls back to a default, and no-op
 * boards take difficulty 2. Expected recomputes a cage's result from its cell values. The no-op
 * test reseeds the shared MyRandom.r so that two boards draw the same random sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Generator;
using Xunit;

namespace Generator.Tests
{
    public class BoardTests
    {
        [Fact]
        public void NewBoardIsLatinSquareSplitIntoCagesThatHoldTheirResults()
        {
            for (int size = 4; size <= 10; size++)
            {
                // size % 3 cycles the difficulty over sizes 4 to 10: size 4 gives 1, 5 gives 2 and
                // 6 gives 0.
                Board board = new Board(size, size % 3, false);

                for (int i = 0; i < size; i++)
                {
                    // Sorting a row, then a column, and comparing it to 1..size proves each value
                    // appears exactly once.
                    Assert.Equal(Enumerable.Range(1, size), Enumerable.Range(0, size).Select(j => board.Numbers[i, j]).OrderBy(v => v));
                    Assert.Equal(Enumerable.Range(1, size), Enumerable.Range(0, size).Select(j => board.Numbers[j, i]).OrderBy(v => v));
                }

                // Coordinates are flat indices row * size + col. Matching the sorted union to
                // 0..size*size-1 proves no cell is missing or shared by two cages.
                List<int> coors = board.Cages.SelectMany(c => c.Coordinates).OrderBy(c => c).ToList();
                Assert.Equal(Enumerable.Range(0, size * size), coors);

                foreach (Cage cage in board.Cages)
                {
                    Assert.Equal(cage.Coordinates, cage.Cells.Select(c => c.Coor));
                    // Coor / size is the row and Coor % size the column, so with size 7, coor 23
                    // is row 3, column 2.
                    foreach (Cell cell in cage.Cells)
                        Assert.Equal(board.Numbers[cell.Coor / size, cell.Coor % size], cell.Value);
                    Assert.Equal(cage.Result, Expected(cage));
                }

                // counter[n] must equal the number of cages with n cells, index 0 included.
                int[] counter = board.GetSizeOfCages();
                for (int n = 0; n < counter.Length; n++)
                    Assert.Equal(board.Cages.Count(c => c.Cells.Count == n), counter[n]);
            }
        }

        [Fact]
        public void BoardRebuiltFromLobbyCageStringsIsTheSameBoard()
        {
            Board original = new Board(7, 1, false);
            // The solution is flattened row-major, the same layout the cage coordinates use.
            int[] solution = new int[49];
            for (int i = 0; i < 49; i++)
                solution[i] = original.Numbers[i / 7, i % 7];
            // The lobby's message 5 format: "op;result#coor-value;coor-value;"
            string[] cages = original.Cages.Select(c => c.Operator + ";" + c.Result + "#" +
                string.Concat(c.Cells.Select(cell => cell.Coor + "-" + cell.Value + ";"))).ToArray();

            Board copy = new Board(7, 1, solution, cages);

            Assert.Equal(original.NumbersToString(), copy.NumbersToString());
            Assert.Equal(original.CagesToString(), copy.CagesToString());
            Assert.Equal(original.GetSizeOfCages(), copy.GetSizeOfCages());
        }

        [Theory]
        [InlineData(11, 1, 4, 1)]
        [InlineData(6, 3, 6, 0)]
        public void SizeOrDifficultyOutOfRangeFallsBack(int size, int diff, int expectedSize, int expectedDiff)
        {
            Board board = new Board(size, diff, false);
            Assert.Equal(expectedSize, board.Size);
            Assert.Equal(expectedDiff, board.Difficulty);

            // An all-zero solution and no cages are enough here, because only Size and Difficulty
            // are checked. Size 11 falls back to 4 with difficulty 1 kept, and size 6 with
            // difficulty 3 keeps its size but drops to difficulty 0.
            Board rebuilt = new Board(size, diff, new int[100], new string[0]);
            Assert.Equal(expectedSize, rebuilt.Size);
            Assert.Equal(expectedDiff, rebuilt.Difficulty);
        }

        [Fact]
        public void NoOpBoardHasHighestDifficulty()
        {
            Assert.Equal(2, new Board(5, 0, true).Difficulty);

            // Its cages are cut at that difficulty too: with the same random sequence it matches
            // a difficulty-2 board.
            MyRandom.r = new Random(7);
            string noOp = new Board(10, 0, true).CagesToString();
            MyRandom.r = new Random(7);
            Assert.Equal(new Board(10, 2, false).CagesToString(), noOp);
        }

        [Fact]
        public void OneCellCageIsEqualsAndOperatorsFollowCageSize()
        {
            // Fifty random boards are built to cover many cage shapes.
            for (int i = 0; i < 50; i++)
                foreach (Cage cage in new Board(8, 0, false).Cages)
                {
                    // Two-cell cages are not checked here; larger cages may only use + or *.
                    if (cage.Cells.Count == 1)
                    {
                        Assert.Equal('=', cage.Operator);
                        Assert.Equal(cage.Cells[0].Value, cage.Result);
                    }
                    else if (cage.Cells.Count > 2)
                        Assert.Contains(cage.Operator, new[] { '+', '*' });
                }
        }

        /// <summary>
        /// The '-' and '/' operators need exactly two cells, and '/' also needs the larger value to
        /// divide evenly by the smaller, so 6 and 2 give 3.
        /// </summary>
        private static int Expected(Cage cage)
        {
            List<int> v = cage.Cells.Select(c => c.Value).ToList();
            switch (cage.Operator)
            {
                case '=': Assert.Single(v); return v[0];
                case '+': return v.Sum();
                case '*': return v.Aggregate(1, (a, b) => a * b);
                case '-': Assert.Equal(2, v.Count); return Math.Abs(v[0] - v[1]);
                case '/':
                    Assert.Equal(2, v.Count);
                    Assert.Equal(0, Math.Max(v[0], v[1]) % Math.Min(v[0], v[1]));
                    return Math.Max(v[0], v[1]) / Math.Min(v[0], v[1]);
            }
            throw new Exception("unknown operator " + cage.Operator);
        }
    }
}
