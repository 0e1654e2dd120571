/*
 * Builds one board from up to three command-line arguments (size, difficulty and the no-operator
 * flag), then prints its numbers, its cages and how many cages have each cell count.
 */
using System;
using Generator;

/**
 * Example: vytvori hraci plochu podle argumentu (velikost, obtiznost, noOp) a vypise ji
 */
namespace Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            // Missing arguments default to a 4x4 board at difficulty 0 with operators, and a value
            // that does not parse throws.
            int size = args.Length > 0 ? int.Parse(args[0]) : 4;
            int diff = args.Length > 1 ? int.Parse(args[1]) : 0;
            bool noOp = args.Length > 2 && bool.Parse(args[2]);

            Board board = new Board(size, diff, noOp);

            Console.Write(board.NumbersToString());
            Console.Write(board.CagesToString());
            int[] counter = board.GetSizeOfCages();
            // The counter is indexed by cell count, so index 0 is skipped.
            for (int i = 1; i < counter.Length; i++)
                Console.WriteLine("cages of " + i + " cells: " + counter[i]);
        }
    }
}
