/// <summary>
/// Lists the four card kinds: order, satellite data, chance and action.
/// </summary>
public enum CardType
{
    Order,
    SatelliteData,
    Chance,
    Action
}
