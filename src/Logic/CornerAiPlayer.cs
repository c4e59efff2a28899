using Overload2020.Interface;
using Overload2020.Model;

namespace Overload2020.Logic
{
	/// <summary>
	/// Defines a computer player that prefers the cells of lowest capacity: corners, then edges, then inside.
	/// </summary>
	internal class CornerAiPlayer : BasePlayer
	{
		public override string Algorithm => "Corner";

		public override IPlayer GetInstance()
		{
			return new CornerAiPlayer();
		}

		protected override void CalculateMove()
		{
			MoveBest(ValidMoves(new MMBoard(_board), Id), m => -MMBoard.GetMaxCharge(m.X, m.Y));
		}
	}
}
