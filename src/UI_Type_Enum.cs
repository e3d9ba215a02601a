/// <summary>
/// Every view the UIManager can open; PathTools maps each to its prefab path.
/// </summary>
public enum UI_Type_Enum
{
    E_Menu,
    E_Store,
    E_CardPackage,
    E_Lottery,
    E_TimeLimitedGift,
    E_TimeLimitedPackage,
    E_DailyReward,
    E_SignIn,
    E_OpenPackage,
    E_Map,
    E_MapItem,
    E_Prepare,
    E_CardItem,
    E_Game,
    E_CardInventory,
    E_Battle,
    E_Guide,
    E_Loading,
    E_Agreement
}
