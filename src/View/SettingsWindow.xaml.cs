/*
 * A dialog that edits players, board size, visual and sound styles and the countdown. It first
 * copies all app settings to a temp file and pauses the game. Style and countdown changes are
 * written to AppSettings at once and refresh a preview board. OK writes the players, battle mode
 * and board size into the shared GameStatus and sets ResetRequired when the game must restart.
 * Cancel reloads the snapshot. Closing deletes the snapshot and restores the earlier pause state.
 */
using Overload2020.Interface;
using Overload2020.Logic;
using Overload2020.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;
using Overload2020.Helpers;
using System.IO;

namespace Overload2020.View
{
    /// <summary>
    /// Interaction logic for SettingsWindow.xaml
    /// </summary>
    public partial class SettingsWindow : Window
    {
        /// <summary>
        /// The live game state. OK edits it in place rather than returning a copy.
        /// </summary>
        GameStatus _status;
        /// <summary>
        /// True while the constructor runs, so selection handlers fired during setup do not play an
        /// explosion preview.
        /// </summary>
        bool _initialising;
        /// <summary>
        /// The three arrays are parallel: index 0 to 3 is the same player slot in each.
        /// </summary>
        CheckBox[] _ticks;
        ComboBox[] _algorithms;
        TextBox[] _names;
        /// <summary>
        /// Path of the settings snapshot that Cancel restores.
        /// </summary>
        string _tmpSettings;
        bool _wasPaused;
        /// <summary>
        /// Read by the caller after OK. It is true when the player count, any algorithm or the
        /// board size changed.
        /// </summary>
        public bool ResetRequired;

        public SettingsWindow(GameStatus status)
        {
            // The snapshot must come before the style combos are filled, because their selection
            // handlers write to AppSettings.
            _tmpSettings = System.IO.Path.GetTempFileName();
            AppSettings.Save(_tmpSettings);
            InitializeComponent();
            _initialising = true;
            this.Closing += SettingsWindow_Closing;
            this.ResetRequired = false;
            chkBattle.IsChecked = AppSettings.bGet("BattleMode");
            _ticks = new CheckBox[] { chk, chk2, chk3, chk4 };
            _algorithms = new ComboBox[] { cmbAlgorithm, cmbAlgorithm2, cmbAlgorithm3, cmbAlgorithm4 };
            _names = new TextBox[] { txtName, txtName2, txtName3, txtName4 };
            _status = status;
            foreach (ComboBox combo in _algorithms)
            {
                foreach (IPlayer p in BasePlayer.GetAllAlgorithms())
                {
                    combo.Items.Add(p.Algorithm);
                }
                combo.SelectedIndex = 0;
            }
            // Each entry has the form "name|algorithm". Slot i takes the i-th entry and is ticked.
            List<string> playerStrings = AppSettings.Get<List<string>>("Players");
            for (int i = 0; i < playerStrings.Count; i++)
            {
                string[] data = playerStrings[i].Split('|');
                _names[i].Text = data[0];
                _algorithms[i].SelectedItem = data[1];
                _ticks[i].IsChecked = true;
            }
            // Sizes run from 3 to 12, so a size's index is size minus 3. For example, a board 8
            // wide selects index 5.
            for (int i = 3; i <= 12; i++)
            {
                boardX.Items.Add(i);
                boardY.Items.Add(i);
            }
            boardX.SelectedIndex = status.Board.X - 3;
            boardY.SelectedIndex = status.Board.Y - 3;
            // Setting each selection fires its handler, which writes the same value back and
            // redraws the preview.
            fillComboBox(frameStyle, "FrameStyle", "boards");
            fillComboBox(boardStyle, "BoardStyle", "boards");
            fillComboBox(gemStyle, "GemSet", "gems");
            fillComboBox(boomStyle, "ExplosionStyle", "explosions");
            fillComboBox(boomSound, "ExplosionSound", "explosionsounds");
            txtCountdown.Text = AppSettings.iGet("CountdownSeconds").ToString();
            FillBoard();
            _initialising = false;
            // The game stays paused while the dialog is open.
            _wasPaused = AppSettings.Paused;
            AppSettings.Paused = true;
        }

