/*
 * Puts each computer algorithm and the MMLib rules to small 3x3 positions whose right move is
 * known. Play bypasses RequestMove: it fills the private board field, calls CalculateMove directly
 * and reads the move raised through MoveMade.
 */
using System.Collections.Generic;
using System.Reflection;
using Overload2020.Logic;
using Overload2020.Model;
using Xunit;

namespace Overload2020.Tests
{
	public class PlayerTests
	{
		/// <summary>A 3x3 board holding gems given as (x, y, owner, charge)</summary>
		static Board MakeBoard(params (int x, int y, int owner, int charge)[] gems)
		{
			var board = new Board(3, 3);
			foreach (var g in gems)
				board.SetGemAt(new Gem { Flavour = g.owner, Charge = g.charge }, g.x, g.y);
			return board;
		}

		/// <summary>Has the player of that algorithm, as Id 0, calculate its move on the board</summary>
		static (int, int) Play(string algorithm, Board board)
		{
			var player = BasePlayer.FromString("Cpu|" + algorithm);
			Move move = null;
			// CalculateMove has to raise MoveMade before it returns; otherwise move stays null and
			// the return line throws.
			player.MoveMade += (s, m) => move = m;
			typeof(BasePlayer).GetField("_board", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(player, board);
			typeof(BasePlayer).GetMethod("CalculateMove", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(player, null);
			return (move.X, move.Y);
		}

		[Fact]
		public void MMLibFollowsTheRules()
		{
			var board = new MMBoard(MakeBoard((0, 0, 0, 1), (1, 0, 1, 1), (2, 2, 2, 1), (2, 1, 2, 1)));
			// Owner 2 holds two cells yet is listed once, and owner 0, the asking player, is left
			// out.
			Assert.Equal(new List<int> { 1, 2 }, MMLib.GetAllEnemies(board, 0));

			// The corner with one charge takes a second and bursts: it empties to owner -1, enemy
			// (1,0) becomes owner 0 with charge 2, and empty (0,1) goes to owner 0 with charge 1.
			MMLib.AddBomb(board, 0, 0, 0);
			Assert.Equal((-1, 0), (board._owner[0, 0], board._charge[0, 0]));
			Assert.Equal((0, 2), (board._owner[1, 0], board._charge[1, 0]));
			Assert.Equal((0, 1), (board._owner[0, 1], board._charge[0, 1]));
			Assert.Equal(1, MMLib.GetScore0(board, 0));
			Assert.Equal(-1, MMLib.IsFinished(board));

			// Only the charges of owner 2's cells are cleared, yet owner 0 then wins, so a cell
			// with no charge does not count for its owner.
			board._charge[2, 2] = board._charge[2, 1] = 0;
			Assert.Equal(0, MMLib.IsFinished(board));
		}

		[Fact]
		public void ClassicFillsTheOwnGemAtCapacity()
		{
			// The own edge gem at charge 2 is the cell closest to its limit, so it beats the
			// inside gem and each empty cell.
			Assert.Equal((2, 1), Play("Classic", MakeBoard((2, 1, 0, 2), (1, 1, 0, 1), (0, 0, 1, 1))));
		}

		[Fact]
		public void CornerTakesTheFreeCorner()
		{
			Assert.Equal((2, 0), Play("Corner", MakeBoard((0, 0, 1, 1), (0, 2, 1, 1), (2, 2, 1, 1))));
		}

		[Fact]
		public void MM1TakesTheWinningCapture()
		{
			// Adding to the own corner bursts it and takes both enemy gems, which leaves player 1
			// nothing, so MM1 scores this move as a win.
			Assert.Equal((0, 0), Play("MM1", MakeBoard((0, 0, 0, 1), (1, 0, 1, 1), (0, 1, 1, 1))));
		}

		[Fact]
		public void MM2AvoidsTheCostliestReply()
		{
			var board = MakeBoard((0, 0, 1, 1), (0, 1, 1, 1), (2, 1, 1, 2), (0, 2, 0, 1));
			// One board shows that the two depths differ: MM1 takes the score of bursting its
			// corner, while MM2 weighs the enemy reply that follows and moves to (1,2).
			Assert.Equal((0, 2), Play("MM1", board));
			Assert.Equal((1, 2), Play("MM2", board));
		}

		[Fact]
		public void RandomNeverTakesAnEnemyCell()
		{
			// Only (0,0), the own gem, and (2,2), the one empty cell, are valid; the other seven
			// cells belong to player 1.
			var board = MakeBoard((0, 0, 0, 1), (1, 0, 1, 1), (2, 0, 1, 1), (0, 1, 1, 2), (1, 1, 1, 1), (2, 1, 1, 1), (0, 2, 1, 1), (1, 2, 1, 1));
			var seen = new HashSet<(int, int)>();
			for (int i = 0; i < 30; i++)
				seen.Add(Play("Random", board));
			// Both valid cells must turn up within the thirty calls.
			Assert.Equal(new HashSet<(int, int)> { (0, 0), (2, 2) }, seen);
		}
	}
}
