/*
 * Passive that, while applied, sets one step of the target player's logistic chain to a fixed
 * number of days. On removal it restores that step's starting value from BoardGameSettings.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Card Passive", menuName = "SpaceDataGame/Passives/Reduce Logistic Step To")]
public class ReduceLogisticStepTimeSO : CardPassive
{
    [SerializeField] private LogisticStep _targetLogisticStep;
    [SerializeField] private int _daysToComplete;

    public override void ApplyPassive(CardPassiveContext context)
    {
        var targetPlayer = context.TargetPlayer;
        targetPlayer.LogisticChain().ChangeStepTimeTo(_targetLogisticStep, _daysToComplete);
    }

    public override void RemovePassive(CardPassiveContext context)
    {
        var targetPlayer = context.TargetPlayer;

        var logisticChain = targetPlayer.LogisticChain();
        // Falls back to 2 days when the settings list has no entry for the step; if several
        // entries match, the last one wins.
        var daysToComplete = 2;
        foreach (var step in BoardGameSettings.Instance.LogisticChainStartingInfo)
        {
            if(step.LogisticStep == _targetLogisticStep)
            {
                daysToComplete = step.DaysToComplete;
            }
        }
        logisticChain.ChangeStepTimeTo(_targetLogisticStep, daysToComplete);
    }
}
