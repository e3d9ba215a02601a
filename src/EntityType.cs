/// <summary>
/// Kind of pooled entity; each kind has its own pool parent.
/// </summary>
public enum EntityType
{
    Fx
}
