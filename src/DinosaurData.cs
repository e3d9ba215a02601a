/*
 * A ScriptableObject asset describing one dinosaur card. It holds the card's id, name, form, skill
 * data, quality label and index, attack and defence, and its card sprite, with each field grouped
 * under an inspector header.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "data_dinosaur_", menuName = "DinosaurData")]
public class DinosaurData : ScriptableObject
{
    [Header("ID")]
    public int Id;
    [Header("名称")]
    public string Name;
    [Header("形态")]
    public string Form;
    [Header("技能")]
    public string Skill;
    [Header("技能类型")]
    public int SkillType;
    [Header("技能图片")]
    public int[] SkillImage;
    [Header("品质")]
    public string Quality;
    [Header("品质索引")]
    public int QualityNumber;
    [Header("攻击力")]
    public int Attack;
    [Header("防御力")]
    public int Defence;
    [Header("卡牌")]
    public Sprite Card;
}
