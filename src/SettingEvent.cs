/// <summary>
/// Holds the MotityMusicVolume event name as a string prefixed with SettingEvent.
/// </summary>
public static class SettingEvent
{
    public static readonly string MotityMusicVolume = "SettingEvent.MotityMusicVolume";
}
