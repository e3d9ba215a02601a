using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Pointer button: onPointDown on press, onPointPressed every frame while held, onPointUp on release.
/// </summary>
public class NovaButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public System.Action onPointDown;
    public System.Action onPointPressed;
    public System.Action onPointUp;

    /// <summary>
    /// A press is ignored while false; a press already under way still gets its release.
    /// </summary>
    public bool interactable = true;

    private bool isPressed;

    public void OnPointerDown(PointerEventData eventData)
    {
        if (!interactable)
        {
            return;
        }
        isPressed = true;
        if (onPointDown != null)
        {
            onPointDown();
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!isPressed)
        {
            return;
        }
        isPressed = false;
        if (onPointUp != null)
        {
            onPointUp();
        }
    }

    private void Update()
    {
        if (isPressed && onPointPressed != null)
        {
            onPointPressed();
        }
    }

    private void OnDisable()
    {
        isPressed = false;
    }
}
