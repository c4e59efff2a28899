/*
 * Places and removes animated explosion images on a canvas laid over the game board, through one
 * lazily created shared instance whose X, Y, file, GameGrid, GameCanvas and BoardElement must be
 * set before GetBoom runs. In battle mode both adding and removing do nothing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using WpfAnimatedGif;

namespace Overload2020.Helpers
{
	public class BoomHelper
	{
		private static BoomHelper _instance;
		public int X { get; set; }
		public int Y { get; set; }
		public string file { get; set; }

		public static BoomHelper Get
		{
			get
			{
				if (_instance == null)
				{
					_instance = new BoomHelper();
				}

				return _instance;
			}
		}






		public Grid GameGrid { get; set; }
		public Canvas GameCanvas { get; set; }
		public UserControl BoardElement { get; set; }

		public Image GetBoom( double x, double y )
		{
			if (AppSettings.bGet("BattleMode"))
				return null;

			var topLeft = BoardElement.TransformToAncestor(GameGrid).Transform(new Point(0, 0));
			double w = BoardElement.ActualWidth / X;
			double h = BoardElement.ActualHeight / Y;
			double bw = w * 2;
			double bh = h * 2;
			// With a 600-pixel board and X = 6, w is 100, so for x = 2 the 200-wide image starts
			// at 150 and is centred on the cell spanning 200 to 300.
			double bx = topLeft.X + (x - 0.5) * w;
			double by = topLeft.Y + (y - 0.5) * h;
			var boom = new Image { Width = bw, Height = bh };
			var img = MediaHelpers.GetImage("explosions", file);
			GameCanvas.Children.Add(boom);


			Canvas.SetLeft(boom, bx);
			Canvas.SetTop(boom, by);
			// The GIF plays once.
			ImageBehavior.SetRepeatBehavior(boom, new RepeatBehavior(1));
			ImageBehavior.SetAnimatedSource(boom, img);
			return boom;
		}
		public void RemoveBoom(Image boomImage)
		{
			if (AppSettings.bGet("BattleMode"))
				return;

			GameCanvas.Children.Remove(boomImage);
		}


	} // class BoomHelper



}
