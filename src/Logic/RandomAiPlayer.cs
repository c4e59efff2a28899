using Overload2020.Interface;
using Overload2020.Model;

namespace Overload2020.Logic
{
	/// <summary>
	/// Defines a computer player that moves to any valid cell at random.
	/// </summary>
	internal class RandomAiPlayer : BasePlayer
	{
		public override string Algorithm => "Random";

		public override IPlayer GetInstance()
		{
			return new RandomAiPlayer();
		}

		protected override void CalculateMove()
		{
			MoveBest(ValidMoves(new MMBoard(_board), Id), m => 0);
		}
	}
}
