using Overload2020.Helpers;
using Overload2020.Interface;
using Overload2020.Model;
using System;
using System.Windows.Threading;

namespace Overload2020.Logic
{
	internal class GameEngine
	{

        private DispatcherTimer _activityTimer;

		private GameStatus _status;
		private Board _board;
		private IGameUi _ui;

		private bool _suspended;


		#region game mechanics
		public GameEngine(IGameUi ui)
		{
			_ui = ui;
			_status = GameStatus.GetStatus(ui);

			// Reset runs before any move, and ResetCountdown reads ActivePlayer at the default
			// index 0, so Players must not be empty.
			SetupTimer();
			Reset();
			foreach (var player in _status.Players)
				player.MoveMade += Player_MoveMade;
			_ui.StartClicked += _ui_StartClicked;
			_ui.StatusChanged += _ui_StatusChanged;

		}

        private void Reset()
		{
			_board = new Board(_status.Board.X, _status.Board.Y);
			_status.Board = _board;

			foreach (var player in _status.Players)
			{
				player.Reset();
			}

			_ui.Reset();
			_ui.DisplayBoard(_board);
			_ui.DisplayStatus(_status);

			ResetCountdown();
		}

		/// <summary>UI Event Handler, starts a new game without counting previous results</summary>
		private void _ui_StartClicked(object sender, EventArgs e)
		{
			_ui.DisplayMessage("", tMessageType.Silent);
			Reset();
			StartTimer();
			// NextPlayer advances once more, so the opening player is the random index plus one,
			// wrapping around.
			_status.ActivePlayerIndex = new Random().Next(0, _status.Players.Count);
			NextPlayer();
		    GeneralHelpers.Delay(DelayedRequestMove, 200);
			_status.GameActive = true;
		}

        private void DelayedRequestMove()
        {
            _status.ActivePlayer.RequestMove(_board);
        }

		/// <summary>UI Event Handler, a change in settings is only applied in a reset</summary>
		private void _ui_StatusChanged(object sender, bool resetRequired)
		{
			if (resetRequired)
			{
				// A reset ends the running game, as the Reset button does. Settings may have left
				// fewer players than the active index.
				AppSettings.Reset = true;
				if (_status.ActivePlayerIndex >= _status.Players.Count)
					_status.ActivePlayerIndex = 0;
				Reset();
				// Removing before adding keeps exactly one handler per player; removing a handler
				// that was never attached does nothing.
				foreach (var player in _status.Players)
				{
					player.MoveMade -= Player_MoveMade;
					player.MoveMade += Player_MoveMade;
				}
			}
			else
			{
				_ui.DisplayStatus(_status);
				_ui.DisplayBoard(_board);
			}


			_status.Save();
			AppSettings.Save();
			if (AppSettings.Reset)
				_ui.DisplayMessage("Double click board to play.", tMessageType.Silent);
		}

		/// <summary>Player Event Handler, a move is passed back from a player</summary>
		private void Player_MoveMade(object sender, Move e)
		{
			// A null move comes from the timer tick when the countdown ran out.
			if (e == null) //player missed timeout
			{
				SkipMove();
                return;
			}

			var finished = false;

			if(VerifyMove(e)) // move validation
			{
				_status.ActivePlayer.Moves++;
				IncreaseGem(e.X, e.Y);
				_ui.DisplayMove(_board, e);

				// The countdown is stopped while explosions play out and restarted once the next
				// player is set.
				StopTimer();
				finished = ChainReact();
				foreach (var player in _status.Players)
				{
					player.Gems = _board.Count(player.Id);
				}

				if(AppSettings.Reset)
					finished = true;

				// On a win NextPlayer is skipped, so ActivePlayer is still the winner when
				// SetFinished credits the win.
				if(!finished)
					NextPlayer();
				
				_ui.DisplayStatus(_status);
				if (!AppSettings.Reset)
					StartTimer();
			}
			// else invalid move
			else
			{
				_ui.DisplayMessage("This field is occupied by an opponent already.", tMessageType.Forbidden);
			}

			if(finished) //wins the game
			{
				SetFinished();
				if (AppSettings.bGet("BattleMode"))
					_ui_StartClicked(null, null);
			}
            else
            {
				// While paused the move request is held back; the next tick after unpausing issues
				// it through _suspended.
				if (AppSettings.Paused)
				{
					_suspended = true;
					return;
				}
				_status.ActivePlayer.RequestMove(_board);
			}
        }

        private void SetFinished()
        {
			StopTimer();
			if (!AppSettings.Reset)
				_status.ActivePlayer.Wins++;
			_ui.DisplayStatus(_status);
			if (AppSettings.Reset)
			{
				Reset();
				_ui.DisplayMessage("Double click board to play.", tMessageType.Silent);
			}
			else
				_ui.DisplayMessage("Congratulations, " + _status.ActivePlayer.Name + " has won!", tMessageType.Success);
			_status.GameActive = false;

		}

		/// <summary>Game skipped a players move (countdown elapsed</summary>
		private void SkipMove()
		{
			_ui.DisplayMessage("You missed this round!", tMessageType.Missed);
			NextPlayer();
			_status.ActivePlayer.RequestMove(_board);
		}

		private void NextPlayer()
		{
			ResetCountdown();
			if (_status.ActivePlayerIndex + 1 >= _status.Players.Count)
				_status.ActivePlayerIndex = 0;
			else
				_status.ActivePlayerIndex++;


			_ui.DisplayMessage("Your turn, " + _status.ActivePlayer.Name, tMessageType.Silent);
			_ui.DisplayStatus(_status);
		}


