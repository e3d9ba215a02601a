using System.Collections.Generic;

/// <summary>
/// Sends UI events to the registered view actions, synchronously.
/// </summary>
public class UINotify : Singleton<UINotify>
{
    private List<BaseViewAction> actions = new List<BaseViewAction>();
    private Dictionary<BaseViewAction, List<UIEvent>> notifications = new Dictionary<BaseViewAction, List<UIEvent>>();

    public void RegisterAction(BaseViewAction action)
    {
        if (action == null || notifications.ContainsKey(action))
        {
            return;
        }
        List<UIEvent> events = action.RegisterNotifications() ?? new List<UIEvent>();
        notifications.Add(action, events);
        actions.Add(action);
    }

    public void UnregisterAction(BaseViewAction action)
    {
        if (action == null)
        {
            return;
        }
        notifications.Remove(action);
        actions.Remove(action);
    }

    /// <summary>
    /// Handlers run at once, over a copy of the list, since they may open and close views.
    /// </summary>
    public void SendNotification(UIEvent name, params object[] data)
    {
        NotificationData notificationData = new NotificationData(name, data);
        List<BaseViewAction> copy = new List<BaseViewAction>(actions);
        for (int i = 0; i < copy.Count; i++)
        {
            List<UIEvent> events;
            if (notifications.TryGetValue(copy[i], out events) && events.Contains(name))
            {
                copy[i].HandleNotification(notificationData);
            }
        }
    }
}
