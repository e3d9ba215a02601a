/// <summary>
/// Holds the OpenBuy event name as a string prefixed with MarketEvent.
/// </summary>
public static class MarketEvent
{
    public static readonly string OpenBuy = "MarketEvent.OpenBuy";
}
