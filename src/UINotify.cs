using System.Collections.Generic;

/// <summary>
/// Sends UI events to the registered view actions, synchronously.
/// </summary>
public class UINotify : Singleton<UINotify>
{
    private List<(BaseViewAction action, List<UIEvent> events)> actions = new List<(BaseViewAction action, List<UIEvent> events)>();

    /// <summary>
    /// Each view registers a new action once, when it is bound.
    /// </summary>
    public void RegisterAction(BaseViewAction action)
    {
        actions.Add((action, action.RegisterNotifications()));
    }

    public void UnregisterAction(BaseViewAction action)
    {
        actions.RemoveAll(registered => registered.action == action);
    }

    /// <summary>
    /// Handlers run at once, over a copy of the list, since they may open and close views; an
    /// action unregistered meanwhile is skipped.
    /// </summary>
    public void SendNotification(UIEvent name, params object[] data)
    {
        NotificationData notificationData = new NotificationData(name, data);
        var copy = new List<(BaseViewAction action, List<UIEvent> events)>(actions);
        for (int i = 0; i < copy.Count; i++)
        {
            if (copy[i].events.Contains(name) && actions.Contains(copy[i]))
            {
                copy[i].action.HandleNotification(notificationData);
            }
        }
    }
}
