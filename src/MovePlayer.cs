/*
 * Moves a player a signed number of spaces around a circular board. It lifts the piece, wraps the
 * index, places the piece again and queues handling of the landing space. The move is legal only
 * on that player's turn.
 */
using System;
using UnityEngine;
public class MovePlayer : BoardGameAction
{
    private int playerId;
    private int steps;

    public MovePlayer(int playerId, int steps)
    {
        this.playerId = playerId;
        this.steps = steps;
    }

    public override bool IsLegal(GameBoardState gameState)
    {
        return gameState.CurrentPlayerIndex == playerId;
    }

    public override void Apply(GameBoardState gameState)
    {
        SpaceDataPlayer player = gameState.Players[playerId];
        gameState.GameBoard.BoardSpaces[player.PositionIdx].RemovePlayerPiece(player);

        player.PositionIdx += steps;
        // Worked example on a 20-space board: index 18 plus 5 gives 23, which wraps to 3 and pays
        // StartTilePayout for a forward move. Index 2 minus 5 gives -3, which wraps to 17 and pays
        // nothing.
        if (player.PositionIdx >= gameState.GameBoard.BoardSpaces.Count)
        {
            player.PositionIdx -= gameState.GameBoard.BoardSpaces.Count;
            if (steps > 0)
                player.GiveCredits(BoardGameSettings.Instance.StartTilePayout);
        } 
        else if (player.PositionIdx < 0)
            player.PositionIdx = gameState.GameBoard.BoardSpaces.Count + player.PositionIdx;

        Transform playerPos = gameState.GameBoard.BoardSpaces[player.PositionIdx].PlacePlayerPiece(player);
        player.Position = playerPos;

         // The landing space is handled later, as a separate queued action, rather than inside
         // this move.
         gameState.PendingActions.Enqueue(new HandleBoardSpot(playerId, player.PositionIdx));
    }
}
