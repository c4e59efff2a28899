/*
 * Draws a game board as a WPF grid of cells, each holding a gem tile whose colour and number show
 * the gem's flavour and charge. InitBoard must run first: it builds, for every cell, a fixed tree
 * of frame border, padded inner grid, tile border and text block. DisplayGem, DisplayMove and
 * DisplayExplosion later find those elements again by child index. Gem flavour picks a palette and
 * charge picks the shade within it. Mouse-ups on cells are forwarded as MoveMade, and double
 * clicks on the outer border as DoubleClicked.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;
using System.Windows.Threading;
using Overload2020.Helpers;
using Overload2020.Interface;
using Overload2020.Model;
using Console = System.Console;

namespace Overload2020.View
{
    /// <summary>
    /// Interaction logic for TextBoard.xaml
    /// </summary>
    public partial class TextBoard : UserControl, IBoardUi
    {
        public event EventHandler<Move> MoveMade;
        public event EventHandler DoubleClicked;

        /// <summary>
        /// Shades are read at index Charge - 1, so charges 1 to 4 map to entries 0 to 3; any other
        /// charge makes the list indexer throw.
        /// </summary>
        private static List<Color> _gemColours1 = new List<Color>()
        {
            Color.FromRgb(0x40, 0x00, 0x00),
            Color.FromRgb(0x9e, 0x0a, 0x0a),
            Color.FromRgb(0xff, 0x5a, 0x5a),
            Color.FromRgb(0xff, 0xbb, 0x92),
        };

        private static List<Color> _gemColours2 = new List<Color>()
        {
            Color.FromRgb(0x00, 0x00, 0x8c),
            Color.FromRgb(0x1e, 0x39, 0xff),
            Color.FromRgb(0x82, 0x9c, 0xff),
            Color.FromRgb(0xad, 0xf1, 0xff),
        };
        /// <summary>
        /// Indexed by gem.Flavour, so only flavours 0 and 1 have a palette.
        /// </summary>
        private static List<List<Color>> _gemColours = new List<List<Color>>(){
            _gemColours1,
            _gemColours2,
        };

        /// <summary>
        /// Tile border colour per flavour and charge, indexed like _gemColours; DisplayMove passes
        /// this value to Delay along with paintBorder after showing the marker colour.
        /// </summary>
        private static List<Color> _gemFrameColours1 = new List<Color>()
        {
            Colors.Transparent,
            Colors.Transparent,
            Colors.Transparent,
            Colors.Transparent,
        };

        private static List<Color> _gemFrameColours2 = new List<Color>()
        {
            Colors.Transparent,
            Colors.Transparent,
            Colors.Transparent,
            Colors.Transparent,
        };
        private static List<List<Color>> _gemFrameColours = new List<List<Color>>(){
            _gemFrameColours1,
            _gemFrameColours2,
        };

        private static Color _fontColour1 = Colors.Transparent;
        private static Color _fontColour2 = Colors.Transparent;

        /// <summary>
        /// Foreground of the charge text, indexed by flavour only.
        /// </summary>
        private static List<Color> _fontColours = new List<Color>(){
            _fontColour1,
            _fontColour2,
        };

        private static Color _boardColour = Color.FromRgb(0xc7, 0xc7, 0xc7);
        private static Color _boardGridColour = Color.FromRgb(0x00, 0x00, 0x00);

        private static Color _moveMarkerColour = Color.FromRgb(0xfa, 0xfa, 0x00);
        private static Color _explosionColour = Color.FromRgb(0xfa, 0x96, 0x00);

        public BoomHelper _boomHelper { get; set; }

        public TextBoard()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// With handleEvents false the cells get no click handler, so the board only displays. The
        /// order in which children are added matters, because later lookups take Children[0] of the
        /// cell and Children[0] of the margin grid.
        /// </summary>
        public void InitBoard(Board dataBoard, bool handleEvents)
        {
            // Add the rows and columns setting some measure to them
            WpfHelper.SetupBasicBoard(MainGrid, dataBoard.X, dataBoard.Y);

            // Add a default colour
            MainGrid.Background = new SolidColorBrush(_boardColour);

            // Fill all the fields with the passed ui
            for (int x = 0; x < dataBoard.X; x++)
            {
                for (int y = 0; y < dataBoard.Y; y++)
                {
                    Grid currentField = WpfHelper.GetUiField(this.MainGrid, x, y);
                    currentField.Background = new SolidColorBrush(Colors.Transparent);

                    if (handleEvents)
                    {
                        // Assign a click event handler
                        currentField.MouseUp += this.Field_MouseUp;
                    }

                    // Add a frame on which we can set a colour
                    Border frame = new Border();
                    frame.BorderThickness = new Thickness(1);
                    frame.BorderBrush = new SolidColorBrush(_boardGridColour);

                    // Attach the frame to the fields
                    currentField.Children.Add(frame);

                    // Add the grid which has the "padding"
                    Grid gridMargin = new Grid();
                    // A 2:4:2 star split puts the tile in the middle half of the cell both ways;
                    // an 80 px cell gives 20 px margins and a 40 px tile.
                    gridMargin.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(2, GridUnitType.Star) });
                    gridMargin.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(4, GridUnitType.Star) });
                    gridMargin.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(2, GridUnitType.Star) });
                    gridMargin.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(2, GridUnitType.Star) });
                    gridMargin.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(4, GridUnitType.Star) });
                    gridMargin.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(2, GridUnitType.Star) });
                    frame.Child = gridMargin;

                    // Add a background element which has a border
                    Border background = new Border();
                    background.BorderThickness = new Thickness(2);
                    background.BorderBrush = new SolidColorBrush(Colors.Transparent);
                    // Lets the charge text scale whenever the tile is resized.
                    background.SizeChanged += this.Tile_SizeChanged;
                    gridMargin.Children.Add(background);
                    Grid.SetRow(background, 1);
                    Grid.SetColumn(background, 1);

                    // And the text field
                    var fieldText = new TextBlock();
                    fieldText.HorizontalAlignment = HorizontalAlignment.Center;
                    fieldText.VerticalAlignment = VerticalAlignment.Center;
                    fieldText.FontSize = 20;
                    fieldText.FontWeight = FontWeights.Bold;
                    background.Child = fieldText;
                }
            }
        }

        private void Tile_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The first layout pass has a previous width of 0 and is skipped, so the initial size
            // of 20 stays until a later resize.
            if (e.PreviousSize.Width == 0)
            {
                return;
            }

            var fieldText = (sender as Border).Child as TextBlock;
            // Font size tracks tile width; a 60 px wide tile gives a 16 pt font.
            fieldText.FontSize = (sender as Border).ActualWidth / 3.75;
        }

        /// <summary>
        /// Redraws every cell from the model, hiding tiles where the board holds no gem.
        /// </summary>
        public void ShowBoard(Board board)
        {
            for (int x = 0; x < board.X; x++)
            {
                for (int y = 0; y < board.Y; y++)
                {
                    Gem gem = board.GetGemAt(x, y);
                    DisplayGem(new Move()
                    {
                        Gem = gem,
                        X = x,
                        Y = y,
                    });
                }
            }
        }

        public void DisplayGem(Move move)
        {
            Grid fieldUi = WpfHelper.GetUiField(MainGrid, move.X, move.Y);
            // Walks the tree built by InitBoard: cell, frame, margin grid, tile.
            Border background = ((fieldUi.Children[0] as Border).Child as Grid).Children[0] as Border;
            TextBlock fieldText = background.Child as TextBlock;

            Gem gem = move.Gem;
            if (gem == null)
            {
                // Hiding the tile also hides its text, so the old charge text is left in place.
                background.Visibility = Visibility.Hidden;
            }
            else
            {
                background.Visibility = Visibility.Visible;
                // For example flavour 1 with charge 3 takes _gemColours2[2].
                background.Background = new SolidColorBrush(_gemColours[gem.Flavour][gem.Charge - 1]);
                background.BorderBrush = new SolidColorBrush(_gemFrameColours[gem.Flavour][gem.Charge - 1]);
                fieldText.Foreground = new SolidColorBrush(_fontColours[gem.Flavour]);
            }

            // Text is only rewritten when a gem is present; a tile hidden earlier shows its new
            // charge as soon as it becomes visible again.
            if (gem != null)
            {
                fieldText.Text = $"{gem.Charge}";
            }
        }

        /// <summary>
        /// Does nothing for an empty move. Otherwise it paints the tile border in the marker
        /// colour, then hands paintBorder, the tile and the gem's normal frame colour to
        /// GeneralHelpers.Delay with 500 ms.
        /// </summary>
        public void DisplayMove(Move move)
        {
            if (move.Gem == null)
            {
                return;
            }

            Grid fieldUi = WpfHelper.GetUiField(MainGrid, move.X, move.Y);
            Border background = ((fieldUi.Children[0] as Border).Child as Grid).Children[0] as Border;

            this.paintBorder(background, _moveMarkerColour);
            GeneralHelpers.Delay(this.paintBorder, 500, background, _gemFrameColours[move.Gem.Flavour][move.Gem.Charge - 1]);
        }

        /// <summary>
        /// Called on the UI thread, since it paints the border directly. It flashes the cell frame
        /// in the explosion colour, beeps, then blocks until a worker task has slept 500 ms.
        /// </summary>
        public void DisplayExplosion(Move move)
        {
            Grid fieldUi = WpfHelper.GetUiField(MainGrid, move.X, move.Y);
            Border fieldBorder = (fieldUi.Children[0] as Border);
            // what happens in the thread
            Task t = new Task(() =>
            {
                // get the gui thread, so the gui thread can be called
                Dispatcher dispatcher = fieldBorder.Dispatcher;

                Thread.Sleep(500);

                // ask the thread to run our method
                dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                {
                    this.paintField(fieldBorder, _boardColour);
                }));
            });

            // start the task
            t.Start();

            // Painting happens before the wait because the UI thread cannot paint while it is
            // blocked.
            paintField(fieldBorder, _explosionColour);
            GeneralHelpers.UpdateUi();
            // 37 Hz is the lowest frequency Console.Beep accepts, and it plays for 60 ms. Beep is
            // synchronous, so it adds to the stall.
            Console.Beep(0x25, 0x3c);

            // stall render for 500ms
            t.Wait();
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
            // Passes the clicked cell as sender, with its Tag cast to Move; if the Tag is not a
            // Move, the event argument is null.
            this.MoveMade?.Invoke(sender, (sender as Grid).Tag as Move);
        }

        private void MainBorder_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // On the second press of a double click, ClickCount is 2; nothing happens if no one
            // subscribed.
            if (e.ClickCount == 2 && DoubleClicked != null)
            {
                DoubleClicked(this, e);
            }
        }

        private void MainBorder_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The padding is 2% of the height on each side, so a 500 px high border gets 10 px.
            MainBorder.Padding = new Thickness(MainBorder.ActualHeight / 50);
        }
    }
}
