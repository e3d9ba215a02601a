/*
 * A ScriptableObject asset describing one map: its id, its name, parallel arrays of card ids and
 * counts, and a reward card id.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "data_map_", menuName = "MapData")]
public class MapData : ScriptableObject
{
    [Header("ID")]
    public int Id;
    [Header("名称")]
    public string Name;
    [Header("卡牌Id")]
    public int[] CardId;
    [Header("卡牌数量")]
    public int[] CardCount;
    [Header("奖励卡牌Id")]
    public int RewardCardId;
}
