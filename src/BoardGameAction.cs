/*
 * Defines the action contract for the turn engine: callers here check IsLegal against the shared
 * game state before calling Apply to change it. AskPlayerForInput is legal only while its player
 * id is the current player index.
 */
using UnityEngine;
public abstract class BoardGameAction
{
    public abstract bool IsLegal(GameBoardState gameState);

    public abstract void Apply(GameBoardState gameState);
}

public class AskPlayerForInput : BoardGameAction
{
    private int playerId;
    private BoardGameAction followingAction;

    public AskPlayerForInput(int playerId, BoardGameAction followingAction)
    {
        this.playerId = playerId;
        this.followingAction = followingAction;
    }

    public override bool IsLegal(GameBoardState gameState)
    {
        return gameState.CurrentPlayerIndex == this.playerId;
    }

    public override void Apply(GameBoardState gameState)
    {

    }
}