		/// <summary>Checks if the player can move into the given position (has a Gem position not owned by enemies) </summary>
		private bool VerifyMove(Move move)
		{
			var gem = _board.GetGemAt(move.X, move.Y);
			if(gem == null)
				return true;
			// Compares Flavour, which stores the player's Id, with the index. This is valid only
			// because GetStatus sets Id to the list position.
			return (gem.Flavour == _status.ActivePlayerIndex);
		}

		/// <summary>Indicates if there are gems left that belong to the enemy</summary>
		/// <returns>Winning status of the game</returns>
		private bool Finished()
		{
			// An empty board also counts as finished.
			for(int x = 0; x < _board.X; x++)
			{
				for (int y = 0; y < _board.Y; y++)
				{
					var gem = _board.GetGemAt(x, y);
					if(gem != null)
                    {
						if (gem.Flavour != _status.ActivePlayerIndex)
							return false;
                    }
				}
			}
			return true;
		}

		/// <summary>Indicates if there are gems at the current positio that need to expode</summary>
		private bool Unstable()
		{
			for (int x = 0; x < _board.X; x++)
			{
				for (int y = 0; y < _board.Y; y++)
				{
					var gem = _board.GetGemAt(x, y);
					if(gem != null && gem.Charge > _board.GetMaxCharge(x, y))
						return true;
				}
			}
			return false;
		}

		/// <summary>Plays out any pending rounds of explosions and current player cannot proceed</summary>
		/// <returns>Winning status of the initial move</returns>
		private bool ChainReact()
		{
			while( Unstable() ) 
			{
				for (int iy = 0; iy < _board.Y; iy++)
				{
					for (int ix = 0; ix < _board.X; ix++)
					{
						Explode(ix, iy);
						// Stops as soon as no opponent gem remains, even if overloaded cells are
						// left unexploded.
						if(Finished())
							return true;
					}
				}
			}
			return false;
		}


		/// <summary>Explodes a Gem at the given position and distributes its charge to the surrounding gems</summary>
		private void Explode(int x, int y)
		{
			var gem = _board.GetGemAt(x, y);
			// Only the active player's overloaded cells explode; after a move every overloaded
			// cell belongs to that player.
			if (gem == null || gem.Flavour != _status.ActivePlayerIndex || gem.Charge <= _board.GetMaxCharge(x, y))
				return;

			_ui.DisplayExplosion(_board, new Move { X = x, Y = y });		// animated effect before everything changes

			_board.Clear(x, y);
			_ui.DisplayGem(new Move { Gem = null, X = x, Y = y });
			// One unit goes to each in-bounds neighbour. A corner explodes at charge 2 into 2
			// neighbours, an edge at 3 into 3, and an inside cell at 4 into 4.
			if (x > 0)
				IncreaseGem(x - 1, y);
			if (x < _board.X - 1)
				IncreaseGem(x + 1, y);
			if (y > 0)
				IncreaseGem(x, y - 1);
			if (y < _board.Y - 1)
				IncreaseGem(x, y + 1);
		}


		// Upon any move attempt, the gem of self ownership is updated from A gem of no charge, or notjust exploded by a neighbour
		private void IncreaseGem(int x, int y)
		{
			Gem gem = _board.GetGemAt(x, y);
			if (gem == null)
			{
				gem = new Gem { Charge = 0 };
				_board.SetGemAt(gem, x, y);
			}

			// The neighbour is taken over whatever its previous owner was.
			gem.Flavour = _status.ActivePlayer.Id;
			// Charge never rises past capacity + 1. A cell already overloaded absorbs the unit
			// without growing.
			if (gem.Charge <= _board.GetMaxCharge(x, y))
				gem.Charge++;

			_ui.DisplayGem(new Move { Gem = gem, X = x, Y = y });
		}



        #endregion game mechanics

        #region player move timeout
		private void ResetCountdown()
        {
			var player = _status.ActivePlayer;
			if (player.CountdownMax > 0)
				player.CountdownValue = player.CountdownMax;
        }

		private void SetupTimer()
		{
			_activityTimer = new DispatcherTimer();
			_activityTimer.Interval = new TimeSpan(0, 0, 0, 0, 1000);
			_activityTimer.Tick += _activityTimer_Tick;
		}

		private void StartTimer()
		{
			_activityTimer.Start();
			// Starting the timer clears the Reset flag, so a later pending reset has to set it
			// again.
			AppSettings.Reset = false;
		}

		private void StopTimer()
		{
			_activityTimer.Stop();
		}

		/// <summary>Timer Tick for limiting the playing time by increasing seconds used by user and decreasing countdown allowance</summary>
		private void _activityTimer_Tick(object sender, EventArgs e)
		{
			if(AppSettings.Reset)
            {
				SetFinished();
            }
			if (AppSettings.Paused)
				return;
			if (_suspended)
			{
				_suspended = false;
				_status.ActivePlayer.RequestMove(_board);
			}
			var player = _status.ActivePlayer;

			player.Seconds++;
			if (AppSettings.iGet ("CountdownSeconds") > 0)
			{
				player.CountdownValue -= 1;
				// With a 10 second limit the value runs from 9 down to 0 and reaches -1 on the
				// 11th tick, which skips the move.
				if(player.CountdownValue < 0)
				{
					Player_MoveMade(null, null);
				}
			}

		} // _activityTimer_Tick
        #endregion player move timeout

    } // class GameEngine

} // namespace Overload2020.Logic
