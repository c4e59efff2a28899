/*
 * A WPF user control that draws a game board as a grid of gem images, turns clicks on fields into
 * MoveMade events, and shows move markers and explosion flashes. InitBoard must run first. It
 * builds each field's visual tree: a frame Border holding a 3x3 Grid, whose centre cell holds the
 * gem Border and its Image. DisplayGem, DisplayMove and DisplayExplosion later reach those pieces
 * by fixed child indexes. A double click on the outer border sets a flag, so the field MouseUp
 * that follows raises no MoveMade.
 */
using Overload2020.Helpers;
using Overload2020.Interface;
using Overload2020.Model;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using WpfAnimatedGif;
using Point = System.Windows.Point;

namespace Overload2020.View
{
    /// <summary>
    /// Interaction logic for ImageBoard.xaml
    /// </summary>
    public partial class ImageBoard : UserControl, IBoardUi
    {
        /// <summary>
        /// Set by MainBorder_MouseLeftButtonDown on a double click and cleared by the next
        /// Field_MouseUp, which then returns without raising MoveMade.
        /// </summary>
        private bool _doubleClicked = false;
        /// <summary>
        /// DisplayExplosion sets this true before starting its dwell task, and the task sets it
        /// false after its sleep; the UI thread loops until then.
        /// </summary>
        private bool waitForEnd;
        private static Color _moveMarkerColour = System.Windows.Media.Color.FromRgb(250, 250, 0);
        /// <summary>
        /// An alpha of 80 out of 255 makes a translucent orange overlay on the field.
        /// </summary>
        private static Color _explosionColour = System.Windows.Media.Color.FromArgb(80, 250, 150, 0);
        /// <summary>
        /// Optional: when null, InitBoard skips its setup and DisplayExplosion shows only the
        /// colour flash, with no animation.
        /// </summary>
        public BoomHelper _boomHelper { get; set; }
        private MediaPlayer _mediaPlayer = new MediaPlayer();

        public ImageBoard()
        {
            InitializeComponent();
        }

        public event EventHandler<Model.Move> MoveMade;
        public event EventHandler DoubleClicked;

        public void InitBoard(Board dataBoard, bool handleEvents)
        {
            WpfHelper.SetupBasicBoard(MainGrid, dataBoard.X, dataBoard.Y);

            if (_boomHelper != null)
            {
                _boomHelper.X = dataBoard.X;
                _boomHelper.Y = dataBoard.Y;
                _boomHelper.file = AppSettings.Get("ExplosionStyle");

            }

            BitmapImage board = MediaHelpers.GetImage("boards", AppSettings.Get("BoardStyle"));
            MainGrid.Background = new ImageBrush(board);
            // The variable is reused, so from here on board holds the frame image; each field's
            // border brush below uses that image, not the board background.
            board = MediaHelpers.GetImage("boards", AppSettings.Get("FrameStyle"));
            MainBorder.Background = new ImageBrush(board);


            for (var x = 0; x < dataBoard.X; x++)
            {
                for (var y = 0; y < dataBoard.Y; y++)
                {
                    Grid field = WpfHelper.GetUiField(MainGrid, x, y);
                    field.Background = new SolidColorBrush(Colors.Transparent);
                    // With handleEvents false the board only displays gems, and clicks produce no
                    // MoveMade.
                    if (handleEvents)
                    {
                        field.MouseUp += Field_MouseUp;
                    }

                    // add border for an interesting look
                    Border fieldFrame = new Border();
                    fieldFrame.BorderThickness = new Thickness(2);
                    fieldFrame.BorderBrush = new ImageBrush(board);

                    field.Children.Add(fieldFrame);

                    // Star sizes of 1:5:1 give the centre cell 5/7 of each side. For a 70 px
                    // field, the gem area is 50 px with 10 px on each side.
                    Grid fieldFrameContent = new Grid();
                    fieldFrameContent.ColumnDefinitions.Add(new ColumnDefinition()
                    {
                        Width = new GridLength(1, GridUnitType.Star)
                    });
                    fieldFrameContent.ColumnDefinitions.Add(new ColumnDefinition()
                    {
                        Width = new GridLength(5, GridUnitType.Star)
                    });
                    fieldFrameContent.ColumnDefinitions.Add(new ColumnDefinition()
                    {
                        Width = new GridLength(1, GridUnitType.Star)
                    });
                    fieldFrameContent.RowDefinitions.Add(new RowDefinition()
                    {
                        Height = new GridLength(1, GridUnitType.Star)
                    });
                    fieldFrameContent.RowDefinitions.Add(new RowDefinition()
                    {
                        Height = new GridLength(5, GridUnitType.Star)
                    });
                    fieldFrameContent.RowDefinitions.Add(new RowDefinition()
                    {
                        Height = new GridLength(1, GridUnitType.Star)
                    });

                    fieldFrame.Child = fieldFrameContent;

                    // This hidden Image becomes field.Children[1], laid over the frame; the
                    // display methods only change the Image inside gemFrame.
                    Image image = new Image();
                    image.Visibility = Visibility.Hidden;

                    field.Children.Add(image);

                    Border gemFrame = new Border();
                    gemFrame.BorderThickness = new Thickness(2);
                    gemFrame.BorderBrush = new SolidColorBrush(Colors.Transparent);
                    // Removing before adding keeps at most one subscription; on a new Border the
                    // removal does nothing.
                    gemFrame.SizeChanged -= Tile_SizeChanged;
                    gemFrame.SizeChanged += Tile_SizeChanged;
                    fieldFrameContent.Children.Add(gemFrame);
                    Grid.SetRow(gemFrame, 1);
                    Grid.SetColumn(gemFrame, 1);

                    image = new Image();
                    image.Visibility = Visibility.Hidden;
                    gemFrame.Child = image;
                }
            }
        }

