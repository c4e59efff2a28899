/*
 * Holds the state, timing display and move-reporting that every player type shares, plus the list
 * of algorithm prototypes. RequestMove stores the board and then runs CalculateMove, which
 * subclasses override; they report their choice through Moved or MoveBest, and that raises
 * MoveMade. A player is written as "Name|Algorithm" by ToString and rebuilt by FromString, which
 * matches the algorithm text against the prototypes from GetAllAlgorithms. Setting Seconds makes
 * Time recompute itself, so the clock text follows the elapsed time.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Overload2020.Helpers;
using Overload2020.Interface;
using Overload2020.Model;

namespace Overload2020.Logic
{
    internal abstract class BasePlayer : IPlayer, INotifyPropertyChanged
    {
        /// <summary>
        /// Shared by all subclasses and filled on first use by GetAllAlgorithms.
        /// </summary>
        protected static List<IPlayer> _algorithms;
        protected static Random _random = new Random();
        protected Board _board;
        protected double _countdownValue;
        protected double _seconds;
        protected string _time;

        public event EventHandler<Move> MoveMade;
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual string Algorithm { get; set; }
        public string Name { get; set; }
        public int Id { get; set; }
        public bool IsActive { get; set; }
        public int Wins { get; set; }
        public int Gems { get; set; }
        public int Moves { get; set; }
        public double CountdownMax { get; set; }

        public virtual double CountdownValue
        {
            get => _countdownValue;
            set { _countdownValue = value; OnPropertyChanged(); }
        }

        public double Seconds
        {
            get => _seconds;
            set
            {
                _seconds = value;
                // Time's setter ignores the assigned value and rebuilds the text from Seconds, so
                // any assignment refreshes it and raises PropertyChanged for Time.
                Time = ""; //force update
            }
        }

        public string Time
        {
            get => _time;
            set
            {
                // Rounds to the nearest whole second before splitting into minutes and seconds:
                // 119.6 becomes 120.1, giving "2:00", and 59.4 gives "0:59".
                _time = $"{(int) ((Seconds + 0.5) / 60)}:{((int) ((Seconds + 0.5) % 60)).ToString("D2")}";
                OnPropertyChanged();
            }
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public virtual void Reset()
        {
            Gems = Moves = 0;
            Seconds = 0;
        }

        public virtual void RequestMove(Board board)
        {
            _board = board;
            // In battle mode the move is computed right away after the UI is updated; otherwise it
            // runs after a delay of 1000 through GeneralHelpers.Delay.
            if (AppSettings.bGet("BattleMode"))
            {
                GeneralHelpers.UpdateUi();
                CalculateMove();
            }
            else
            {
                GeneralHelpers.Delay(CalculateMove, 1000);
            }
        }

        /// <summary>
        /// Does nothing here; subclasses override it to pick a move from _board and report it
        /// through Moved or MoveBest.
        /// </summary>
        protected virtual void CalculateMove()
        {
        }

        public override string ToString()
        {
            // FromString splits this "|" format back into name and algorithm.
            return Name + "|" + Algorithm;
        }

        public static List<IPlayer> GetAllAlgorithms()
        {
            // Later calls return the same cached list, so its entries act as prototypes that
            // FromString copies with GetInstance.
            if (_algorithms != null)
            {
                return _algorithms;
            }

            _algorithms = new List<IPlayer>();
            _algorithms.Add(new HumanPlayer());
            _algorithms.Add(new ClassicAiPlayer());
            _algorithms.Add(new RandomAiPlayer());
            _algorithms.Add(new CornerAiPlayer());
            _algorithms.Add(new MM1AiPlayer());
            _algorithms.Add(new MM2AiPlayer());
            _algorithms.Add(new MetaAiPlayer());

            return _algorithms;
        }

        public static IPlayer FromString(string name_and_algorithm)
        {
            // Needs at least one '|' in the text, or parts[1] throws IndexOutOfRangeException;
            // anything after a second '|' is ignored.
            var parts = name_and_algorithm.Split('|');
            var name = parts[0];
            var algo = parts[1];

            foreach (var a in GetAllAlgorithms())
            {
                // The first prototype whose Algorithm text matches is used, and a new instance of
                // it gets the name; null is returned when none matches.
                if (algo != a.Algorithm) continue;
                var player = a.GetInstance();
                player.Name = name;
                return player;
            }

            return null;
        }

        protected void Moved(IPlayer player, Move m)
        {
            MoveMade(player, m);
        }

        /// <summary>The cells the given player may move to: empty or holding its own gem</summary>
        protected static List<Move> ValidMoves(MMBoard board, int id)
        {
            var moves = new List<Move>();
            for (int y = 0; y < board.Y; y++)
                for (int x = 0; x < board.X; x++)
                    if (MMLib.IsMoveValid(board, x, y, id))
                        moves.Add(new Move { X = x, Y = y });
            return moves;
        }

        /// <summary>Reports one of the moves with the highest score, ties broken at random</summary>
        protected void MoveBest(List<Move> moves, Func<Move, int> score)
        {
            // Each move is scored once. With scores 3, 5, 5, two moves tie at 5 and each is picked
            // with chance one half. An empty list makes Max throw InvalidOperationException.
            var scores = moves.ToDictionary(m => m, score);
            var max = scores.Values.Max();
            var best = moves.Where(m => scores[m] == max).ToList();
            Moved(this, best[_random.Next(best.Count)]);
        }

        public virtual void CopyStatus(IPlayer other)
        {
            // Name, Algorithm and event subscribers are not copied.
            Id               = other.Id;
            IsActive         = other.IsActive;
            Wins             = other.Wins;
            Gems             = other.Gems;
            Moves            = other.Moves;
            Seconds          = other.Seconds;
            // This assignment recomputes Time from the Seconds just copied, rather than taking the
            // other player's text.
            Time             = other.Time;
            CountdownMax     = other.CountdownMax;
            CountdownValue   = other.CountdownValue;
        }

        public abstract IPlayer GetInstance();
    }
}
