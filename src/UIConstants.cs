/*
 * Holds fixed RGBA colours as static readonly fields, built once on first use and never
 * reassigned; the two tips colours reuse the same red and green values as the two power colours.
 */
using UnityEngine;

/// <summary>
/// Text colours shared by the views and effects.
/// </summary>
public static class UIConstants
{
    public static readonly Color Color_Tips_DiamondIsNotEnough = new Color(1f, 0.3f, 0.3f, 1f);
    public static readonly Color Color_Tips_PurchaseSuccess = new Color(0.3f, 1f, 0.3f, 1f);
    public static readonly Color Color_Power_Greater = new Color(0.3f, 1f, 0.3f, 1f);
    public static readonly Color Color_Power_Lower = new Color(1f, 0.3f, 0.3f, 1f);
    public static readonly Color Color_Map_Pass = new Color(0.6f, 0.6f, 0.6f, 1f);
    public static readonly Color Color_Map_Current = new Color(1f, 0.85f, 0.2f, 1f);
    public static readonly Color Color_Map_Lock = new Color(1f, 1f, 1f, 1f);
}
