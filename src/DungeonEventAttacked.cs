/*
 * Attack-type dungeon event with five monster ID slots, the first being the boss.
 */
using UnityEngine;
using System;

// 공격 이벤트
[System.Serializable]
public class DungeonEventAttacked : DungeonEvent
{
    public int _monster1Id; // 보스몬스터
    public int _monster2Id;
    public int _monster3Id;
    public int _monster4Id;
    public int _monster5Id;
    
}
