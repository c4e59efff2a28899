namespace Overload2020.Model
{
	/// <summary>Class <c>Gem</c> Stores values for GemView.Display</summary>
	public class Gem
	{
		public int Charge { get; set; }
		/// <summary>
		/// The owning player's Id; -1 is never stored here, since an empty cell has no Gem.
		/// </summary>
		public int Flavour { get; set; }
	}

} // namespace Overload2020.Model
