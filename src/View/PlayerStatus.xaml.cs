/*
 * Shows one player's name and a small strip of that player's gems in charge order, and lays the
 * strip out either vertically or horizontally. The bound player comes from the DataContext, and
 * the name turns gray when that player is not active. A container should call FlipVertical or
 * FlipHorizontal once the control has a DataContext; until then both return at once.
 */
using Overload2020.Interface;
using Overload2020.Model;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Overload2020.View
{
    /// <summary>
    /// Interaction logic for PlayerStatus.xaml
    /// </summary>
    public partial class PlayerStatus : UserControl
    {

        public PlayerStatus()
        {
            InitializeComponent();
            // The name colour is set here, so it follows each new player bound to the control.
            this.DataContextChanged += PlayerStatus_DataContextChanged;
        }

        /// <summary>
        /// Draws the gems in four columns and one row on the vertical board, then sizes the name
        /// and progress bar from it.
        /// </summary>
        public void FlipVertical()
        {
            if (DataContext == null)
                return;
            IPlayer p = DataContext as IPlayer;
            FillBoard(boardv, 4, 1, p.Id);
            boardv.Visibility = Visibility.Visible;
            hInfo.Visibility = Visibility.Hidden;
            vInfo.Visibility = Visibility.Visible;
            topGrid.Margin = new Thickness(0, 4, 0, 0);
            // ActualWidth holds the size from the last layout pass, so these widths come from the
            // layout before this call.
            txtName.Width = Math.Max(txtName.ActualWidth, boardv.ActualWidth);
            progressPlayer.Width = (txtName.ActualWidth + boardv.ActualWidth + 9);
        }

        public void FlipHorizontal()
        {
            if (DataContext == null)
                return;
            IPlayer p = DataContext as IPlayer;
            FillBoard(boardh, 1, 4, p.Id);
            boardv.Visibility = Visibility.Hidden;
            vInfo.Visibility = Visibility.Hidden;
            hInfo.Visibility = Visibility.Visible;
            topGrid.Margin = new Thickness(0, 12, 0, 0);
            // NaN lets the text box size itself to its content again.
            txtName.Width = double.NaN;
            progressPlayer.Width = hInfo.ActualWidth;
        }

        private void PlayerStatus_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (DataContext == null)
                return;
            IPlayer p = DataContext as IPlayer;
            txtName.Foreground = new SolidColorBrush(p.IsActive ? Colors.Black : Colors.Gray);
        }

        /// <summary>
        /// Gem charges count up from 1 along the columns of each row in turn. For example, x=4 and
        /// y=1 gives charges 1, 2, 3, 4 at columns 0 to 3, all in the player's flavour.
        /// </summary>
        private void FillBoard(ImageBoard board, int x, int y, int id)
        {
            Board b = new Board(x, y);
            board.InitBoard(b ,false);
            int charge = 1;
            for (int i = 0; i < x; i++)
            {
                for (int j = 0; j < y; j++)
                {
                    board.DisplayGem(new Move { Gem = new Gem { Charge = charge++, Flavour = id }, X = i, Y = j });
                }
            }
        }
    }
}
