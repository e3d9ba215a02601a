/// <summary>
/// Notifications sent through UINotify to the registered view actions.
/// </summary>
public enum UIEvent
{
    OnGuideNotifycation,
    CloseView,
    OpenPackage,
    ShowGuide,
    CloseGuide,
    UpdateCoin,
    UpdateCard,
    UpdateButton,
    UpdateRedPoint,
    CloseMenu
}
