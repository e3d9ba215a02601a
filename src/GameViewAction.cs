/// <summary>
/// Delivers the guide notification, the sole event listed by RegisterNotifications, to the game
/// view.
/// </summary>
public class GameViewAction : BaseViewAction
{
    GameView gameView;
    public override System.Collections.Generic.List<UIEvent> RegisterNotifications()
    {
        return new System.Collections.Generic.List<UIEvent>
        {
            UIEvent.OnGuideNotifycation
        };
    }

    public override void HandleNotification(NotificationData data)
    {
        if (gameView == null)
        {
            gameView = (GameView)ViewComponent;
        }
        // This check runs on every delivery, after the lazy lookup, so a hidden or inactive game
        // view never reacts.
        if (gameView == null || !gameView.isShowing || !gameView.gameObject.activeInHierarchy)
        {
            return;
        }

        if (data.Name == UIEvent.OnGuideNotifycation)
        {
            gameView.OnGuideNotifycation();
        }
    }
}
