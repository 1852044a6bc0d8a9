/*
 * Ability that gives the target player an extra roll. It enqueues a RollDice and processes the
 * queue. When the dice report back, it enqueues a MovePlayer for the result plus that player's
 * pending passive actions, clears the rolling context and processes the queue again.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Card Ability", menuName = "SpaceDataGame/Abilities/Double Roll")]
public class DoubleRollSO : CardAbility
{
    [SerializeField] private Dice _dicePrefab;

    public override void Execute(CardAbilityContext context)
    {
        var gm = GameBoardState.Instance;
        // RollDice is legal only when this id equals CurrentPlayerIndex and no context is active.
        var playerId = gm.GetPlayerId(context.TargetPlayer);
        gm.PendingActions.Enqueue(new RollDice(playerId, _dicePrefab, OnDiceRollComplete));
        gm.ProcessPendingActions();
    }

    private void OnDiceRollComplete(int playerId, int diceResult)
    {
        // Acts only if the rolling context set by RollDice.Apply still belongs to this player;
        // otherwise the result is dropped.
        if(GameBoardState.Instance.CurrentActionContext is RollingDiceContext rollContext)
        {
            if(rollContext.PlayerId == playerId)
            {
                GameBoardState.Instance.PendingActions.Enqueue(new MovePlayer(playerId, diceResult));
                GameBoardState.Instance.AddPendingPassiveAction(playerId);
                GameBoardState.Instance.CurrentActionContext = null;
                GameBoardState.Instance.ProcessPendingActions();
            }
        }
    }
}
