/// <summary>
/// Destroys the sign-in view when the close event, its sole registered event, arrives.
/// </summary>
public class SignInViewAction : BaseViewAction
{
    SignInView signInView;

    public override System.Collections.Generic.List<UIEvent> RegisterNotifications()
    {
        return new System.Collections.Generic.List<UIEvent>
        {
            UIEvent.CloseView
        };
    }
    public override void HandleNotification(NotificationData data)
    {
        if (signInView == null)
        {
            signInView = (SignInView)ViewComponent;
        }
        // A close event that finds the view hidden or inactive returns early and leaves the view
        // alive.
        if (signInView == null || !signInView.isShowing || !signInView.gameObject.activeInHierarchy)
        {
            return;
        }

        if (data.Name == UIEvent.CloseView)
        {
            signInView.Destroy(true, true);
        }
    }
}
