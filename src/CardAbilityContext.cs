/// <summary>
/// Carries the casting and target players handed to a card ability.
/// </summary>
public class CardAbilityContext
{
    public SpaceDataPlayer CastingPlayer;
    public SpaceDataPlayer TargetPlayer;
}
