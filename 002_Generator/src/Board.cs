using System;
using System.Collections.Generic;

/**
 * Class Board, trida reprezentujici hraci plochu KenKen hry (reseni a cages)
 */
namespace Generator
{
    /// <summary>
    /// Holds the solution grid and its cages. Coordinates are flat row-major indexes, row * size +
    /// column.
    /// </summary>
    public class Board
    {
        private int size;
        private int diff;
        private bool noOp;
        private int[,] numbers;
        private List<Cage> cages;

        public int Size
        {
            get { return size; }
        }
        public int Difficulty
        {
            get { return diff; }
        }
        public bool NoOp
        {
            get { return noOp; }
        }
        public int[,] Numbers
        {
            get { return numbers; }
        }
        public List<Cage> Cages
        {
            get { return cages; }
        }

        /**
         * Konstruktor tridy Board, inicializuje promene a vytvori reseni a koce pdole danych
         * parametru
         * @param size - velikost hraciho pole
         * @param diff - obtiznost
         * @param noop - priznak noOp
         */
        public Board(int size, int diff, bool noop)
        {
            //Ochrana proti zadani nesmyslnych velikosti hraciho pole a obtiznosti
            if (size < 4 || size > 10)
                size = 4;
            // Out-of-range values are replaced rather than rejected, so a size-12 request silently
            // becomes 4x4 and a difficulty of 5 becomes 0.
            if (diff < 0 || diff > 2)
                diff = 0;

            //Inicializace promenych
            this.size = size;
            this.diff = diff;
            this.noOp = noop;

            //Pokud je nastaveno noOp, pak je obtiznost vzdy maximalni
            if (noOp)
                this.diff = 2;

            //Vygenerovani cisel hraci plochy a vytvoreni cagu
            numbers = (new Permutations(size)).GetNumbers();
            // The Latin square must exist before the cages, because the cages copy their cell
            // values and targets from it.
            cages = (new Cages(size, this.diff)).GetCages(numbers);
        }

        /**
         * Konstruktor tridy Board, inicializuje promene a vytvori plochu a koce pdole danych
         * parametru
         * @param size - velikost hraciho pole
         * @param diff - obtiznost
         * @param solution - pole cisel
         * @param stringCages - pole vstupnich cagu
         */
        public Board(int size, int diff, int[] solution, string[] stringCages)
        {
            //Ochrana proti zadani nesmyslnych velikosti hraciho pole a obtiznosti
            if (size < 4 || size > 10)
                size = 4;
            if (diff < 0 || diff > 2)
                diff = 0;

            //Inicializace promenych
            this.size = size;
            this.diff = diff;

            //Pokud je nastaveno noOp, pak je obtiznost vzdy maximalni
            if (noOp)
                this.diff = 2;

            // Rebuilds a saved puzzle. Solution is read row-major and must hold at least size *
            // size values.
            this.numbers = new int[size, size];//Plocha
            this.cages = new List<Cage>();//Cages

            //Ziskani plochy
            for (int i = 0; i < size; i++)
            {
                for (int j = 0; j < size; j++)
                {
                    this.numbers[i, j] = solution[i*size + j];
                }
            }
            //Ziskani cagu
            foreach (string cage in stringCages)
            {
                // Expected cage text is "op;result#coor-value;coor-value;". For example,
                // "+;7#0-3;1-4;" gives a '+' cage with target 7 and cells 0 (value 3) and 1 (value
                // 4).
                string[] operatorResult = cage.Split('#');
                Cage newCage = new Cage();
                // Only the first character before ';' is taken as the operator.
                newCage.Operator = operatorResult[0][0];//operator
                newCage.Result = int.Parse(operatorResult[0].Split(';')[1]);//vysledek
                string[] cells = operatorResult[1].Split(';');//coor - value
                // The trailing ';' leaves an empty last element after Split, so the last element
                // is skipped. Without the trailing ';', the final real cell would be dropped too.
                int iter = cells.Length - 1;
                int index = 0;
                foreach (string c in cells)
                {
                    if (index >= iter)
                        break;
                    string coorv = c.Split('-')[0];
                    string valuev = c.Split('-')[1];
                    newCage.Coordinates.Add(int.Parse(coorv));//Pridani coor
                    Cell cell = new Cell(int.Parse(coorv), int.Parse(valuev));//vytvoreni Cellu
                    newCage.Cells.Add(cell);//vlozeni Cellu
                    index++;
                }
                cages.Add(newCage);//Vlozeni Cage
            }
        }

        /**
         * Metoda pro rozpad plochy do jednoho retezce po radcich
         */
        public String NumbersToString()
        {
            // Each value is followed by a space, including the last in a row, and every row ends
            // with a newline.
            String result = "";
            for (int i = 0; i < size; i++)
            {
                for (int j = 0; j < size; j++)
                    result += numbers[i, j] + " ";
                result += Environment.NewLine;
            }
            return result;
        }

        /**
         * Metoda pro rozpad kosticek do jednoho retezce
         */
        public String CagesToString()
        {
            // Format is a "# size" header, then one line per cage: operator, target, and each cell
            // as "coor (value)".
            String result = "# " + size + Environment.NewLine;
            foreach (Cage cage in cages)
            {
                result += cage.Operator + " " + cage.Result + " ";
                foreach (Cell cell in cage.Cells)
                    result += cell.Coor + " (" + cell.Value + ") ";
                result += Environment.NewLine;
            }
            return result;
        }

        /**
         * Metoda ktera vraci pole o velikosti size/2 + 2, kde na pozici n je pocet cage velikosti n
         */
        public int[] GetSizeOfCages()
        {
            // A generated cage has at most size / 2 + 1 cells, so index size / 2 + 1 is the
            // largest needed. For size 6 that is 4 cells and an array of length 5. Index 0 stays
            // 0.
            int[] counter = new int[(size / 2) + 2];
            foreach (Cage cage in cages)
                counter[cage.Cells.Count] += 1;
            return counter;
        }
    }
}
