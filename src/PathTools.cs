/// <summary>
/// Translates a UI type enum value into the Resources path of its prefab. Every path shown here
/// starts with UI/, and most name a panel, while the map item and card item types point at prefabs
/// without the panel suffix.
/// </summary>
public class PathTools
{
    public static string GetPathByUIType(UI_Type_Enum uiType)
    {
        // Starts empty, so any enum value with no case below returns an empty string rather than a
        // path, and callers must handle that result.
        string path = "";

        switch (uiType)
        {
            case UI_Type_Enum.E_Menu:
                path = "UI/prefab_ui_menupanel";
                break;
            case UI_Type_Enum.E_Store:
                path = "UI/prefab_ui_storepanel";
                break;
                case UI_Type_Enum.E_CardPackage:
                path = "UI/prefab_ui_cardpackagepanel";
                break;
                case UI_Type_Enum.E_Lottery:
                path = "UI/prefab_ui_lotterypanel";
                break;
            case UI_Type_Enum.E_TimeLimitedGift:
                path = "UI/prefab_ui_timelimitedgiftpanel";
                break;
                case UI_Type_Enum.E_TimeLimitedPackage:
                path = "UI/prefab_ui_timelimitedpackagepanel";
                break;

            case UI_Type_Enum.E_DailyReward:
                path = "UI/prefab_ui_dailyrewardpanel";
                break;
            case UI_Type_Enum.E_SignIn:
                path = "UI/prefab_ui_signinpanel";
                break;
            case UI_Type_Enum.E_OpenPackage:
                path = "UI/prefab_ui_openpackagepanel";
                break;
            case UI_Type_Enum.E_Map:
                path = "UI/prefab_ui_mappanel";
                break;
                // Unlike E_Map's prefab_ui_mappanel, this path has no panel suffix, so keep the
                // two distinct when editing either one.
                case UI_Type_Enum.E_MapItem:
                path = "UI/prefab_ui_map";
                break;
            case UI_Type_Enum.E_Prepare:
                path = "UI/prefab_ui_preparepanel";
                break;
                // E_CardItem likewise maps to a bare card prefab rather than a panel.
                case UI_Type_Enum.E_CardItem:
                path = "UI/prefab_ui_card";
                break;
                case UI_Type_Enum.E_Game:
                path = "UI/prefab_ui_gamepanel";
                break;
                case UI_Type_Enum.E_CardInventory:
                path = "UI/prefab_ui_cardinventorypanel";
                break;
                case UI_Type_Enum.E_Battle:
                path = "UI/prefab_ui_battlepanel";
                break;
                case UI_Type_Enum.E_Guide:
                path = "UI/prefab_ui_guidepanel";
                break;
            // A new UI type needs its own case here with the full path, including the UI/ prefix,
            // because this method adds no prefix to the strings it returns.
            case UI_Type_Enum.E_Loading:
                path = "UI/prefab_ui_loadingpanel";
                break;
            case UI_Type_Enum.E_Agreement:
                path = "UI/prefab_ui_agreementpanel";
                break;
        }

        return path;
    }


}
