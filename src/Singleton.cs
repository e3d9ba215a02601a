/// <summary>
/// Plain (non-MonoBehaviour) singleton: Get() makes the one instance on first use.
/// </summary>
public class Singleton<T> where T : class, new()
{
    private static T instance;

    public static T Get()
    {
        if (instance == null)
        {
            instance = new T();
        }
        return instance;
    }
}
