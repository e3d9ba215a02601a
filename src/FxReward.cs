/*
 * A reward effect: it resets its scaled life, parents itself under the effect root and plays the
 * reward sound, and it takes no parameters.
 */
using UnityEngine;

public class FxReward : FxBase
{
    public override void OnSpawn(params object[] param)
    {
        lifeTimer = lifeTime;

        transform.AddChild_ClearAll(FxManager.Get().fxRoot);

        SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_Reward, false);
    }
}
