/*
 * Holds a plain-array board snapshot, with a charge and an owner per cell and -1 meaning no owner.
 * A snapshot is built empty, copied from another snapshot, or filled from a Board's gems. The
 * maximum charge of each cell sits in one static table that every constructor rebuilds, so all
 * instances use the size of the last board created.
 */
namespace Overload2020.Model
{
	internal class MMBoard
	{
		private static int[,] _maxCharges;

		public int[,] _charge;
		public int[,] _owner;
		public int X { get; set; }
		public int Y { get; set; }

		/// <summary>
		/// Each cell starts at 1 and gains 1 for each axis on which it is not at an edge, so a
		/// corner gets 1, an edge cell 2 and an inner cell 3; on a 6 by 6 board, (0,3) gets 2.
		/// </summary>
		private static void FillMaxCharges(int X, int Y)
		{
			for (int x = 0; x < X; x++)
				for (int y = 0; y < Y; y++)
				{
					_maxCharges[x, y] = 1;
					if (x > 0 && x < X - 1)
						_maxCharges[x, y]++;
					if (y > 0 && y < Y - 1)
						_maxCharges[x, y]++;
				}
		}

		public static int GetMaxCharge(int x, int y)
		{
			return _maxCharges[x, y];
		}

		public MMBoard(int x, int y)
		{
			CreateBoard(x, y);
		}

		/// <summary>
		/// Creates a copy of the Gem Board
		/// </summary>
		/// <param name="other">The other MM board.</param>
		public MMBoard(MMBoard other)
		{
			CreateBoard(other.X, other.Y);
			CloneFrom(other);
		}

		public MMBoard(Board board)
		{
			CreateBoard(board.X, board.Y);
			for (int iy = 0; iy < Y; iy++)
				for (int ix = 0; ix < X; ix++)
				{
					var gem = board.GetGemAt(ix, iy);
					if (gem == null)
					{
						_charge[ix, iy] = 0;
						_owner[ix, iy] = -1;
					}
					else
					{
						_charge[ix, iy] = gem.Charge;
						_owner[ix, iy] = gem.Flavour;
					}

				}
		}

		/// <summary>
		/// Copies over this board's own X by Y cells, so other must be at least that large.
		/// </summary>
		public void CloneFrom(MMBoard other)
		{
			for (int iy = 0; iy < Y; iy++)
				for (int ix = 0; ix < X; ix++)
				{
					_charge[ix, iy] = other._charge[ix, iy];
					_owner[ix, iy] = other._owner[ix, iy];
				} // for ix

		}

		private void CreateBoard(int x, int y)
		{
			X = x;
			Y = y;
			_owner = new int[X, Y];
			_charge = new int[X, Y];
			for (int iy = 0; iy < Y; iy++)
				for (int ix = 0; ix < X; ix++)
				{
					_charge[ix, iy] = 0;
					_owner[ix, iy] = -1;
				} // for ix

			_maxCharges = new int[x, y];
			FillMaxCharges(x, y);
		}



	} // class MMBoard

} // namespace Overload2020.Model
