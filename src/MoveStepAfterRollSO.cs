/*
 * Passive that, while applied, registers a (player, callback) pair in
 * GameBoardState.PassiveActions. The callback enqueues a MovePlayer of StepAmount for that player
 * and processes the queue.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Card Passive", menuName = "SpaceDataGame/Passives/Move Step After Roll")]
public class MoveStepAfterRollSO : CardPassive
{
    public int StepAmount = 1;

    public override void ApplyPassive(CardPassiveContext context)
    {
        var gm = GameBoardState.Instance;
        gm.PassiveActions.Add((context.TargetPlayer, MovePlayerCallback));
    }

    public override void RemovePassive(CardPassiveContext context)
    {
        // Removal matches both the player and this asset's method, so other passives registered
        // for the same player stay in the list.
        GameBoardState.Instance.PassiveActions.RemoveAll(x => x.Player == context.TargetPlayer && x.Action == MovePlayerCallback);
    }

    public void MovePlayerCallback(CardPassiveContext context)
    {
        var gm = GameBoardState.Instance;
        var playerId = gm.GetPlayerId(context.TargetPlayer);

        gm.PendingActions.Enqueue(new MovePlayer(playerId, StepAmount));
        gm.ProcessPendingActions();
    }
}
