/*
 * Queued action, legal only for the current player with no active context. It spawns a dice from
 * the prefab and marks the game as rolling for this player. When the dice reports its result, it
 * forwards (playerId, result) to the callback given at construction.
 */
using UnityEngine;

public class RollDice : BoardGameAction 
{
    private Dice _dicePrefab;
    private int _playerId;
    private System.Action<int, int> _callback;

    public RollDice(int playerId, Dice dicePrefab, System.Action<int, int> callback)
    {
        _playerId = playerId;
        _dicePrefab = dicePrefab;
        _callback = callback;
    }

    public override bool IsLegal(GameBoardState gameState)
    {
        return gameState.CurrentPlayerIndex == _playerId && gameState.CurrentActionContext == null;
    }

    public override void Apply(GameBoardState gameState)
    {
        Dice dice = Object.Instantiate(_dicePrefab);

        // Set before rolling, so actions that need a null context stay illegal until the
        // callback's owner clears it, as DoubleRollSO does.
        GameBoardState.Instance.CurrentActionContext = new RollingDiceContext(_playerId);
        dice.Roll(OnDiceRollComplete);
    }

    private void OnDiceRollComplete(int diceResult)
    {
        _callback?.Invoke(_playerId, diceResult);
    }
}
