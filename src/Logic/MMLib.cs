using Overload2020.Model;
using System.Collections.Generic;

namespace Overload2020.Logic
{
	internal class MMLib
	{
		/// <summary>
		/// Static, so it holds only the result of the latest InitGame call.
		/// </summary>
		public static List<int> Enemies;

		/// <summary>
		/// find out number of players who need to be eliminated before current player can win
		/// </summary>
		/// <param name="board">The board.</param>
		/// <param name="id">The identifier.</param>
		public static void InitGame(MMBoard board, int id)
		{
			Enemies = GetAllEnemies(board, id);
		}

		/// <summary>
		/// Determines whether the claimed move is available (not taken by an enemy) on the board.
		/// </summary>
		/// <param name="board">The current snapshot of the game board.</param>
		/// <param name="x">The column number.</param>
		/// <param name="y">The row number.</param>
		/// <param name="id">The id of the player making this claim.</param>
		public static bool IsMoveValid(MMBoard board, int x, int y, int id)
		{
			// -1 is an empty cell.
			return (board._owner[x, y] == -1 || board._owner[x, y] == id);
		}

		/// <summary>
		/// Adding a bomb to the board could be a chain reaction. This algorithm mimics the game logic and
		/// adds all affected Gems on the board. Once all have done exploding, the result is updated into the board
		/// </summary>
		/// <param name="board">The board.</param>
		/// <param name="x">Anchor position</param>
		/// <param name="y">Anchor position</param>
		/// <param name="id">Player</param>
		public static void AddBomb(MMBoard board, int x, int y, int id)
		{
			// Neighbour calls from edge cells land off the board and stop here.
			if (x < 0 || x >= board.X || y < 0 || y >= board.Y) // illegal input (wall)
			{
				return;
			}
			// An already overloaded cell takes no more charge.
			if (board._charge[x, y] > MMBoard.GetMaxCharge(x, y)) //no more moves can take place here (i.e. not on creation screen)
			{
				return;
			}

			board._owner[x, y] = id;
			board._charge[x, y]++;

			// Stops as soon as one owner remains. The very first bomb on an empty board therefore
			// ends the simulation.
			if (IsFinished(board) > -1) // game ended!
			{
				return;
			}

			// A corner has capacity 1, so its second bomb gives 2 > 1. The cell is emptied and
			// four calls follow, two of which fall off the board.
			if (board._charge[x, y] > MMBoard.GetMaxCharge(x, y)) // can't be zero, just created...
			{
				// Emptied before spreading, so charge spilling back from a neighbour starts again
				// at 0.
				board._charge[x, y] = 0;
				board._owner[x, y] = -1;
				// Recursion is depth-first in the order up, right, down, left.
				AddBomb(board, x, y - 1, id); // up
				AddBomb(board, x + 1, y, id); // right
				AddBomb(board, x, y + 1, id); // down
				AddBomb(board, x - 1, y, id); // left
			}

		}

		/// <summary>
		/// Calculate the score of a board, this is necessary: without it AI players don't know when to stop exploding,
		/// which would cause reactions to continue, yet advance the current players end result.
		/// </summary>
		/// <param name="board">The board.</param>
		/// <param name="id">The identifier.</param>
		public static int GetScore0(MMBoard board, int id)
		{
			// Own charge minus all other charge. For example, 5 own against 3 enemy gives 2.
			int score = 0;
			for (int y = 0; y < board.Y; y++)
				for (int x = 0; x < board.X; x++)
				{
					if (board._charge[x, y] > 0) // stone
					{
						if (board._owner[x, y] == id)
							score += board._charge[x, y];
						else
							score -= board._charge[x, y];
					}
				}
			return score;
		}

		/// <summary>
		/// Determines if the game is over. This can be detected by checking all filled cells and finding only one
		/// owner in the list. If, during this iteration, a second one is found, play continues.
		/// </summary>
		/// <param name="board">The current game board snapshot.</param>
		/// <returns>
		///   The id of the only remaining owner if the game is finished; otherwise, -1.
		/// </returns>
		public static int IsFinished(MMBoard board)
		{
			// An empty board returns -1, the same as a game still in progress.
			int player = -1;
			for (int y = 0; y < board.Y; y++)
				for (int x = 0; x < board.X; x++)
				{
					if (board._charge[x, y] > 0) // Gem
					{
						if (player != -1 && board._owner[x, y] != player)
							return -1;
						player = board._owner[x, y];
					}
				}
			return player;
		}

		/// <summary>
		/// Gets all enemies of ours. This helps determine how close we are to victory. Players who've been eliminated
		/// are not taken into account, thus increasing our chances to make an early leap when people are eliminated.
		/// </summary>
		/// <param name="board">The board.</param>
		/// <param name="id">The identifier.</param>
		public static List<int> GetAllEnemies(MMBoard board, int id)
		{
			// Distinct owners other than id, in row-major order of first appearance.
			List<int> enemies = new List<int>();
			for (int y = 0; y < board.Y; y++)
				for (int x = 0; x < board.X; x++)
				{
					if (board._charge[x, y] > 0) // Gem
					{
						int player = board._owner[x, y];
						if (player != id && !enemies.Contains(player))
							enemies.Add(player);
					}
				}
			return enemies;
		}







	} // class MMLib

} // namespace Overload2020.Logic
