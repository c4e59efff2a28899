/*
 * Contract for every player kind the game drives. The game calls RequestMove with the board and
 * the player answers through MoveMade. Properties hold identity, score, move timing and countdown
 * state.
 */
using Overload2020.Model;
using System;

namespace Overload2020.Interface
{
    /**
     * Interface: IPlayer
     * 
     * Used by the game class to support multiple types of players
     */
    public interface IPlayer
    {
        /// <summary>
        /// RequestMove returns nothing, so a player delivers its chosen move only through this
        /// event, possibly later.
        /// </summary>
        event EventHandler<Move> MoveMade;

        IPlayer GetInstance();

        string Name { get; set; }
        string Algorithm { get; set; }

        int Id { get; set; }
        bool IsActive { get; set; }

        int Wins { get; set; }
        int Gems { get; set; }

        int Moves { get; set; }
        double Seconds { get; set; }
        string Time { get; }

        double CountdownMax { get; set; }
        double CountdownValue { get; set; }

        void RequestMove(Board board);
        void Reset();
        string ToString();
        void CopyStatus(IPlayer other);
    }
}
