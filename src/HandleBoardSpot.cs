/// <summary>
/// Runs the behaviour of the space where the player's move landed, under a space-handling context.
/// </summary>
public class HandleBoardSpot : BoardGameAction
{
    private int _playerId;
    private int _spaceIdx;

    public HandleBoardSpot(int playerId, int spaceIdx)
    {
        _playerId = playerId;
        _spaceIdx = spaceIdx;
    }

    public override bool IsLegal(GameBoardState gameState)
    {
        return gameState.CurrentPlayerIndex == _playerId;
    }

    public override void Apply(GameBoardState gameState)
    {
        SpaceDataPlayer player = gameState.Players[_playerId];
        BoardSpace spaceUnderPlayer = gameState.GameBoard.BoardSpaces[_spaceIdx];

        gameState.CurrentActionContext = new HandlingSpaceBehaviorContext(_playerId);

        spaceUnderPlayer.ExecuteSpaceBehaviour(player);
    }
}
