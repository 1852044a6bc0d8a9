/*
 * End-of-round action, legal only when no action context is set. It steps every player's
 * logistic-chain orders forward, sets the current index to -1 (one below the first player), queues
 * a PassTurn that carries the controller's callback, and drains the queue itself.
 */
using System;
public class NextRound : BoardGameAction
{
    private Action _passTurnCallback;

    public NextRound(Action passTurnCallback)
    {
        _passTurnCallback = passTurnCallback;
    }

    public override bool IsLegal(GameBoardState gameState)
    {
        return gameState.CurrentActionContext == null;
    }

    public override void Apply(GameBoardState gameState)
    {
        foreach (var p in gameState.Players)
            p.LogisticChain().StepAllOrdersForward();

        gameState.CurrentPlayerIndex = -1;
        gameState.PendingActions.Enqueue(new PassTurn(_passTurnCallback));

        gameState.ProcessPendingActions();
    }
}
