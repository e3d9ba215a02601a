/// <summary>
/// Passes the guide notification, the only event it subscribes to, on to the card package view.
/// </summary>
public class CardPackageViewAction : BaseViewAction
{
    CardPackageView cardPackageView;
    public override System.Collections.Generic.List<UIEvent> RegisterNotifications()
    {
        return new System.Collections.Generic.List<UIEvent>
        {
            UIEvent.OnGuideNotifycation
        };
    }

    public override void HandleNotification(NotificationData data)
    {
        if (cardPackageView == null)
        {
            cardPackageView = (CardPackageView)ViewComponent;
        }
        // Notifications that arrive while the view is hidden, inactive in the hierarchy or not yet
        // assigned are ignored, not queued.
        if (cardPackageView == null || !cardPackageView.isShowing || !cardPackageView.gameObject.activeInHierarchy)
        {
            return;
        }

        if (data.Name == UIEvent.OnGuideNotifycation)
        {
            cardPackageView.OnGuideNotifycation();
        }
    }
}
