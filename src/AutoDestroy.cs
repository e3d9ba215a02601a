/*
 * Destroys its game object delayTime seconds after each time it is enabled.
 */
using UnityEngine;

public class AutoDestroy : MonoBehaviour
{
    public float delayTime;

    private void OnEnable()
    {
        Invoke("Destroy", delayTime);
    }

    private void Destroy()
    {
        Destroy(gameObject);
    }
}
