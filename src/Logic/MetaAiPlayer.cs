using System.Linq;
using Overload2020.Interface;
using Overload2020.Model;

namespace Overload2020.Logic
{
	/// <summary>
	/// Defines a computer player that hands each move to another computer algorithm picked at random.
	/// </summary>
	internal class MetaAiPlayer : BasePlayer
	{
		public override string Algorithm => "Meta";

		public override IPlayer GetInstance()
		{
			return new MetaAiPlayer();
		}

		/// <summary>The picked player plays under this player's Id, and its move is passed on as this player's</summary>
		public override void RequestMove(Board board)
		{
			var others = GetAllAlgorithms().Where(a => a.Algorithm != "Human" && a.Algorithm != Algorithm).ToList();
			var player = others[_random.Next(others.Count)].GetInstance();
			player.CopyStatus(this);
			player.MoveMade += (sender, m) => Moved(this, m);
			player.RequestMove(board);
		}
	}
}
