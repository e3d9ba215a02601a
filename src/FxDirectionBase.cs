using UnityEngine;

/// <summary>
/// 带朝向的特效.
/// </summary>
public class FxDirectionBase : FxBase
{
    /// <summary>
    /// 生成特效.
    /// </summary>
    /// <param name="param"></param>
    public override void OnSpawn(params object[] param)
    {
        // param[0] gives the position, param[1] a Vector3 of euler angles applied after it.
        base.OnSpawn(param);

        gameObject.transform.eulerAngles = (Vector3)param[1];
    }
}
