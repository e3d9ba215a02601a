using System.Collections.Generic;

/// <summary>
/// A view's notification handler, created by BaseView.RegisterAction and registered with UINotify.
/// </summary>
public abstract class BaseViewAction
{
    /// <summary>
    /// The view that registered this action.
    /// </summary>
    public BaseView ViewComponent { get; set; }

    /// <summary>
    /// The events this action handles.
    /// </summary>
    public virtual List<UIEvent> RegisterNotifications()
    {
        return new List<UIEvent>();
    }

    public virtual void HandleNotification(NotificationData data)
    {
    }
}
