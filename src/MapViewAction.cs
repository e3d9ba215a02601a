/// <summary>
/// Routes two events to the map view: the guide notification goes to OnGuideNotifycation, and the
/// close event destroys the view.
/// </summary>
public class MapViewAction : BaseViewAction
{
    MapView mapView;
    public override System.Collections.Generic.List<UIEvent> RegisterNotifications()
    {
        return new System.Collections.Generic.List<UIEvent>
        {
            UIEvent.OnGuideNotifycation,
            UIEvent.CloseView
        };
    }

    public override void HandleNotification(NotificationData data)
    {
        if (mapView == null)
        {
            mapView = (MapView)ViewComponent;
        }
        if (mapView == null || !mapView.isShowing || !mapView.gameObject.activeInHierarchy)
        {
            return;
        }


        // Both cases run only after the visibility gate above, so a hidden map view ignores close
        // events as well as guide events.
        switch (data.Name)
        {
            case UIEvent.OnGuideNotifycation:
                mapView.OnGuideNotifycation();
                break;
            case UIEvent.CloseView:
                mapView.Destroy(true, true);
                break;
            default:
                break;
        }
    }
}
