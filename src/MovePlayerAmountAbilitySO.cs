/*
 * Ability that enqueues a move of the target player by the asset's fixed movementAmount, then
 * processes the pending queue.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Card Ability", menuName = "SpaceDataGame/Abilities/Move Player Amount")]
public class MovePlayerAmountAbilitySO : CardAbility
{
    /// <summary>
    /// Passed unchanged to MovePlayer, which also receives negative amounts from
    /// MovePlayerBackwardToNextPlayerSO.
    /// </summary>
    [SerializeField] private int movementAmount;

    public override void Execute(CardAbilityContext context)
    {
        var gm = GameBoardState.Instance;
        var playerId = gm.GetPlayerId(context.TargetPlayer);

        gm.PendingActions.Enqueue(new MovePlayer(playerId, movementAmount));
        gm.ProcessPendingActions();
    }
}
