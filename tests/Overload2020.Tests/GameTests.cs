/*
 * Drives whole games through the engine with only the recording UI in front of it. Each test sets
 * up a fresh 3x3 game of human players, then clicks cells, flips the shared Paused and Reset flags
 * or raises a settings change. It then reads the outcome from the recorded messages and the latest
 * status.
 */
using System.Linq;
using Overload2020.Helpers;
using Overload2020.Logic;
using Xunit;

namespace Overload2020.Tests
{
	public class GameTests
	{
		/// <summary>Two (or three) human players on a 3x3 board; the first request comes when the opening player misses its turn</summary>
		static RecordingUi StartGame(int countdownSeconds, int humans = 2)
		{
			// AppSettings is one shared store, so each game first restores the defaults and clears
			// Paused and Reset, which an earlier test may have left set.
			AppSettings.SetDefaults();
			AppSettings.Paused = AppSettings.Reset = false;
			AppSettings.Set("Players", new[] { "Ann|Human", "Bob|Human", "Cid|Human" }.Take(humans).ToList());
			AppSettings.Set("BoardX", 3);
			AppSettings.Set("BoardY", 3);
			AppSettings.Set("CountdownSeconds", countdownSeconds);
			var ui = new RecordingUi();
			// Nothing holds the engine but the handlers it hooks on the ui; ui.Start below raises
			// StartClicked without a null check, so it needs them.
			new GameEngine(ui);
			ui.Start();
			RecordingUi.PumpUntil(() => ui.Messages.Contains("You missed this round!"));
			return ui;
		}

		[Fact]
		public void WholeGameEndsWithAWinner()
		{
			var ui = StartGame(1);
			var first = ui.Status.ActivePlayer;
			var second = ui.Status.Players.Single(p => p != first);

			// First puts a gem on corner (0,0); second may not add to it, so it takes (1,0).
			// First's second gem bursts the corner, which takes (1,0) with two charges and (0,1)
			// with one and leaves second no gems: the 2 counted below.
			ui.Click(0, 0);
			Assert.Same(second, ui.Status.ActivePlayer);
			ui.Click(0, 0);
			Assert.Equal("This field is occupied by an opponent already.", ui.Messages.Last());
			ui.Click(1, 0);
			Assert.Same(first, ui.Status.ActivePlayer);
			ui.Click(0, 0);

			Assert.Equal("Congratulations, " + first.Name + " has won!", ui.Messages.Last());
			Assert.Equal(1, first.Wins);
			Assert.Equal(0, second.Wins);
			Assert.Equal(2, ui.Status.Board.Count(first.Id));
			Assert.False(ui.Status.GameActive);
		}

		[Fact]
		public void BattleModeStartsTheNextGameByItself()
		{
			var ui = StartGame(1);
			var first = ui.Status.ActivePlayer;

			AppSettings.Set("BattleMode", true);
			foreach (var (x, y) in new[] { (0, 0), (1, 0), (0, 0) })
				ui.Click(x, y);

			var won = ui.Messages.LastIndexOf("Congratulations, " + first.Name + " has won!");
			// The upper bound of Count-2 shows both that the message was found and that at least
			// one message, the next game's first request, follows it.
			Assert.InRange(won, 0, ui.Messages.Count - 2);
			Assert.StartsWith("Your turn, ", ui.Messages.Last());
			Assert.True(ui.Status.GameActive);
			Assert.Equal(1, first.Wins);
			// Zero moves and zero gems for each player show the next game was set up afresh, while
			// the win stays counted.
			Assert.All(ui.Status.Players, p => Assert.Equal((0, 0), (p.Moves, ui.Status.Board.Count(p.Id))));
		}

		[Fact]
		public void ExplosionChainsIntoAnEdgeAndPlayGoesOn()
		{
			var ui = StartGame(1);
			var first = ui.Status.ActivePlayer;
			var second = ui.Status.Players.Single(p => p != first);

			// First builds (0,0) and (1,0) while second plays (2,2) and (1,2). The last click
			// brings the corner to two charges and it bursts; (1,0) reaches three and bursts in
			// turn. That leaves charges 1,1,0,1,1 at the cells checked below, and four gems for
			// first against two.
			foreach (var (x, y) in new[] { (0, 0), (2, 2), (1, 0), (1, 2), (1, 0), (1, 2), (0, 0) })
				ui.Click(x, y);

			var board = ui.Status.Board;
			Assert.Equal(new[] { 1, 1, 0, 1, 1 }, new[] { (0, 0), (0, 1), (1, 0), (2, 0), (1, 1) }.Select(c => board.GetGemAt(c.Item1, c.Item2)?.Charge ?? 0));
			Assert.Equal(4, board.Count(first.Id));
			Assert.Equal(2, board.Count(second.Id));
			Assert.Same(second, ui.Status.ActivePlayer);
			Assert.True(ui.Status.GameActive);
		}

		[Fact]
		public void PauseHoldsBackTheNextRequest()
		{
			var ui = StartGame(3);
			var first = ui.Status.ActivePlayer;
			var second = ui.Status.Players.Single(p => p != first);

			// While paused, the second player's turn is not requested, so the click meant for it
			// at (2,2) makes no move.
			AppSettings.Paused = true;
			ui.Click(0, 0);
			ui.Click(2, 2);
			Assert.Equal(0, second.Moves);

			AppSettings.Paused = false;
			var seconds = second.Seconds;
			// Second's clock moving on shows its turn has now been requested, so the click that
			// follows counts.
			RecordingUi.PumpUntil(() => second.Seconds > seconds);
			ui.Click(2, 2);
			Assert.Equal(1, second.Moves);
			Assert.Equal(second.Id, ui.Status.Board.GetGemAt(2, 2).Flavour);
		}

		[Fact]
		public void AbortCreditsNoWin()
		{
			var ui = StartGame(1);
			ui.Click(0, 0);

			AppSettings.Reset = true;
			ui.Change(true);
			// Waiting for a second copy of the message keeps an earlier copy from ending the wait
			// before the abort is done.
			RecordingUi.PumpUntil(() => ui.Messages.Count(m => m == "Double click board to play.") == 2);

			Assert.All(ui.Status.Players, p => Assert.Equal(0, p.Wins));
			Assert.False(ui.Status.GameActive);
		}

		[Fact]
		public void SettingsResetEndsTheRunningGame()
		{
			var ui = StartGame(1, 3);
			// With no clicks, the one-second countdown passes the turn on until the third player,
			// the one removed below, is active.
			RecordingUi.PumpUntil(() => ui.Status.ActivePlayerIndex == 2);

			// As SettingsWindow does when the third player is unticked: fewer players, then a reset.
			ui.Status.Players.RemoveAt(2);
			ui.Change(true);
			RecordingUi.PumpUntil(() => !ui.Status.GameActive);

			Assert.Equal("Double click board to play.", ui.Messages.Last());
			Assert.All(ui.Status.Players, p => Assert.Equal(0, p.Wins));
		}
	}
}
