/// <summary>
/// Relays the guide notification, the only event it registers, to the battle view once that view is
/// visible.
/// </summary>
public class BattleViewAction : BaseViewAction
{
    BattleView battleView;
    public override System.Collections.Generic.List<UIEvent> RegisterNotifications()
    {
        return new System.Collections.Generic.List<UIEvent>
        {
            UIEvent.OnGuideNotifycation
        };
    }

    public override void HandleNotification(NotificationData data)
    {
        if (battleView == null)
        {
            battleView = (BattleView)ViewComponent;
        }
        // The cached view is reused; notifications are dropped while it is null, not flagged as
        // showing, or inactive in the hierarchy.
        if (battleView == null || !battleView.isShowing || !battleView.gameObject.activeInHierarchy)
        {
            return;
        }

        if (data.Name == UIEvent.OnGuideNotifycation)
        {
            battleView.OnGuideNotifycation();
        }
    }
}
