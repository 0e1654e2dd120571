/**
 * Class Permutations, trida, ktera se stara o vytvoreni pole cisel na hraci plochu
 */
namespace Generator
{
    /// <summary>
    /// Builds a random Latin square: each of 1..size appears once in every row and every column.
    /// </summary>
    public class Permutations
    {
        private int size;
        private int[,] result;

        /**
         * Konstruktor tridy Permutations, inicializuji se
         * promene size (velikost hraciho pole) a
         * result, pole, kde budou perm. cisla
         * @param s - velikost hraciho pole
         */
        public Permutations(int s)
        {
        	size = s;
        	result = new int[size, size];
        }

        /**
         * Metoda pro vytvoreni cisel na hraci ploze
         * @return result - pole obsahujici cisla na hraci plose
         */
        public int[,] GetNumbers()
        {
            // The grid is recreated on each call, so successive calls return independent arrays.
            result = new int[size, size];
        	int switched = 0;
        	int[] firstRandom = new int[size];

        	//Vygenerovani prvni nahodne permutace cisel 1 az size
        	for (int i = 0; i < size; i++)
        		firstRandom[i] = i + 1;
        	firstRandom = getRandomPermutation(firstRandom);

        	//Kopie prvni nahodne permutace, ktera se v kazde iteraci posune o jednu pozici doleva
        	int[] copyRandom = new int[firstRandom.Length];
        	for (int i = 0; i < firstRandom.Length; i++)
        		copyRandom[i] = firstRandom[i];

        	// Every row places value a in the column given by the current rotation of the
        	// permutation. A rotation of a permutation is again a permutation, and each row gets a
        	// different shift, so no row or column repeats a value.
        	for (int i = 0; i < size; i++)
        	{
        		//a = hodnota, ktera se v teto iteraci vlozi do kazdeho radku
        		int a = copyRandom[firstRandom[0] - 1];
        		//V kazdem radku j se hodnota a vlozi do sloupce urceneho posunutou permutaci
        		for (int j = 0; j < size; j++)
        			result[j, copyRandom[j] - 1] = a;
        		//Ulozeni hodnoty na [0] pro posunuti
        		switched = copyRandom[0];
        		//posunuti prvnku pole
        		for (int j = 0; j < size - 1; j++)
        			copyRandom[j] = copyRandom[j + 1];
        		//na posledni pozici se vlozi hodnota predchoziho [0]
        		copyRandom[size - 1] = switched;
        	}

        	//Ziskani noveho nahodneho pole hodnot z radce - jde o sloupce, kde se budou menit
        	firstRandom = getRandomPermutation(firstRandom);

        	//Zameneni sloupcu plochy order[0] s order[n] az do velikost/2
        	for  (int i = 0; i < size / 2; i++)
        		switchColumns(firstRandom[i] - 1, firstRandom[size - 1 - i] - 1);

        	//Nove nahodne pole hodnot sloupcu - jde o radce, kde se budou menit
        	firstRandom = getRandomPermutation(firstRandom);

        	//Zameneni radku plochy order[0] s order[n] az do velikost/2
        	for  (int i = 0; i < size / 2; i++)
        		switchRows(firstRandom[i] - 1, firstRandom[size - 1 - i] - 1);

        	return result;
        }

        /**
         * Metoda pro vytvoreni nahodne permutace z pole cisel od 1 do velikosti
         * @param array - pole s cisly od 1 do velikosti
         * @return order - pole nahodne vygenerovanych cisel od 1 do velikosti v nahodnem poradi
         */
        public int[] getRandomPermutation(int[] array)
        {
        	int first, firstV;

        	for (int i = size; i > 1; i--)
        	{
        		first = MyRandom.Next(i);
        		firstV = array[first];
        		array[first] = array[i - 1];
        		array[i - 1] = firstV;
        	}
        	return array;
        }

        //Zmena sloupcu/radku
        private void switchColumns(int first, int second)
        {
        	int pom = 0;
        	for  (int i = 0; i < size; i++)
        	{
        		pom = result[i, first];
        		result[i, first] = result[i, second];
        		result[i, second] = pom;
        	}
        }
        private void switchRows(int first, int second)
        {
        	int pom = 0;
        	for (int i = 0; i < size; i++)
        	{
        		pom = result[first, i];
        		result[first, i] = result[second, i];
        		result[second, i] = pom;
        	}
        }
    }
}
