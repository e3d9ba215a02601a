/// <summary>
/// Where assets are loaded from.
/// </summary>
public enum EditorAssetsLoadType
{
    Resources,
    AssetBundle
}
