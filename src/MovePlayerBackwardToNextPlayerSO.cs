/*
 * Ability that moves the target player backward onto the nearest player behind them. It looks for
 * the smallest positive gap of target position minus other position. If nobody is behind, it wraps
 * to the other player furthest ahead and measures the distance around the board. The distance is
 * enqueued as a negative MovePlayer and the queue is processed.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Card Ability", menuName = "SpaceDataGame/Abilities/Move Player Backward To Next Player")]
public class MovePlayerBackwardToNextPlayerSO : CardAbility
{
    public override void Execute(CardAbilityContext context)
    {
        var gs = GameBoardState.Instance;
        var playerId = gs.GetPlayerId(context.TargetPlayer);

        SpaceDataPlayer closestPlayer = null;
        // With a starting bound of 50, gaps of 50 or more are never picked in the first pass.
        int minDistance = 50;

        foreach (var player in gs.Players)
        {
            if (player == context.TargetPlayer)
                continue;

            int distanceFromTargetPlayer = context.TargetPlayer.PositionIdx - player.PositionIdx;

            // A player on the same space gives a gap of 0 and a player ahead gives a negative gap;
            // both are skipped.
            if (minDistance > distanceFromTargetPlayer && distanceFromTargetPlayer > 0)
            {
                closestPlayer = player;
                minDistance = distanceFromTargetPlayer;
            }
        }

        if(closestPlayer == null)
        {
            // Nobody is behind, so the other player with the highest position is chosen, reached
            // by wrapping backward past the start.
            foreach(var player in gs.Players)
            {
                if (player == context.TargetPlayer)
                    continue;

                if(closestPlayer == null || closestPlayer.PositionIdx < player.PositionIdx)
                {
                    closestPlayer = player;
                }
            }
        }

        int movementAmount = 0;

        // Wrap case: with 20 spaces, the target at 3 and the chosen player at 17, (3 + 20) - 17 =
        // 6 steps back.
        if (closestPlayer.PositionIdx > context.TargetPlayer.PositionIdx)
            movementAmount = (context.TargetPlayer.PositionIdx + gs.GameBoard.BoardSpaces.Count) - closestPlayer.PositionIdx;

        else
            movementAmount = context.TargetPlayer.PositionIdx - closestPlayer.PositionIdx;


        gs.PendingActions.Enqueue(new MovePlayer(playerId, -movementAmount));
        gs.ProcessPendingActions();
    }
}
