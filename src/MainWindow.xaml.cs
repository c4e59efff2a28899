/*
 * Main game window that passes board clicks, double-clicks and button presses to listeners as
 * events and draws what it is told through its Show methods. The constructor wires the board to an
 * explosion helper, wraps the window in WPFUi and builds a GameEngine on that wrapper. ShowStatus
 * stores the latest GameStatus, which the double-click, settings and reset handlers then read.
 * Window_SizeChanged lays out the four status panels in a column or a row, depending on the
 * window's shape.
 */
using Overload2020.Helpers;
using Overload2020.Interface;
using Overload2020.Logic;
using Overload2020.Model;
using Overload2020.View;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Board = Overload2020.Model.Board;

namespace Overload2020
{
    public partial class MainWindow : Window
    {
        readonly IGameUi _ui;
        private Board _dataBoard;
        private GameStatus _status;

        public event EventHandler<Move> BoardClicked;
        public event EventHandler StartClicked;
        public event EventHandler<bool> StatusChanged;

        // main
        public MainWindow()
        {
            InitializeComponent();

            var boomHelper = new BoomHelper
            {
                GameCanvas = BoomCanvas,
                GameGrid = gameGrid,
                BoardElement = board
            };

            // The board needs this helper, which holds the canvas, grid and board element
            // together.
            board._boomHelper = boomHelper;

            _ui = new WPFUi(this);
            var engine = new GameEngine(_ui);

            board.MoveMade += Board_MoveMade;
            board.DoubleClicked += Board_DoubleClicked;
            // Two calls leave the stored Sound setting as it was but set the icon to match it: if
            // Sound is true, the first call sets it false with the no-sound icon and the second
            // sets it back to true with the sound icon.
            SoundButton_Click(null, null);
            SoundButton_Click(null, null);

            // The first layout pass runs through SizeChangedWrapper, which calls the size handler
            // with null arguments; that handler reads neither argument.
            GeneralHelpers.Delay(SizeChangedWrapper, 200);
        }

        private void Board_DoubleClicked(object sender, EventArgs e)
        {
            // A double-click asks for a new game only when no game is active.
            if (!_status.GameActive)
                StartClicked?.Invoke(this, null);
        }

        private void Board_MoveMade(object sender, Move e)
        {
            // The move raised is the one stored in the clicked Grid's Tag, not the event's own
            // Move argument.
            BoardClicked?.Invoke(this, (sender as Grid).Tag as Move);
        }

        public void ShowFeedback(string text)
        {
            MessageField.Text = text;
        }

        public void ShowMove(Move move)
        {
            board.DisplayMove(move);
        }
        public void ShowGem(Move move)
        {
            board.DisplayGem(move);
        }
        public void ShowExplosion(Move move)
        {
            board.DisplayExplosion(move);
        }

        public void ShowStatus(GameStatus status)
        {
            _status = status;
            // Clearing DataContext before reassigning it makes the bindings refresh even when the
            // same player object comes back. Player 0 goes to Status2 and player 1 to Status3, so
            // at least two players are required.
            Status2.DataContext = null;
            Status2.DataContext = status.Players[0];

            Status3.DataContext = null;
            Status3.DataContext = status.Players[1];

            if (_status.Players.Count > 2)
            {
                Status1.Visibility = Visibility.Visible;
                Status1.DataContext = null;
                Status1.DataContext = status.Players[2];
            }
            else
            {
                Status1.Visibility = Visibility.Collapsed;
            }

            if (_status.Players.Count > 3)
            {
                Status4.Visibility = Visibility.Visible;
                Status4.DataContext = null;
                Status4.DataContext = status.Players[3];
            }
            else
            {
                Status4.Visibility = Visibility.Collapsed;
            }

            // Uses the same orientation test as Window_SizeChanged, so newly shown panels are
            // flipped to match the current layout.
            if (ActualHeight > ActualWidth)
            {
                Status1.FlipVertical();
                Status2.FlipVertical();
                Status3.FlipVertical();
                Status4.FlipVertical();
            }
            else
            {
                Status1.FlipHorizontal();
                Status2.FlipHorizontal();
                Status3.FlipHorizontal();
                Status4.FlipHorizontal();
            }
        }

