/// <summary>
/// Carries only the target player handed to a card's passive effect.
/// </summary>
public class CardPassiveContext
{
    public SpaceDataPlayer TargetPlayer;
}
