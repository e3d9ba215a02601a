using UnityEngine;

/// <summary>
/// 跟随特效.
/// </summary>
public class FxFollowBase : FxBase
{
    protected Transform root;

    /// <summary>
    /// 生成特效.
    /// </summary>
    /// <param name="param"></param>
    public override void OnSpawn(params object[] param)
    {
        // Replaces the base spawn: param[0] is the Transform to follow; the timers are reset as
        // the base spawn resets them.
        lifeTimer = lifeTime;
        lifeTimerRealTime = Time.realtimeSinceStartup;
        _timeAtLastFrame = Time.realtimeSinceStartup;
        _hideTimeAtLastFrame = 0;
        if (delayAction)
        {
            delayActionTimer = delayActionTime;
            delayActionIsExcuted = false;
        }

        //特效所附着的跟transform位置.
        root = (Transform)param[0];
        gameObject.transform.position = root.position;

        gameObject.transform.AddChild_ClearNothing(FxManager.Get().fxRoot);
        OnSpawn();
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        // Unity's null check stops the follow once the target is destroyed.
        if (root)
        {
            gameObject.transform.position = root.position;
        }
    }
}
