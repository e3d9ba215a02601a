using System;
using UnityEngine;

/// <summary>
/// Transform and time helpers.
/// </summary>
public static class MyTools
{
    /// <summary>
    /// Reparents child under parent and resets its local position, rotation and scale.
    /// </summary>
    public static void AddChild_ClearAll(this Transform child, Transform parent, bool active = true)
    {
        child.SetParent(parent, false);
        child.localPosition = Vector3.zero;
        child.localEulerAngles = Vector3.zero;
        child.localScale = Vector3.one;
        child.gameObject.SetActive(active);
    }

    /// <summary>
    /// Reparents child under parent, keeping its world position.
    /// </summary>
    public static void AddChild_ClearNothing(this Transform child, Transform parent)
    {
        child.SetParent(parent, true);
    }

    /// <summary>
    /// e.g. 3725 gives "01:02:05".
    /// </summary>
    public static string ParseSecondsToHHMMSS(int seconds)
    {
        if (seconds < 0)
        {
            seconds = 0;
        }
        return string.Format("{0:D2}:{1:D2}:{2:D2}", seconds / 3600, seconds % 3600 / 60, seconds % 60);
    }

    /// <summary>
    /// Seconds from now until the next local midnight.
    /// </summary>
    public static int GetSecondsUntilNextDay()
    {
        DateTime now = DateTime.Now;
        return (int)(now.Date.AddDays(1) - now).TotalSeconds;
    }

    /// <summary>
    /// The point at angle index * 360 / count degrees on a circle of radius round the origin.
    /// </summary>
    public static Vector3 CalcTangentPointByCircleAngle(int index, int count, float radius)
    {
        double angle = index * 2 * Math.PI / count;
        return new Vector3((float)(radius * Math.Cos(angle)), (float)(radius * Math.Sin(angle)), 0);
    }
}
