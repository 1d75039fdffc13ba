/*
 * Serializable record pairing a design id and an index with a count.
 */
using UnityEngine;

[System.Serializable]
public class BattleCharacterBonusData
{
    public int _designId;
    public long _idx;
    public int _count;
}
