using UnityEngine;
using System;

// 붕괴 이벤트
[System.Serializable]
public class DungeonEventCollapse : DungeonEvent
{
    /// <summary>
    /// Cost of the collapse event.
    /// </summary>
    public int _repaireCost;        //! 복구 비용
}
