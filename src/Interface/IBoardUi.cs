/**
 * Interface: IBoardUi
 * 
 * Used to display ui on background board
 */
namespace Overload2020.Interface
{
    using Overload2020.Model;
    using System;

    /// <summary>
    /// Per-cell display calls take a Move, which carries the cell's X and Y.
    /// </summary>
    public interface IBoardUi
    {
        event EventHandler<Move> MoveMade;
        event EventHandler DoubleClicked;
        void InitBoard(Board board, bool HandleEvents);
        void DisplayExplosion(Move move);
        void DisplayMove(Move move);
        void DisplayGem(Move move);
    }
}
