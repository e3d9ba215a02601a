/*
 * Lays out child objects from a context-menu command: the first count children are activated and
 * placed at positions from MyTools.CalcTangentPointByCircleAngle with the given radius, and every
 * child past count is deactivated.
 */
using UnityEngine;

public class CalcTangentPointByCircleAngle : MonoBehaviour
{
    public float radius;
    public int count;

    [ContextMenu("CalcTangentPointByCircleAngle")]
    public void Calc()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            if (i < count)
            {
                transform.GetChild(i).gameObject.SetActive(true);
                transform.GetChild(i).localPosition = MyTools.CalcTangentPointByCircleAngle(i, count, radius);
            }
            else
            {
                transform.GetChild(i).gameObject.SetActive(false);
            }
        }
    }
}
