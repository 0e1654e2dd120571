using System.Collections.Generic;

/**
 * Class Cage - kostka slozena z poli, s operatorem a vysledkem
 */
namespace Generator
{
    /// <summary>
    /// A group of cells with an operator and target. Coordinates mirrors the Coor of each cell in
    /// Cells.
    /// </summary>
    public class Cage
    {
        private int result;
        private char opr;
        private List<Cell> cells;
        private List<int> coordinates;

        public int Result
        {
            get { return result; }
            set { this.result = value; }
        }
        public char Operator
        {
            get { return opr; }
            set { this.opr = value; }
        }
        public List<Cell> Cells
        {
            get { return cells; }
            set { this.cells = value; }
        }
        public List<int> Coordinates
        {
            get { return this.coordinates; }
            set { this.coordinates = value; }
        }
        public Cage()
        {
            Result = 0;
            Cells = new List<Cell>();
            Coordinates = new List<int>();
        }

        /**
         * Metoda pro ziskani nahodneho operatoru, tj. prida operator
         */
        public void AddOperator()
        {
        	//Prazdna kostka nema operator
        	if (Cells.Count == 0)
        		return;
            // Later branches test the updated rnd, so the order of the if blocks is what lets one
            // operator fall through to the next.
            int rnd;
            if (Cells.Count == 1)
            {//Pokud je pole 1x1, tak je to rovno za kazdych okolnosti
                Operator = '=';
                Result = Cells[0].Value;
            }
            else
            {//Operator se vybira nahodne
                //Deleni a odcitani jsou mozne jen u dvojice
                if (Cells.Count == 2)
                    rnd = MyRandom.Next(4);
                else
                    rnd = MyRandom.Next(2);
                //nasobeni
                if (rnd == 0)
                {
                    Operator = '*';
                    int result = 1;
                    foreach (Cell cell in Cells)
                        result *= cell.Value;
                    Result = result;
                    //Pokud je vysledek vetsi nez 999 tak se pouzije scitani
                    if (Result > 999)
                        rnd = rnd + 1;
                }
                //scitani
                if (rnd == 1)
                {
                    Operator = '+';
                    int result = 0;
                    foreach (Cell cell in Cells)
                        result += cell.Value;
                    Result = result;
                }
                //deleni
                if (rnd == 2)
                {
                    Operator = '/';
                    int x = Cells[0].Value;
                    int y = Cells[1].Value;
                    //Pokud je x nasobkem y, deli se x / y, jinak 'prohod'
                    if (x %  y == 0)
                        Result = x / y;
                    else
                    {//'prohod'
                        if (y % x == 0)
                            Result = y / x;
                        else//Pokud to nejde, tak se pouzije odcitani
                            rnd = rnd + 1;
                    }
                }
                //odcitani
                if (rnd == 3)
                {
                    Operator = '-';
                    Result = Cells[0].Value - Cells[1].Value;
                    // The difference is always stored as a non-negative value, larger minus
                    // smaller.
                    if (Result < 0)
                        Result = Cells[1].Value - Cells[0].Value;
                }
            }
        }
    }
}
