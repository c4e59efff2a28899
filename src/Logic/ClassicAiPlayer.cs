using Overload2020.Interface;
using Overload2020.Model;

namespace Overload2020.Logic
{
	/// <summary>
	/// Defines a computer player that moves where the least room is left, so its gems explode soonest.
	/// </summary>
	internal class ClassicAiPlayer : BasePlayer
	{
		public override string Algorithm => "Classic";

		public override IPlayer GetInstance()
		{
			return new ClassicAiPlayer();
		}

		protected override void CalculateMove()
		{
			var board = new MMBoard(_board);
			MoveBest(ValidMoves(board, Id), m => board._charge[m.X, m.Y] - MMBoard.GetMaxCharge(m.X, m.Y));
		}
	}
}
