/*
 * Ability that moves the target player forward onto the nearest player ahead of them. It looks for
 * the smallest positive gap of other position minus target position. If nobody is ahead, it wraps
 * to the other player furthest behind and measures the distance around the board. The distance is
 * enqueued as a MovePlayer and the queue is processed.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Card Ability", menuName = "SpaceDataGame/Abilities/Move Player Forward To Next Player")]
public class MovePlayerForwardToClosestSO : CardAbility
{
    public override void Execute(CardAbilityContext context)
    {
        var gs = GameBoardState.Instance;
        var playerId = gs.GetPlayerId(context.TargetPlayer);

        SpaceDataPlayer closestPlayer = null;
        // With a starting bound of 50, gaps of 50 or more are never picked in the first pass.
        int minDistance = 50;

        foreach(var player in gs.Players)
        {
            if (player == context.TargetPlayer)
                continue;

            int distanceFromTargetPlayer = player.PositionIdx - context.TargetPlayer.PositionIdx;

            // A player on the same space gives a gap of 0 and a player behind gives a negative
            // gap; both are skipped.
            if (minDistance > distanceFromTargetPlayer && distanceFromTargetPlayer > 0)
            {
                closestPlayer = player;
                minDistance = distanceFromTargetPlayer;
            }
        }

        if(closestPlayer == null)
        {
            // Nobody is ahead, so the other player with the lowest position is chosen, reached by
            // wrapping forward past the end.
            foreach(var player in gs.Players)
            {
                if (player == context.TargetPlayer)
                    continue;

                if(closestPlayer == null || closestPlayer.PositionIdx > player.PositionIdx)
                {
                    closestPlayer = player;
                }
            }
        }

        int movementAmount = 0;

        // Wrap case: with 20 spaces, the target at 17 and the chosen player at 3, (3 + 20) - 17 =
        // 6 steps forward.
        if (closestPlayer.PositionIdx < context.TargetPlayer.PositionIdx)
            movementAmount = (closestPlayer.PositionIdx + gs.GameBoard.BoardSpaces.Count) - context.TargetPlayer.PositionIdx;

        else
            movementAmount = closestPlayer.PositionIdx - context.TargetPlayer.PositionIdx;


        gs.PendingActions.Enqueue(new MovePlayer(playerId, movementAmount));
        gs.ProcessPendingActions();        
    }
}
