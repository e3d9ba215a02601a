/*
 * A ScriptableObject asset that lists every MapData asset, with an identifying string.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "data_map_all", menuName = "MapDataList")]
public class MapDataList : ScriptableObject
{
    public List<MapData> MapDatas;
    public string MapListID = "MapDataList";
}
