/*
 * Base behaviour for pooled visual effects. FxManager calls OnSpawn to reset the timers and place
 * the effect. Each frame OnUpdate counts down the effect's life, fires an optional one-shot delay
 * callback and then starts a hide. Time runs on scaled game time by default, or on
 * Time.realtimeSinceStartup when isRealTime is set; in that case Update also steps the particle
 * systems by hand. With needDelayHide, a hide first stops the emitters and waits for delayHideTime
 * plus the longest particle lifetime before OnHideImmediate hands the effect to
 * FxManager.RemoveFx; without it the effect is removed at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 特效基类.
/// </summary>
public class FxBase : MonoBehaviour
{
    /// <summary>
    /// 射线必选择的类型
    /// </summary>
    protected LayerMask layerMask;
    //记录fxLoaderManage中的id.
    public int loaderId { get; set; }
    /// <summary>
    /// Seconds of scaled life left; it is set from lifeTime on spawn and reduced in OnUpdate.
    /// </summary>
    protected float lifeTimer;       //生命周期计时器.

    /// <summary>
    /// Real-time timestamp taken at spawn; realtime mode measures lifeTime and delayActionTime from
    /// it.
    /// </summary>
    protected float lifeTimerRealTime;       //生命周期计时器.

    //-1 常驻.
    public float lifeTime = -1;

    //隐藏的时候开粒子平滑
    public bool needDelayHide;
    public float delayHideTime = 0;
    protected bool haveParticleSystems;
    /// <summary>
    /// The longest particle start lifetime, which is how long already emitted particles need to die
    /// out once emission stops.
    /// </summary>
    private float maxFxLifeTime;
    //所有的粒子组件.
    protected ParticleSystem[] particleSystems;
    //粒子组件的发射器
    protected ParticleSystem.EmissionModule[] emissionModules;

    //时间模式
    public bool isRealTime;

    // 帧间隔时间（秒）
    private float _deltaTime;

    // 记录当前特效上次的时间撮
    protected float _timeAtLastFrame;
    
    // 记录上次设置关闭特效的时间撮
    protected float _hideTimeAtLastFrame;

    // 延时事件
    public bool delayAction;
    public float delayActionTime;
    protected float delayActionTimer;
    public System.Action onDelay;
    // 是否已经执行延迟事件
    protected bool delayActionIsExcuted = false;

    // 隐藏回调
    public bool hideAction;
    public System.Action onHide;

    /// <summary>
    /// Particle data is only collected when needDelayHide is set; otherwise haveParticleSystems
    /// stays false, and neither emitter toggling nor realtime simulation happens.
    /// </summary>
    public virtual void Awake()
    {
        if (needDelayHide)
        {
            particleSystems = GetComponentsInChildren<ParticleSystem>();

            //Awake时就得获取，view隐藏的时候ParticleSystem组件会自动关闭
            emissionModules = new ParticleSystem.EmissionModule[particleSystems.Length];

            for (int i = 0; i < particleSystems.Length; i++)
            {
                // Only the constant start lifetime is read; for example, systems with 0.5 and 1.2
                // give 1.2.
                maxFxLifeTime = Mathf.Max(particleSystems[i].main.startLifetime.constant, maxFxLifeTime);

                emissionModules[i] = particleSystems[i].emission;
                haveParticleSystems = true;
            }
        }
    }
    /// <summary>
    /// 生成特效.
    /// </summary>
    /// <param name="param"></param>
    public virtual void OnSpawn(params object[] param)
    {
        lifeTimer = lifeTime;
        lifeTimerRealTime = Time.realtimeSinceStartup;

        _timeAtLastFrame = Time.realtimeSinceStartup;
        // Zero means no realtime hide is pending; both Update and OnUpdate test it.
        _hideTimeAtLastFrame = 0;

        if (delayAction)
        {
            delayActionTimer = delayActionTime;
            delayActionIsExcuted = false;
        }

        // The effect is parented under FxManager's fxRoot, and param[0] is then unboxed, so it
        // must be a Vector3.
        gameObject.transform.AddChild_ClearAll(FxManager.Get().fxRoot);

        /// 校正.
        gameObject.transform.position = (Vector3)param[0];

        // Turns back on the emitters that an earlier hide switched off; subclasses override this
        // hook.
        OnSpawn();
    }

    protected virtual void OnSpawn()
    {
        if (haveParticleSystems)
        {
            // 开启发射器
            for (int i = 0; i < emissionModules.Length; i++)
            {
                emissionModules[i].enabled = true;
            }
        }
    }

    public virtual void OnHide(bool isDespawnToPool = true)
    {
        StartCoroutine(OnHideDelay(isDespawnToPool));
    }

    IEnumerator OnHideDelay(bool isDespawnToPool = true)
    {
        if (needDelayHide)
        {
            if (isRealTime)
            {
                // Realtime mode does not wait here: the emitters stop now, and Update finishes the
                // hide once delayHideTime plus maxFxLifeTime real seconds have passed.
                _hideTimeAtLastFrame = Time.realtimeSinceStartup;
            }
            else
            {
                // Scaled mode waits delayHideTime of game time, one frame at a time, before it
                // stops the emitters.
                var stopTime = Time.time + delayHideTime;
                while (Time.time < stopTime)
                {
                    //不加会死循环
                    yield return null;
                }
            }

            if (haveParticleSystems)
            {
                for (int i = 0; i < emissionModules.Length; i++)
                {
                    emissionModules[i].enabled = false;
                }
            }

            if (!isRealTime)
            {
                // Lets the particles already emitted finish before the effect is removed.
                yield return new WaitForSeconds(maxFxLifeTime);

                OnHideImmediate(isDespawnToPool);
            }
        }
        else
        {
            OnHideImmediate(isDespawnToPool);
        }
    }

    public virtual void OnHideImmediate(bool isDespawnToPool = true)
    {
        // Turns realtime mode off, so a reused instance runs on scaled time unless isRealTime is
        // set again.
        isRealTime = false;

        // FxManager decides whether the effect goes back to the pool or its loader is released.
        FxManager.Get().RemoveFx(this, isDespawnToPool, EntityType.Fx);

        if (hideAction)
        {
            if (onHide != null)
            {
                onHide();
            }
        }
    }

    protected virtual void OnUpdate()
    {
        //生命时间为-1的常驻.
        if (lifeTime != -1)
        {
            if (isRealTime)
            {
                // 在lifeTime执行
                if (delayAction)
                {
                    // Fires onDelay once, as soon as delayActionTime real seconds have passed
                    // since spawn.
                    if (Time.realtimeSinceStartup - lifeTimerRealTime >= delayActionTime)
                    {
                        if (!delayActionIsExcuted)
                        {
                            delayActionIsExcuted = true;

                            if (onDelay != null)
                            {
                                onDelay();
                            }
                        }
                    }
                }

                // Only once: a pending hide keeps its timestamp until Update returns the effect.
                if (_hideTimeAtLastFrame == 0 && Time.realtimeSinceStartup - lifeTimerRealTime >= lifeTime)
                {
                    OnHide();

                    return;
                }
            }
            else
            {
                // 在lifeTimer执行
                if (delayAction)
                {
                    if (!delayActionIsExcuted)
                    {
                        // Scaled countdown; delayActionIsExcuted stops it after the single call.
                        delayActionTimer -= Time.deltaTime;
                        if (delayActionTimer <= 0)
                        {
                            delayActionIsExcuted = true;

                            if (onDelay != null)
                            {
                                onDelay();
                            }
                        }
                    }
                }

                // The check comes before the decrement, so with lifeTime 1 and frames of 0.5
                // seconds the hide starts on the third frame, when lifeTimer reads 0.
                if (lifeTimer <= 0)
                {
                    OnHide();
                    return;
                }

                lifeTimer = lifeTimer - Time.deltaTime;
            }
        }
    }

    protected void Update()
    {
        OnUpdate();

        if (isRealTime)
        {
            // Unscaled time since the previous frame; on the first frame it is measured from the
            // spawn timestamp.
            _deltaTime = Time.realtimeSinceStartup - _timeAtLastFrame;
            _timeAtLastFrame = Time.realtimeSinceStartup;

            if (haveParticleSystems)
            {
                for (int i = 0; i < particleSystems.Length; i++)
                {
                    // Advances each particle system by the real time that has elapsed, independent
                    // of the game's time scale.
                    particleSystems[i].Simulate(_deltaTime, false, false);
                }
            }

            // For example, delayHideTime 0.3 and maxFxLifeTime 1.2 remove the effect 1.5 real
            // seconds after OnHide; OnHideImmediate then clears isRealTime, so this runs only
            // once.
            if (_hideTimeAtLastFrame != 0 && Time.realtimeSinceStartup - _hideTimeAtLastFrame >= delayHideTime + maxFxLifeTime)
            {
                OnHideImmediate();
            }
        }
    }
}
