using Overload2020.Interface;
using Overload2020.Model;

namespace Overload2020.Logic
{
	/// <summary>
	/// Defines a computer player that looks one move ahead: a winning move first, else the best score.
	/// </summary>
	internal class MM1AiPlayer : BasePlayer
	{
		public override string Algorithm => "MM1";

		public override IPlayer GetInstance()
		{
			return new MM1AiPlayer();
		}

		protected override void CalculateMove()
		{
			var board = new MMBoard(_board);
			MoveBest(ValidMoves(board, Id), m =>
			{
				var copy = new MMBoard(board);
				MMLib.AddBomb(copy, m.X, m.Y, Id);
				return MMLib.IsFinished(copy) == Id ? int.MaxValue : MMLib.GetScore0(copy, Id);
			});
		}
	}
}
