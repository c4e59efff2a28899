/*
 * Plays the game window's part in the tests: it keeps the messages and the latest status, drops
 * the other display calls, and raises through Start, Click and Change the events the engine
 * listens to.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;
using Overload2020.Interface;
using Overload2020.Model;
using Xunit;

namespace Overload2020.Tests
{
	/// <summary>An IGameUi that records the messages and the latest status, and raises the window's events</summary>
	class RecordingUi : IGameUi
	{
		public event EventHandler<Move> BoardClicked;
		public event EventHandler StartClicked;
		public event EventHandler<bool> StatusChanged;

		public List<string> Messages = new List<string>();
		public GameStatus Status;

		public void Reset() { }
		public void DisplayBoard(Board board) { }
		public void DisplayExplosion(Board board, Move move) { }
		public void DisplayMove(Board board, Move move) { }
		public void DisplayGem(Move move) { }
		public void DisplayStatus(GameStatus status) { Status = status; }
		public void DisplayMessage(string message, tMessageType type = tMessageType.Silent) { Messages.Add(message); }

		/// <summary>
		/// Start and Change raise their events without a null check, so an engine must have
		/// subscribed first; Click works with no subscriber.
		/// </summary>
		public void Start() { StartClicked(this, EventArgs.Empty); }
		public void Click(int x, int y) { BoardClicked?.Invoke(this, new Move { X = x, Y = y }); }
		public void Change(bool resetRequired) { StatusChanged(this, resetRequired); }

		/// <summary>Runs the dispatcher, and so the engine's timer, until done holds; fails after 15 seconds</summary>
		public static void PumpUntil(Func<bool> done)
		{
			var frame = new DispatcherFrame();
			var deadline = DateTime.Now.AddSeconds(15);
			var timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(20) };
			// Every 20 ms the tick tests done again; once done holds or the 15 seconds are up,
			// Continue turns false and PushFrame returns.
			timer.Tick += (s, e) => frame.Continue = !done() && DateTime.Now < deadline;
			timer.Start();
			Dispatcher.PushFrame(frame);
			timer.Stop();
			// A wait that ran out of time ends here as a failed assertion.
			Assert.True(done());
		}
	}
}
