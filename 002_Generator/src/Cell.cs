/**
 * Class Cell - pole dle zadani
 */
namespace Generator
{
    //Bunka obsahujici hodnotu a koordinaty dle zadani
    public class Cell
    {
        /// <summary>
        /// Coor is the flat index row * size + column. Value is the solution number at that spot.
        /// </summary>
        private int value, coor;

        public int Value
        {
            get { return value; }
            set { this.value = value; }
        }
        public int Coor
        {
            get { return coor; }
            set { this.coor = value; }
        }

        public Cell(int coor, int value)
        {
            this.Coor = coor;
            this.Value = value;
        }
    }
}
