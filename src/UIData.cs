/*
 * Holds inspector-assigned UI materials, sprites and effect prefabs in a ScriptableObject asset,
 * created from the UIData menu entry with the default file name data_ui.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "data_ui", menuName = "UIData")]
[System.Serializable]
public class UIData : ScriptableObject
{
    /// <summary>
    /// Header text only labels the field in the inspector and has no effect at runtime.
    /// </summary>
    [Header("UI灰色材质")]
    public Material Mat_UI_DisableState;
    [Header("卡背")]
    public Sprite UI_CardBack;
    /// <summary>
    /// Array fields carry no length check here; callers receive the elements in the order set in
    /// the inspector.
    /// </summary>
    [Header("头像")]
    public Sprite[] UI_Head;
    [Header("签到领取")]
    public Sprite UI_SignIn_Text_Gain;
    [Header("签到广告领取")]
    public Sprite UI_SignIn_Text_Gain_Ad;
    [Header("签到已领取")]
    public Sprite UI_SignIn_Text_Gained;
    [Header("卡牌槽位")]
    public Sprite[] UI_Card_Slot;
    [Header("技能名称")]
    public Sprite[] UI_SkillName;
    [Header("5倍奖励")]
    public Sprite UI_Reward_5Times;
    [Header("10倍奖励")]
    public Sprite UI_Reward_10Times;
    [Header("对战对手难度")]
    public Sprite[] UI_Battle_Diffculty;
    [Header("卡包背景")]
    public Sprite[] UI_Package_Bg;
    [Header("卡包碎片")]
    public Sprite[] UI_Package_Piece;

    /// <summary>
    /// The last three fields reference GameObject prefabs rather than sprites, and are assigned in
    /// the inspector like the rest.
    /// </summary>
    [Header("UITips")]
    public GameObject Fx_Tips;

    [Header("Reward")]
    public GameObject Fx_Reward;

    [Header("Tap")]
    public GameObject Fx_Tap;
}
