using System.Linq;
using Overload2020.Interface;
using Overload2020.Model;

namespace Overload2020.Logic
{
	/// <summary>
	/// Defines a computer player that looks two moves ahead: a winning move first, else the move
	/// whose worst enemy reply leaves the best score.
	/// </summary>
	internal class MM2AiPlayer : BasePlayer
	{
		public override string Algorithm => "MM2";

		public override IPlayer GetInstance()
		{
			return new MM2AiPlayer();
		}

		protected override void CalculateMove()
		{
			var board = new MMBoard(_board);
			MMLib.InitGame(board, Id);
			MoveBest(ValidMoves(board, Id), m =>
			{
				var copy = new MMBoard(board);
				MMLib.AddBomb(copy, m.X, m.Y, Id);
				if (MMLib.IsFinished(copy) == Id)
					return int.MaxValue;
				var replies = MMLib.Enemies.SelectMany(enemy => ValidMoves(copy, enemy).Select(r =>
				{
					var reply = new MMBoard(copy);
					MMLib.AddBomb(reply, r.X, r.Y, enemy);
					return MMLib.GetScore0(reply, Id);
				})).ToList();
				return replies.Count > 0 ? replies.Min() : MMLib.GetScore0(copy, Id);
			});
		}
	}
}
