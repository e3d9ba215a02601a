/// <summary>
/// Holds the UseItems event name as a string prefixed with InventoryEvent.
/// </summary>
public static class InventoryEvent
{
    public static readonly string UseItems = "InventoryEvent.UseItems";
}
