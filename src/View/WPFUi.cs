/*
 * Adapts a MainWindow to the IGameUi interface. Display calls are forwarded to the window, and the
 * window's board, start and status events are raised again from this object so that listeners see
 * the adapter as sender. The subscriptions are made in the constructor, so the window must exist
 * before the adapter is built.
 */
using System;
using Overload2020.Helpers;
using Overload2020.Interface;
using Overload2020.Model;

namespace Overload2020.View
{
    class WPFUi : IGameUi
    {
        public WPFUi(MainWindow window)
        {
            _window = window;
            _window.BoardClicked += _window_BoardClicked;
            _window.StartClicked += _window_StartClicked;
            _window.StatusChanged += _window_StatusChanged;
        }

        private MainWindow _window;
        public event EventHandler<Move> BoardClicked;
        public event EventHandler StartClicked;
        public event EventHandler<bool> StatusChanged;

        public void Reset()
        {
            _window.Reset();
        }
        public void DisplayBoard(Board board)
        {
            _window.ShowBoard(board);
        }
        /// <summary>
        /// Only the move reaches the window and the board argument goes unused, which is also true
        /// of DisplayMove.
        /// </summary>
        public void DisplayExplosion(Board board, Move move)
        {
            _window.ShowExplosion(move);
        }

        public void DisplayMove(Board board, Move move)
        {
            _window.ShowMove(move);
        }

        public void DisplayStatus(GameStatus status)
        {
            _window.ShowStatus(status);
        }

        /// <summary>
        /// Shows the text first, then plays a sound for Forbidden, Missed and Success messages; any
        /// other type is shown without a sound.
        /// </summary>
        public void DisplayMessage(string message, tMessageType type)
        {
            _window.ShowFeedback(message);

            // Play custom sounds
            switch (type)
            {
                case tMessageType.Forbidden:
                    MediaHelpers.Audio("audio", "buzz.mp3");
                    break;
                case tMessageType.Missed:
                    MediaHelpers.Audio("audio", "timeout.mp3");
                    break;
                case tMessageType.Success:
                    MediaHelpers.Audio("audio","applause.mp3");
                    break;
            }
        }

        private void _window_StartClicked(object sender, EventArgs e)
        {
            // Passes the original event args along but replaces the sender with this adapter.
            StartClicked?.Invoke(this, e);
        }

        private void _window_BoardClicked(object sender, Move e)
        {
            BoardClicked?.Invoke(this, e);
        }

        private void _window_StatusChanged(object sender, bool e)
        {
            StatusChanged?.Invoke(this, e);
        }

        public void DisplayGem(Move move)
        {
            _window.ShowGem(move);
        }
    }
}
