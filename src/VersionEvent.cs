public static class VersionEvent
{
    /// <summary>
    /// Event name strings; renaming the value breaks existing subscribers.
    /// </summary>
    public static readonly string AddMD5Content = "VersionEvent.AddMD5Content";
    public static readonly string GetContentMD5 = "VersionEvent.GetContentMD5";
}
