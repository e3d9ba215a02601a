/// <summary>
/// Maps three registered events onto the guide view: the guide notification, a show request and a
/// close request, each handled only while the view is showing and active.
/// </summary>
public class GuideViewAction : BaseViewAction
{
    GuideView guideView;
    public override System.Collections.Generic.List<UIEvent> RegisterNotifications()
    {
        return new System.Collections.Generic.List<UIEvent>
        {
            UIEvent.OnGuideNotifycation,
            UIEvent.ShowGuide,
            UIEvent.CloseGuide,
        };
    }

    public override void HandleNotification(NotificationData data)
    {
        if (guideView == null)
        {
            guideView = (GuideView)ViewComponent;
        }
        // Because this gate runs first, ShowGuide reaches ShowView only when isShowing is already
        // true and the view is active in the hierarchy.
        if (guideView == null || !guideView.isShowing || !guideView.gameObject.activeInHierarchy)
        {
            return;
        }

        // Any event name not listed falls to the default branch and does nothing.
        switch (data.Name)
        {
            case UIEvent.OnGuideNotifycation:
                guideView.OnGuideNotifycation();
                break;
            case UIEvent.ShowGuide:
                guideView.ShowView();
                break;
            case UIEvent.CloseGuide:
                guideView.HideView();
                break;
            default:
                break;
        }
    }
}
