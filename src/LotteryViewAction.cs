/// <summary>
/// Listens only for the close event, and destroys the lottery view when that event arrives while
/// the view is showing.
/// </summary>
public class LotteryViewAction : BaseViewAction
{
    LotteryView lottertView;

    public override System.Collections.Generic.List<UIEvent> RegisterNotifications()
    {
        return new System.Collections.Generic.List<UIEvent>
        {
            UIEvent.CloseView
        };
    }
    public override void HandleNotification(NotificationData data)
    {
        if (lottertView == null)
        {
            lottertView = (LotteryView)ViewComponent;
        }
        // A hidden or inactive lottery view is left in place, so a close event destroys it only
        // while it is visible.
        if (lottertView == null || !lottertView.isShowing || !lottertView.gameObject.activeInHierarchy)
        {
            return;
        }

        if (data.Name == UIEvent.CloseView)
        {
            lottertView.Destroy(true, true);
        }
    }
}
