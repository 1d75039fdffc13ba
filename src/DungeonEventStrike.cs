/*
 * Strike-type dungeon event carrying three monster ID slots.
 */
using UnityEngine;
using System;

// 파업 이벤트
[System.Serializable]
public class DungeonEventStrike : DungeonEvent
{
    public int _monster1Id;
    public int _monster2Id;
    public int _monster3Id;

}