        /// <summary>
        /// Falls back to the first file when the saved name is not among the files found. The box
        /// therefore needs at least one item.
        /// </summary>
        private string LoadStyle(ComboBox box, string settingName)
        {
            string style = box.Items[0].ToString();
            if (box.Items.Contains(AppSettings.Get(settingName)))
                style = AppSettings.Get(settingName);
            return style;
        }

        /// <summary>
        /// Lists only file names, without folders, so they match the stored setting values.
        /// </summary>
        private void fillComboBox(ComboBox box, string settingName, string folder)
        {
            List<string> styles = MediaHelpers.GetImages(folder);
            box.Items.Clear();
            foreach (string style in styles)
            {
                box.Items.Add(System.IO.Path.GetFileName(style));
            }
            box.SelectedItem = LoadStyle(box, settingName);
        }

        /// <summary>
        /// Previews the selected size with up to four columns of gems. The row gives the flavour (0
        /// to 3) and the column gives the charge. For example, 3x3 shows charges 1 to 3 in flavours
        /// 0 to 2.
        /// </summary>
        private void FillBoard()
        {
            // When boardX is set in the constructor, boardY has no selection yet, so the preview
            // waits for it.
            if (boardY.SelectedItem == null)
                return;
            int x = (int)boardX.SelectedItem;
            int y = (int)boardY.SelectedItem;
            Board b = new Board(x, y);
            board.InitBoard(b, false);
            int charge = 1;
            for (int i = 0; i < (x > 3 ? 4 : 3); i++)
            {
                board.DisplayGem(new Move { Gem = new Gem { Charge = charge, Flavour = 0 }, X = i, Y = 0 });
                board.DisplayGem(new Move { Gem = new Gem { Charge = charge, Flavour = 1 }, X = i, Y = 1 });
                if (y > 2)
                    board.DisplayGem(new Move { Gem = new Gem { Charge = charge, Flavour = 2 }, X = i, Y = 2 });
                if (y > 3)
                    board.DisplayGem(new Move { Gem = new Gem { Charge = charge, Flavour = 3 }, X = i, Y = 3 });
                charge++;
            }
        }

