using System;
using System.Collections.Generic;

/**
 * Class Cages, trida pro generovani kostek (cages) na hraci plose
 */
namespace Generator
{
    /// <summary>
    /// Splits the grid into connected cages, then assigns each cage its operator and coordinates.
    /// </summary>
    public class Cages
    {
        private int size;
        private int diff;
        private int[,] numbers;
        private List<Cage> cages;

        /**
         * Konstruktor tridy Cages, inicializuji se hodnoty
         * velikosti hraciho pole (s) a obtiznosti (d). 
         * @param s - velikost hraciho pole
         * @param d - stupen obtiznosti
         */
        public Cages(int s, int d)
        {
            size = s;
            // A higher value means more new-cage outcomes in createCages and therefore smaller
            // cages: level 0 maps to 6 extra outcomes, level 2 to none.
            switch (d)
            {
            	case 0: diff = 6;   break;
            	case 1: diff = 3;   break;
            	case 2: diff = 0;   break;
            	case 3: diff = 0;   break;
            	default: diff = 3;  break;
            }
        	cages = new List<Cage>();
        }

        /**
         * Metoda pro ziskani vygenerovanych cage (kostek). Vola se metoda createCages
         * pro vygenerovani kostek
         * @param - pole vygenerovanych cisel na hracim poli
         * @return - cages, seznam kostek
         */
        public List<Cage> GetCages(int[,] array)
        {
        	numbers = array;

            // Cells must be filled before AddOperator, which computes targets from their values.
            createCages();
        
            foreach (Cage c in cages)
            {
                c.AddOperator();
                foreach (Cell cell in c.Cells)
                    c.Coordinates.Add(cell.Coor);
            }
            return cages;
        }
        
        //Metoda pro vytvoreni kostek
        private void createCages()
        {
            Boolean leftClosed, topClosed;
            int cageNumber = 0;
        	int[,] matrix = new int[size, size];
        	int[] size_usage = new int[size * size];

        	//Pruchod sloupcu a radku
            for (int i = 0; i < size; i++)
            {
                for (int j = 0; j < size; j++)
                {
                	leftClosed = false;
                	topClosed = false;
                	int rnd = 0;//nahodne cislo

                	//k leve bunce nelze pripojit (okraj plochy nebo plna kostka)
                	if (!(j != 0 && size_usage[matrix[i, j - 1]] <= size / 2))
                		leftClosed = true;
                	//k horni bunce nelze pripojit (okraj plochy nebo plna kostka)
                	if (!(i != 0 && size_usage[matrix[i - 1, j]] <= size / 2))
                		topClosed = true;

                    //rnd == 0: pripojeni k leve bunce, 1 az 5: pripojeni k horni bunce, 6 a vice: nova kostka
                    //Pocet moznosti pro novou kostku zavisi na obtiznosti
                	if (leftClosed)
                		rnd = MyRandom.Next(1, 8 + diff);
                	// When only the left neighbour is allowed, drawing 5 is remapped to 0 so that
                	// one outcome joins left; 6 and up start a new cage.
                	if (topClosed)
                	{
                		rnd = MyRandom.Next(5, 8 + diff);
                		if (rnd == 5) 
                			rnd = 0; 
                	}
                	if (leftClosed && topClosed)
                		rnd = MyRandom.Next(6, 8 + diff);
                	// With both neighbours open, 0 joins left, 1 to 5 join up, and 6 or more start
                	// a new cage. At difficulty 0 that is 8 of 14 outcomes for a new cage.
                	if (!leftClosed && !topClosed)
                		rnd = MyRandom.Next(8 + diff);

                    //pripojeni k leve bunce
                    if (rnd == 0)
                	{
                        //Pouziti leve cely a zvetseni size_usage cagu
                        matrix[i, j] = matrix[i, j - 1];
                        size_usage[matrix[i, j]] += 1;
                	}
                    //pripojeni k horni bunce
                	else if (rnd < 6)
                	{
                		//Pouziti horni cely a zvetseni size_usage cagu
                		matrix[i, j] = matrix[i - 1, j];
                		size_usage[matrix[i, j]] += 1;
                    }
                    //nove cislo - nove kostka
                    else
                    {
                        //Posledni kostka s jedinym prvkem, ktera sousedi, se rozsiri misto vytvoreni nove
                        int previousCage = cageNumber - 1;
                        // Instead of leaving the previous cage as a lone cell, a new-cage draw
                        // grows it to two cells when it touches this cell.
                        if (previousCage > -1 && size_usage[previousCage] == 1 && ((j > 0 && matrix[i, j - 1] == previousCage) || (i > 0 && matrix[i - 1, j] == previousCage)))
                        {
                            matrix[i, j] = previousCage;
                            size_usage[matrix[i, j]]+=1;
                        }
                        else
                        {
                            matrix[i, j] = cageNumber;
                            // Cage numbers are dense from 0, so they index both size_usage and the
                            // cages list. At most size * size cages can exist.
                            size_usage[matrix[i, j]] = 1;
                            cageNumber++;
                        }
                    }
                }
            }

            //Pridani do cages "Cage"
            for (int i = 0; i < cageNumber; i++)
                cages.Add(new Cage());
            //Pridani cislo na odpovidajici coor*
            for (int i = 0; i < size; i++)
                for (int j = 0; j < size; j++)
                {
                	int cage = matrix[i, j];//Kam patri buňka?
                    // Cells are added in row-major order, so Cells[0] is the top-left-most cell of
                    // each cage.
                    cages[cage].Cells.Add(new Cell(i*size + j, numbers[i, j]));
                }
        }
    }
}
