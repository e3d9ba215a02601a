/// <summary>
/// Relays the guide notification, its one registered event, to the card inventory view while that
/// view is up.
/// </summary>
public class CardInventoryViewAction : BaseViewAction
{
    CardInventoryView cardInventoryView;
    public override System.Collections.Generic.List<UIEvent> RegisterNotifications()
    {
        return new System.Collections.Generic.List<UIEvent>
        {
            UIEvent.OnGuideNotifycation
        };
    }

    public override void HandleNotification(NotificationData data)
    {
        // The cast runs only until it yields a view, and the cached reference is used after that;
        // a ViewComponent of another type throws here instead of giving null.
        if (cardInventoryView == null)
        {
            cardInventoryView = (CardInventoryView)ViewComponent;
        }
        if (cardInventoryView == null || !cardInventoryView.isShowing || !cardInventoryView.gameObject.activeInHierarchy)
        {
            return;
        }

        if (data.Name == UIEvent.OnGuideNotifycation)
        {
            cardInventoryView.OnGuideNotifycation();
        }
    }
}
