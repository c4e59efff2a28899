/*
 * Contract between the game and its screen. The screen raises events for board clicks, start and
 * status changes. The game calls it back to draw the board, moves, explosions, gems, status and
 * messages.
 */
using Overload2020.Model;
using System;

namespace Overload2020.Interface
{
    /**
     * Interface: IGameUi
     * 
     * Used to display UI to a/the scene
     */
    public interface IGameUi
    {
        event EventHandler<Move> BoardClicked;
        event EventHandler StartClicked;
        event EventHandler<bool> StatusChanged;

        void Reset();
        void DisplayBoard(Board board);

        void DisplayExplosion(Board board, Move move);
        void DisplayMove(Board board, Move move);
        void DisplayGem(Move move);
        void DisplayStatus(GameStatus status);
        /// <summary>
        /// The message type is Silent when the caller omits it.
        /// </summary>
        void DisplayMessage(string message, tMessageType type = tMessageType.Silent);
    }

    public enum tMessageType { Silent, Forbidden, Success, Missed };
}
