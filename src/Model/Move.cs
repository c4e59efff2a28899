/*
 * Carries a board position and, optionally, the gem placed there.
 */
namespace Overload2020.Model
{
	public class Move
	{
		public int X { get; set; }
		public int Y { get; set; }
		public Gem Gem { get; set; }
	}



}
