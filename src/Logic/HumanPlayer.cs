using Overload2020.Interface;
using Overload2020.Model;

namespace Overload2020.Logic
{
	/// <summary>
	/// Defines a human player, which responds to UI mouse events.
	/// </summary>
	internal class HumanPlayer : BasePlayer
	{
		public IGameUi Ui { get; set; }

		public override string Algorithm => "Human";

		public override IPlayer GetInstance()
		{
			return new HumanPlayer();
		}

		public override double CountdownValue
		{
			get
			{
				return _countdownValue;
			}
			set
			{
				_countdownValue = value;
				OnPropertyChanged("CountdownValue");
				// The countdown drops in whole steps from an integer limit, so it hits 0 before
				// going negative. Clicks are ignored in the last second before the skip.
				if (value == 0)
				{
					Ui.BoardClicked -= _ui_BoardClicked;
				}
			}
		}

		/// <summary>Event Handler for the user clicking a field in the GameEngine context.
		/// Unsubscribes then Initiates a move response</summary>
		protected void _ui_BoardClicked(object sender, Move e)
		{
			// Unsubscribing first means one request yields at most one move, so extra clicks do
			// nothing.
			Ui.BoardClicked -= _ui_BoardClicked;

			Gem gem = new Gem()
			{
				Charge = 1,
				Flavour = 0
			};
			e.Gem = gem;
			Moved(this, e);
		}

		/// <summary>Initiates UI event capturing and response to player click</summary>
		public override void RequestMove(Board board)
		{
			_board = board;
			// Each request adds one subscription, which is removed by a click, by the countdown
			// reaching zero or by Reset.
			Ui.BoardClicked += _ui_BoardClicked;
		}

		/// <summary>Unsubscribes from UI events, allowing for proper reset</summary>
		public override void Reset()
		{
			base.Reset();
			Ui.BoardClicked -= _ui_BoardClicked;
		}
	}
}
