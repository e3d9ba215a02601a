/// <summary>
/// Whether the current fight is an arena battle or a map level.
/// </summary>
public enum GameMode
{
    GameMode_Battle,
    GameMode_Map
}
