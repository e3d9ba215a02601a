/*
 * Loads sprite atlases from Resources on first request and caches them per atlas type, so later
 * sprite lookups reuse the loaded atlas.
 */
using UnityEngine;
using UnityEngine.U2D;

public class UIAtlasManager : Singleton<UIAtlasManager>
{
    string atlasResourcePath = "Atlas/";

    Map<UIAtlasType, SpriteAtlas> spriteAtlasList = new Map<UIAtlasType, SpriteAtlas>();

    public Sprite GetSprite(UIAtlasType uiAtlas, string spriteName)
    {
        if (!spriteAtlasList.ContainsKey(uiAtlas))
        {
            // Only the building atlas has a name; other types load from the bare Atlas/ path.
            // Whatever Resources.Load returns, including null, is cached and never retried.
            spriteAtlasList.Add(uiAtlas, Resources.Load<SpriteAtlas>(atlasResourcePath + GetAtlasName(uiAtlas)));
        }

        return spriteAtlasList[uiAtlas].GetSprite(spriteName);
    }



    string GetAtlasName(UIAtlasType uiAtlas)
    {
        if (uiAtlas == UIAtlasType.UIAtlas_Building)
        {
            return "atlas_building";
        }

        return "";

    }


}
