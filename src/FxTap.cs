/*
 * A tap effect placed at the current mouse or touch position, converted into the local coordinates
 * of its parent UI rectangle.
 */
using UnityEngine;

public class FxTap : FxBase
{
    private RectTransform rect;

    public override void OnSpawn(params object[] param)
    {
        lifeTimer = lifeTime;

        transform.AddChild_ClearAll(FxManager.Get().fxRoot);

        // The parent's RectTransform is looked up on the first spawn only and reused afterwards.
        if (!rect) rect = transform.parent.GetComponent<RectTransform>();

        Vector2 localPosition;

        // The screen point is converted through the UI camera into a point local to rect.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, Input.mousePosition, Singleton<UIManager>.Get().UICamera, out localPosition);

        transform.localPosition = localPosition;
    }
}
