/*
 * A ScriptableObject asset that collects every DinosaurData asset into one list, together with an
 * identifying string.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "data_dinosaur_all", menuName = "DinosaurDataList")]
public class DinosaurDataList : ScriptableObject
{
    public List<DinosaurData> DinosaurDatas;
    public string DinosaurListID = "DinosaurDataList";
}
