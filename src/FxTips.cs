/*
 * A floating tip message. Awake caches the DOTween animations on the child "root" and the Text at
 * "root/text". Awake does not call base.Awake, so no particle systems are collected. Each spawn
 * restarts the animations and picks the text and colour from the TipsType passed in param[0].
 */
using UnityEngine;
using UnityEngine.UI;

public class FxTips : FxBase
{
    private DG.Tweening.DOTweenAnimation[] animations;
    private Text content;

    public override void Awake()
    {
        Transform root = transform.Find("root");

        animations = root.GetComponents<DG.Tweening.DOTweenAnimation>();
        content = root.Find("text").GetComponent<Text>();
    }

    public override void OnSpawn(params object[] param)
    {
        lifeTimer = lifeTime;

        transform.AddChild_ClearAll(FxManager.Get().fxRoot);

        for (int i = 0; i < animations.Length; i++)
        {
            animations[i].DORestart(false);
        }

        // param[0] must be a boxed TipsType; a type with no case here leaves the previous text and
        // colour in place.
        TipsType tipsType = (TipsType)param[0];

        switch (tipsType)
        {
            case TipsType.TipsType_DiamondIsNotEnough:
                content.text = "钻石不足!";
                content.color = UIConstants.Color_Tips_DiamondIsNotEnough;
                break;

            case TipsType.TipsType_PurchaseSuccess:
                content.text = "购买成功!";
                content.color = UIConstants.Color_Tips_PurchaseSuccess;
                break;

            // This case reuses the diamond warning colour, and the BestSlot case reuses the
            // purchase colour.
            case TipsType.TipsType_TodayIsNotSignInDay:
                content.text = "未到领取时间!";
                content.color = UIConstants.Color_Tips_DiamondIsNotEnough;
                break;

            case TipsType.TipsType_BestSlot:
                content.text = "已替换至最强!";
                content.color = UIConstants.Color_Tips_PurchaseSuccess;
                break;
        }
    }
}
