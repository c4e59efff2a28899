using Overload2020.Helpers;
using Overload2020.Interface;
using Overload2020.Logic;
using System.Collections.Generic;
using System.Linq;

namespace Overload2020.Model
{
    /// <summary>Class <c>GameStatus</c> stores all game related fields. It reads and stores player settings and is modified by the GameEngine based on configuration changes and user actions</summary>
    public class GameStatus
	{
		#region start

		private List<IPlayer> _players;
        private int _activePlayerIndex;

		// set by GetStatus
		public IGameUi UI { get; set; }

		public Board Board { get; set; }

		/// <summary>
		/// Defines the list of players in the game. Players are stored as strings PlayerName|PlayerType in AppSettings, and retrieved in GetStatus
		/// </summary>
		public List<IPlayer> Players
		{
			get
			{
				return _players;
			}
			set
			{
				// Assigning the list also writes it to AppSettings as each player's ToString text.
				// This happens during GetStatus too, so the in-memory settings always match the
				// current players.
				_players = value;
				var playerEntries = _players.Select(item => item.ToString()).ToList();

				AppSettings.Set("Players", playerEntries);
			}
		}

		public int ActivePlayerIndex
		{
			get 
			{
				return _activePlayerIndex;
			}
			set
			{
				// The index must lie within Players, or ActivePlayer throws. Exactly one player
				// ends up with IsActive set.
				_activePlayerIndex = value;

				foreach (var player in Players)
					player.IsActive = false;

				ActivePlayer.IsActive = true;
			}
		}
		public IPlayer ActivePlayer => Players[ActivePlayerIndex];

		public bool GameActive { get; set; }

		#endregion start


		/// <summary>
		/// Builds the status from settings. Each player's Id is its list position, so Id and
		/// ActivePlayerIndex refer to the same player.
		/// </summary>
		public static GameStatus GetStatus(IGameUi ui)
		{
			var playerStrings = AppSettings.Get<List<string>>("Players");
			var players = new List<IPlayer>();
			for (int i = 0; i < playerStrings.Count; i++)
			{
				var player = BasePlayer.FromString(playerStrings[i]);
				// The cast depends on the "Human" algorithm name being produced only by
				// HumanPlayer.
				if (player.Algorithm == "Human")
					(player as HumanPlayer).Ui = ui;
				player.Id = i;
				// Max and current countdown both start at the setting; 0 means no time limit.
				player.CountdownMax = player.CountdownValue = AppSettings.iGet("CountdownSeconds");
				players.Add(player);
			}


			var status = new GameStatus
			{
				Board = new Board(AppSettings.iGet("BoardX"), AppSettings.iGet("BoardY")),
				Players = players,
				UI = ui
			};
			return status;
		}

		/// <summary>
		/// This only updates the in-memory settings; AppSettings.Save writes them to disk.
		/// </summary>
		public void Save()
		{
			AppSettings.Set("BoardX", Board.X);
			AppSettings.Set("BoardY", Board.Y);
		}



	} // class GameStatus

} // namespace Overload2020.Model
