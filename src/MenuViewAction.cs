/// <summary>
/// Turns five events into calls on the menu view: the coin, card, button and red point events each
/// call the MenuView method of the same name, and the close event destroys the view.
/// </summary>
public class MenuViewAction : BaseViewAction
{
    MenuView menuView;
    public override System.Collections.Generic.List<UIEvent> RegisterNotifications()
    {
        return new System.Collections.Generic.List<UIEvent>
        {
            UIEvent.UpdateCoin,
            UIEvent.UpdateCard,
            UIEvent.UpdateButton,
            UIEvent.UpdateRedPoint,
            UIEvent.CloseMenu
        };
    }

    public override void HandleNotification(NotificationData data)
    {
        if (menuView == null)
        {
            menuView = (MenuView)ViewComponent;
        }
        // Updates sent while the menu is hidden or inactive are dropped, not deferred, so nothing
        // in this method replays them when the menu shows again.
        if (menuView == null || !menuView.isShowing || !menuView.gameObject.activeInHierarchy)
        {
            return;
        }


        switch (data.Name)
        {
            case UIEvent.UpdateCoin:
                menuView.UpdateCoin();
                break;
            case UIEvent.UpdateCard:
                menuView.UpdateCard();
                break;
            case UIEvent.UpdateButton:
                menuView.UpdateButton();
                break;
            case UIEvent.UpdateRedPoint:
                menuView.UpdateRedPoint();
                break;
            // Closing uses Destroy with both flags true, like the other view actions here that
            // close on an event.
            case UIEvent.CloseMenu:
                menuView.Destroy(true, true);
                break;
            default:
                break;
        }
    }
}
