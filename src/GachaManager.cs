/*
 * Holds gacha groups and combine settings in dictionaries keyed by _idx. The Set methods replace
 * or merge entries, and the getters read them. GetGachaCombine picks the combine for a grade whose
 * time window covers the current time.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class GachaManager
{

    private Dictionary<int, GachaGroup> _gachaGroupList = new Dictionary<int, GachaGroup>();
    private Dictionary<int, GachaCombine> _gachaCombineList = new Dictionary<int, GachaCombine>();

	public GachaManager()
	{

	}

    /// <summary>
    /// With isClear false the list is merged into the existing entries. Null entries and any _idx
    /// below 1 are skipped, and an existing key is replaced, so later entries win.
    /// </summary>
    public void SetGachaGroupList(List<GachaGroup> list, bool isClear = true)
    {
        if (isClear)
        {
            _gachaGroupList.Clear();
        }

        for (int i = 0; i < list.Count; i++)
        {
            GachaGroup gachaGroup = list[i];
            if (gachaGroup == null || gachaGroup._idx < 1)
            {
                continue;
            }
            if (_gachaGroupList.ContainsKey(gachaGroup._idx))
            {
                _gachaGroupList.Remove(gachaGroup._idx);
            }
            _gachaGroupList.Add(gachaGroup._idx, gachaGroup);
        }
    }

    /// <summary>
    /// Uses the same clear, skip and replace rules as SetGachaGroupList.
    /// </summary>
    public void SetGachaCombineList(List<GachaCombine> list, bool isClear = true)
    {
        if (isClear)
        {
            _gachaCombineList.Clear();
        }

        for (int i = 0; i < list.Count; i++)
        {
            GachaCombine gachaCombine = list[i];
            if (gachaCombine == null || gachaCombine._idx < 1)
            {
                continue;
            }
            if (_gachaCombineList.ContainsKey(gachaCombine._idx))
            {
                _gachaCombineList.Remove(gachaCombine._idx);
            }
            _gachaCombineList.Add(gachaCombine._idx, gachaCombine);
        }
    }

    public List<GachaGroup> GetGachaList()
    {
        // Both list getters build a new list on each call, holding the stored group objects.
        return new List<GachaGroup>(_gachaGroupList.Values);
    }

    /// <summary>
    /// ガチャリストの取得
    /// </summary>
    /// <returns></returns>
    public List<GachaGroup> GetFreeGachaList()
    {
        return _gachaGroupList.Values.ToList();
    }

    public GachaGroup GetGachaGroup(int gachaIdx)
    {
        GachaGroup gaGroup = null;
        // TryGetValue leaves gaGroup null when the index is unknown.
        _gachaGroupList.TryGetValue(gachaIdx, out gaGroup);
        return gaGroup;
    }

    /// <summary>
    /// Scans every combine. A combine qualifies when its grade matches and its window, with both
    /// ends inclusive, contains the current UTC time shifted forward nine hours. If several
    /// qualify, the last one in enumeration order is returned; if none does, null is returned.
    /// </summary>
    public GachaCombine GetGachaCombine(int jobGrade)
    {
        GachaCombine gaCombine = null;
        foreach (GachaCombine bCb in _gachaCombineList.Values)
        {
            if (bCb._grade.Equals(jobGrade))
            {
                // Each check parses the start and end strings again and reads the clock twice.
                if (bCb._startTime <= DateTime.UtcNow.AddHours(9) && bCb._endTime >= DateTime.UtcNow.AddHours(9))
                {
                    gaCombine = bCb;
                }
            }
        }
        return gaCombine;
    }
}
