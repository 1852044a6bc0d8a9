/*
 * Queued action that runs a turn-passing callback, legal only once no action context is active.
 */
using UnityEngine;

public class PassTurn : BoardGameAction
{
    private System.Action _passTurnCallback;

    public PassTurn(System.Action callback)
    {
        _passTurnCallback = callback;
    }

    public override bool IsLegal(GameBoardState gameState)
    {
        return gameState.CurrentActionContext == null;
    }

    public override void Apply(GameBoardState gameState)
    {
        // A null callback makes Apply do nothing.
        _passTurnCallback?.Invoke();
    }
}
