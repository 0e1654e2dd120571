using System;

/**
 * Class MyRandom, staticka trida pro generovani nahodnych cisel
 */
namespace Generator
{
    public static class MyRandom
    {
        /// <summary>
        /// One shared generator, so quick successive calls do not create new Random instances
        /// seeded from the same clock value. System.Random is not thread-safe, so all callers must
        /// stay on one thread.
        /// </summary>
        public static Random r = new Random();

        /**
         * Metoda pro ziskani nahodneho cisla z intervalu <lower;upper)
         * @return - cislo z intervalu <lower;upper)
         */
        public static int Next(int lower, int upper)
        {
            // Upper is exclusive, so Next(1, 4) yields 1, 2 or 3. If lower is greater than upper,
            // Random.Next throws ArgumentOutOfRangeException.
            return r.Next(lower, upper);
        }

        /**
         * Metoda pro ziskani nahodneho cisla z intervalu <0;upper)
         * @return - cislo z intervalu <0;upper)
         */
        public static int Next(int upper)
        {
            // Yields 0 to upper - 1. Next(0) returns 0.
            return r.Next(0, upper);
        }

    }
}