        private void Tile_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }

        public void ShowBoard(Board board)
        {
            for (var x = 0; x < board.X; x++)
            {
                for (var y = 0; y < board.Y; y++)
                {
                    Gem gem = board.GetGemAt(x, y);
                    DisplayGem(new Model.Move {Gem = gem, X = x, Y = y});
                }
            }
        }

        public void DisplayGem(Model.Move move)
        {
            // find the right field
            Grid field = WpfHelper.GetUiField(MainGrid, move.X, move.Y);
            // This cast chain relies on the order InitBoard uses: Children[0] is the frame, its
            // Child is the 3x3 grid, and that grid's first child is gemFrame. Reordering those Add
            // calls breaks the casts.
            Border gemFrame = (Border) (((Grid) ((Border) field.Children[0]).Child).Children[0]);
            Image image = (Image) gemFrame.Child;

            var shadow = new DropShadowEffect()
            {
                ShadowDepth = 2,
                BlurRadius = 12,
                Direction = -135,
                RenderingBias = RenderingBias.Quality,

            };
            image.Effect = shadow;

            Model.Gem gem = move.Gem;
            // A null gem hides the image, so the cell shows only the board background.
            if (gem == null)
            {
                image.Visibility = Visibility.Hidden;
                return;
            }
            image.Visibility = Visibility.Visible;
            // The file name is the flavour plus one, then the charge. For example, Flavour 0 and
            // Charge 2 load "1_2.png" from gems\ plus the GemSet folder.
            BitmapImage gemBitmap = MediaHelpers.GetImage("gems\\" + AppSettings.Get("GemSet"), $"{gem.Flavour+1}_{gem.Charge}.png");
            image.Source = gemBitmap;
        }

        public void DisplayMove(Model.Move move)
        {
            // Markers are skipped entirely in battle mode.
            if (AppSettings.bGet("BattleMode")) return;
            Grid field = WpfHelper.GetUiField(MainGrid, move.X, move.Y);
            Border gemFrame = (Border)(((Grid)((Border)field.Children[0]).Child).Children[0]);
            paintBorder(gemFrame, _moveMarkerColour);
            // Passes paintBorder, the same frame and Transparent to GeneralHelpers.Delay with 500,
            // so the yellow marker is painted back to transparent.
            GeneralHelpers.Delay(paintBorder, 500, gemFrame, Colors.Transparent);
        }

        private void AnimationDone(object sender, RoutedEventArgs e)
        {
            var imgSender = (Image)sender;
            // Hands the finished animation's image to the helper, then detaches this handler so it
            // does not fire again for that image.
            _boomHelper.RemoveBoom(imgSender);
            WpfAnimatedGif.ImageBehavior.RemoveAnimationCompletedHandler(imgSender, AnimationDone);
        }

        public void DisplayExplosion(Model.Move move)
        {
            if (AppSettings.bGet("BattleMode")) return;
            Grid field = WpfHelper.GetUiField(MainGrid, move.X, move.Y);
            Border fieldBorder = (Border)field.Children[0];
            if (_boomHelper != null)
            {
                var boom = _boomHelper.GetBoom(move.X, move.Y);
                WpfAnimatedGif.ImageBehavior.AddAnimationCompletedHandler(boom, AnimationDone);
            }
            // The task is created here but started only after the orange fill is painted and
            // waitForEnd is set. It sleeps 300 ms off the UI thread, then queues the repaint
            // through the border's Dispatcher, because the border's Background may only be set on
            // the thread that owns it.
            Task dwell = new Task(() =>
            {
                System.Windows.Threading.Dispatcher dispatcher = fieldBorder.Dispatcher;
                Thread.Sleep(300);
                dispatcher.BeginInvoke(DispatcherPriority.Normal,
                    new Action(() => paintField(fieldBorder, Colors.Transparent)));
                // The flag is cleared after the repaint is queued, so the queued repaint can run
                // while the loop below is still calling UpdateUi or after it ends.
                waitForEnd = false;
            });

            paintField(fieldBorder, _explosionColour);
            GeneralHelpers.UpdateUi();
            waitForEnd = true;
            dwell.Start();
            if (AppSettings.bGet("Sound"))
                MediaHelpers.Audio("explosionsounds", AppSettings.Get("ExplosionSound")); 
            // Blocks the caller, calling UpdateUi on each pass, until the dwell task clears the
            // flag. DisplayExplosion therefore returns only after the 300 ms dwell.
            while (waitForEnd) { GeneralHelpers.UpdateUi(); }
        }

        private void paintField(Border field, Color color)
        {
            field.Background = new SolidColorBrush(color);
        }

        private void paintBorder(Border b, Color color)
        {
            b.BorderBrush = new SolidColorBrush(color);
        }

        private void Field_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (_doubleClicked)
            {
                _doubleClicked = false;
                //double click handled elsewhere
                return;
            }
            // Sends the clicked field's Tag, cast with as, so a Tag that is not a Move is reported
            // as null.
            MoveMade?.Invoke(sender, ((Grid)sender)?.Tag as Model.Move);
        }

        private void MainBorder_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The margin is one fiftieth of the larger side; a 500 by 400 border gives a margin of
            // 10 on every edge.
            MainGrid.Margin = new Thickness(Math.Max(MainBorder.ActualHeight, MainBorder.ActualWidth)/50);
        }

        private void MainBorder_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The flag is set only when a DoubleClicked handler is attached. Without one, the
            // following MouseUp still raises MoveMade.
            if (e.ClickCount == 2 && DoubleClicked != null)
            {
                _doubleClicked = true;
                DoubleClicked( this, e );
            }
        }
    }
}