        /// <summary>
        /// Saves the ticked slots and pads the list to two players. For example, one ticked slot
        /// adds "AI 1|Classic". A fresh status built from the saved settings is compared with the
        /// live one. A different count or algorithm replaces all players; otherwise only names are
        /// copied over.
        /// </summary>
        private void SavePlayers()
        {
            List<string> list = new List<string> { };
            for (int i = 0; i < 4; i++)
            {
                if (_ticks[i].IsChecked.Value)
                    list.Add(String.Format("{0}|{1}", _names[i].Text, _algorithms[i].SelectedItem));
            }
            // Starting at the list count means padding names continue the slot numbering.
            for (int i = list.Count; i < 2; i++)
                list.Add(String.Format("AI {0}|Classic", i));
            AppSettings.Set("Players", list);
            GameStatus configStatus = GameStatus.GetStatus(_status.UI);
            // The algorithm loop below reads index i of both lists, which is valid only when the
            // counts match.
            ResetRequired = !(configStatus.Players.Count == _status.Players.Count);
            if (!ResetRequired)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    if (configStatus.Players[i].Algorithm != _status.Players[i].Algorithm)
                        ResetRequired = true;
                }
            }
            if (!ResetRequired)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    _status.Players[i].Name = configStatus.Players[i].Name;
                    _status.Players[i].Algorithm = configStatus.Players[i].Algorithm;
                    // The countdown limit from settings goes to every current player.
                    foreach (IPlayer player in _status.Players)
                        player.CountdownMax = AppSettings.iGet("CountdownSeconds");
                }
            }
            else
            {
                foreach (IPlayer player in configStatus.Players)
                    player.CountdownMax = AppSettings.iGet("CountdownSeconds");
                // The replaced players are reset first, so a waiting human stops taking board clicks.
                foreach (IPlayer player in _status.Players)
                    player.Reset();
                _status.Players.Clear();
                _status.Players.AddRange(configStatus.Players);
            }
        }

        private void cmbAlgorithm_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void SettingsWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Runs after both OK and Cancel.
            File.Delete(_tmpSettings);
            AppSettings.Paused = _wasPaused;
        }

        /// <summary>
        /// Restoring the snapshot and saving it undoes the settings the style and countdown
        /// controls wrote immediately.
        /// </summary>
        private void cmdCancel_Click(object sender, RoutedEventArgs e)
        {
            AppSettings.Load(_tmpSettings);
            AppSettings.Save();
        }

        /// <summary>
        /// ResetRequired may already be true from SavePlayers. A size change can only add to it
        /// here.
        /// </summary>
        private void cmdOk_Click(object sender, RoutedEventArgs e)
        {
            SavePlayers();
            AppSettings.Set("BattleMode", chkBattle.IsChecked.Value);
            if (_status.Board.X != (int)boardX.SelectedItem|| _status.Board.Y != (int)boardY.SelectedItem)
                this.ResetRequired = true;
            _status.Board.X = (int)boardX.SelectedItem;
            _status.Board.Y = (int)boardY.SelectedItem;
            // Setting DialogResult before Close lets the caller see that OK was chosen.
            DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// Copies the chosen player into the first slot's name and algorithm.
        /// </summary>
        private void lstNames_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            txtName.Text = (e.AddedItems[0] as IPlayer).Name;
            cmbAlgorithm.SelectedItem = (e.AddedItems[0] as IPlayer).Algorithm;
        }

        private void txtName_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        private void boardX_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            FillBoard();
        }

        private void boardY_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            FillBoard();
        }

        private void frameStyle_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            AppSettings.Set("FrameStyle", frameStyle.SelectedItem);
            FillBoard();
        }

        private void boardStyle_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            AppSettings.Set("BoardStyle", boardStyle.SelectedItem);
            FillBoard();
        }

        private void gemStyle_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            AppSettings.Set("GemSet", gemStyle.SelectedItem);
            FillBoard();
        }

        private void boomStyle_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            AppSettings.Set("ExplosionStyle", boomStyle.SelectedItem);
            TestBoom();
        }

        private void boomSound_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            AppSettings.Set("ExplosionSound", boomSound.SelectedItem);
            TestBoom();
        }

        /// <summary>
        /// Text that is not a number stores 0, because TryParse leaves the value at 0 on failure.
        /// </summary>
        private void txtCountdown_SelectionChanged(object sender, RoutedEventArgs e)
        {
            int val = 0;
            int.TryParse(txtCountdown.Text, out val);
            AppSettings.Set("CountdownSeconds", val);
        }

        /// <summary>
        /// Plays the selected explosion on the preview board at cell (2,2). The smallest selectable
        /// size is 3, so that cell always exists.
        /// </summary>
        private void TestBoom()
        {
            if (_initialising)
                return;
            BoomHelper helper = new BoomHelper();
            helper.GameCanvas = BoomCanvas;
            helper.BoardElement = board;
            helper.file = AppSettings.Get("ExplosionStyle");
            helper.GameGrid = mainGrid;
            // Uses the size selected in the dialog, which the preview board shows.
            helper.X = (int)boardX.SelectedItem;
            helper.Y = (int)boardY.SelectedItem;
            // The preview board uses this helper for its explosion.
            board._boomHelper = helper;
            board.DisplayExplosion(new Move { Gem = null, X = 2, Y = 2 });
        }
    }
}
