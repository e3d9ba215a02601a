/// <summary>
/// Forwards the guide notification, its only subscription, to the prepare view.
/// </summary>
public class PrepareViewAction : BaseViewAction
{
    PrepareView prepareView;
    public override System.Collections.Generic.List<UIEvent> RegisterNotifications()
    {
        return new System.Collections.Generic.List<UIEvent>
        {
            UIEvent.OnGuideNotifycation
        };
    }

    public override void HandleNotification(NotificationData data)
    {
        if (prepareView == null)
        {
            prepareView = (PrepareView)ViewComponent;
        }
        // The view reference is fetched once and cached; each delivery then checks that it is
        // non-null, marked as showing and active in the hierarchy before acting.
        if (prepareView == null || !prepareView.isShowing || !prepareView.gameObject.activeInHierarchy)
        {
            return;
        }

        if (data.Name == UIEvent.OnGuideNotifycation)
        {
            prepareView.OnGuideNotifycation();
        }
    }
}
