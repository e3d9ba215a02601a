/// <summary>
/// Handles the open-package and guide events for the open-package view, and passes the open event's
/// payload through to OpenPackage.
/// </summary>
public class OpenPackageViewAction : BaseViewAction
{
    OpenPackageView openPackageView;
    public override System.Collections.Generic.List<UIEvent> RegisterNotifications()
    {
        return new System.Collections.Generic.List<UIEvent>
        {
            UIEvent.OpenPackage,
            UIEvent.OnGuideNotifycation
        };
    }

    public override void HandleNotification(NotificationData data)
    {
        if (openPackageView == null)
        {
            openPackageView = (OpenPackageView)ViewComponent;
        }
        if (openPackageView == null || !openPackageView.isShowing || !openPackageView.gameObject.activeInHierarchy)
        {
            return;
        }

        switch (data.Name)
        {
            case UIEvent.OpenPackage:
                // The payload must hold a boxed int in slot 0 and an int array in slot 1; other
                // types make these casts throw before OpenPackage runs.
                openPackageView.OpenPackage((int)data.Data[0], (int[])data.Data[1]);
                break;
            case UIEvent.OnGuideNotifycation:
                openPackageView.OnGuideNotifycation();
                // There is no default branch, so any other event name passes through silently.
                break;
        }

    }
}
