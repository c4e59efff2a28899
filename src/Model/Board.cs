/*
 * Holds a rectangular grid of Gem references and a per-cell maximum charge that is computed once
 * in the constructor. Cells are addressed as (x, y), with x below X and y below Y, and
 * out-of-range indexes throw from the arrays. Count tallies the cells whose gem Flavour matches a
 * player number, and Reset empties the gems but keeps the charge limits.
 */
namespace Overload2020.Model
{
    public class Board
    {
        public int X { get; set; }
        public int Y { get; set; }
        public int[,] _charges, _owners;

        private Gem[,] _gems;
        private int[,] _maxCharges;

        public Board(int x, int y)
        {
            X = x;
            Y = y;

            _gems = new Gem[x, y];

            _maxCharges = new int[x, y];
            // This must run after _maxCharges is allocated, because it writes into every cell.
            FillMaxCharges();
        }

        public bool Equals(Board other)
        {
            return (other != null && other.X == this.X && other.Y == this.Y);
        }

        /// <summary>
        /// Starts each cell at 1 and adds one for each axis on which the cell is not on the border.
        /// On a 3x3 board this gives a corner 1, an edge middle 2 and the centre 3.
        /// </summary>
        private void FillMaxCharges()
        {
            for (int i = 0; i < X; i++)
            {
                for (int j = 0; j < Y; j++)
                {
                    _maxCharges[i, j] = 1;

                    if (i > 0 && i < X - 1) _maxCharges[i, j]++;
                    if (j > 0 && j < Y - 1) _maxCharges[i, j]++;
                }
            }
        }
        
        public void Reset()
        {
            _gems = new Gem[X, Y];
        }

        public void Clear(int x, int y)
        {
            _gems[x, y] = null;
        }

        public void SetGemAt(Gem gem, int x, int y)
        {
            _gems[x, y] = gem;
        }

        public Gem GetGemAt(int x, int y)
        {
            return _gems[x, y];
        }

        public int GetMaxCharge(int x, int y)
        {
            return _maxCharges[x, y];
        }

        public int Count(int player)
        {
            int count = 0;

            for (int i = 0; i < X; i++)
            {
                for (int j = 0; j < Y; j++)
                {
                    if (_gems[i, j] != null)
                    {
                        if (_gems[i, j].Flavour == player)
                        {
                            count++;
                        }
                    }
                }
            }

            return count;
        }
    }
}
