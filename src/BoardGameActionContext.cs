/// <summary>
/// Marker types that the controller stores as the game's current action context, to record which
/// turn phase is active and for which player. They are matched by type and PlayerId, for example so
/// that a dice result is accepted only from the player whose roll is in progress.
/// </summary>
public class BoardGameActionContext
{
}

public class WaitingForDiceRollContext : BoardGameActionContext
{
    public int PlayerId { get; private set; }

    public WaitingForDiceRollContext(int playerId)
    {
        this.PlayerId = playerId;
    }
}

public class RollingDiceContext : BoardGameActionContext
{
    public int PlayerId { get; private set; }

    public RollingDiceContext(int playerId)
    {
        this.PlayerId = playerId;
    }
}

public class HandlingSpaceBehaviorContext : BoardGameActionContext
{
    public int PlayerId { get; private set; }

    public HandlingSpaceBehaviorContext(int playerId)
    {
        this.PlayerId = playerId;
    }
}

public class WaitingForPlayerInputContext: BoardGameActionContext
{
    public int PlayerId { get; private set; }

    public WaitingForPlayerInputContext(int playerId)
    {
        this.PlayerId = playerId;
    }
}