        public void ShowBoard(Board dataBoard)
        {
            // Setting up a board also puts back the normal table background, replacing the paused
            // image.
            var img = MediaHelpers.GetImage("boards", "Table.jpg");
            WindowBackground.ImageSource = img;
            _dataBoard = dataBoard;
            // InitBoard runs before ShowBoard, so the board is built from the model before it is
            // drawn.
            board.InitBoard(_dataBoard, true);
            board.ShowBoard(_dataBoard);
        }

        public void Reset()
        {
            _dataBoard = null;
            _status = null;
        }

        private void SoundButton_Click(object sender, RoutedEventArgs e)
        {
            if (AppSettings.bGet("Sound"))
            {
                AppSettings.Set("Sound", false);
                var bitmap = new BitmapImage(new Uri("pack://application:,,,/Resources/nosound.png"));
                SoundIcon.Source = bitmap;
            }
            else
            {
                AppSettings.Set("Sound", true);
                var bitmap = new BitmapImage(new Uri("pack://application:,,,/Resources/sound.png"));
                SoundIcon.Source = bitmap;
            }
            AppSettings.Save();
        }

        private void SettingsButton_Click(object sender, RoutedEventArgs e)
        {
            var window = new SettingsWindow(_status);
            var open = window.ShowDialog();
            // ShowDialog returns a nullable bool; listeners are told only when the dialog ends
            // with true, and the argument says whether a reset is needed.
            if (!open.Value)
            {
                return;
            }

            StatusChanged?.Invoke(this, window.ResetRequired);
        }

        private void ResetButton_Click(object sender, RoutedEventArgs e)
        {
            _ui.DisplayMessage("Game aborted...", tMessageType.Silent);
            AppSettings.Reset = true;
            // Resuming first through PlayButton_Click brings back the pause icon and the table
            // background before the reset is reported.
            if (AppSettings.Paused)
                PlayButton_Click(null, null);

            StatusChanged?.Invoke(this, true);
        }


        /// <summary>
        /// Flips AppSettings.Paused. The icon shows the action now available: while the game runs
        /// it shows pause, and while it is paused it shows play with the paused background.
        /// </summary>
        private void PlayButton_Click(object sender, RoutedEventArgs e)
        {
            BitmapImage bitmap;
            ImageSource image;
            if (AppSettings.Paused)
            {
                bitmap = new BitmapImage(new Uri("pack://application:,,,/Resources/pause.png"));
                image = MediaHelpers.GetImage("boards", "Table.jpg");
                AppSettings.Paused = false;
            }
            else
            {
                bitmap = new BitmapImage(new Uri("pack://application:,,,/Resources/play.png"));
                image = MediaHelpers.GetImage("boards", "paused.jpg");
                AppSettings.Paused = true;
            }
            PlayIcon.Source = bitmap;
            WindowBackground.ImageSource = image;
        }
        private void SizeChangedWrapper()
        {
            Window_SizeChanged(null, null);
        }
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Portrait puts all panels in column 2, in rows 0, 1, 3 and 4. Landscape puts them in
            // row 2, in columns 0, 1, 3 and 4.
            if (ActualHeight > ActualWidth)
            {
                Grid.SetRow(Status2, 1);
                Grid.SetColumn(Status2, 2);
                Grid.SetRow(Status3, 3);
                Grid.SetColumn(Status3, 2);
                Grid.SetRow(Status1, 0);
                Grid.SetColumn(Status1, 2);
                Grid.SetRow(Status4, 4);
                Grid.SetColumn(Status4, 2);
                Status1.FlipVertical();
                Status2.FlipVertical();
                Status3.FlipVertical();
                Status4.FlipVertical();
            }
            else
            {
                Grid.SetRow(Status2, 2);
                Grid.SetColumn(Status2, 1);
                Grid.SetRow(Status3, 2);
                Grid.SetColumn(Status3, 3);
                Grid.SetRow(Status1, 2);
                Grid.SetColumn(Status1, 0);
                Grid.SetRow(Status4, 2);
                Grid.SetColumn(Status4, 4);
                Status2.FlipHorizontal();
                Status3.FlipHorizontal();
                Status1.FlipHorizontal();
                Status4.FlipHorizontal();
            }

            // The font grows with the window width, but never goes below 12: a width of 1000 gives
            // 20, while a width of 500 gives 10, which is raised to 12.
            MessageField.FontSize = ActualWidth / 50;
            if (MessageField.FontSize < 12)
                MessageField.FontSize = 12;
        }
    }
}
