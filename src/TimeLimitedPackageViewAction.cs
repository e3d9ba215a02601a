/// <summary>
/// Closes the time-limited package view on the close event, the only event it registers for.
/// </summary>
public class TimeLimitedPackageViewAction : BaseViewAction
{
    TimeLimitedPackageView timeLimitedPackageView;

    public override System.Collections.Generic.List<UIEvent> RegisterNotifications()
    {
        return new System.Collections.Generic.List<UIEvent>
        {
            UIEvent.CloseView
        };
    }
    public override void HandleNotification(NotificationData data)
    {
        if (timeLimitedPackageView == null)
        {
            timeLimitedPackageView = (TimeLimitedPackageView)ViewComponent;
        }
        // Each view action here that subscribes to CloseView acts only if its own view is showing
        // and active, so one broadcast closes only the visible ones.
        if (timeLimitedPackageView == null || !timeLimitedPackageView.isShowing || !timeLimitedPackageView.gameObject.activeInHierarchy)
        {
            return;
        }

        if (data.Name == UIEvent.CloseView)
        {
            timeLimitedPackageView.Destroy(true, true);
        }
    }
}
