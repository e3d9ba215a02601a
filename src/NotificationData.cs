/// <summary>
/// One notification as handed to BaseViewAction.HandleNotification: the event and its arguments.
/// </summary>
public class NotificationData
{
    public UIEvent Name { get; private set; }
    public object[] Data { get; private set; }

    public NotificationData(UIEvent name, object[] data)
    {
        Name = name;
        Data = data;
    }
}
