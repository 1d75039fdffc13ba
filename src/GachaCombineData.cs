/*
 * Serializable records for gacha entries and gacha combine settings. Copy on GachaData creates a
 * new object, and Copy on GachaCombine also gives the copy its own GachaData list, filled through
 * GachaData.Copy.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class GachaData
{
    public int _idx = 0;
    public int _groupId = 0;
    public int _characterId = 0;
    public int _characterSeed = 0;
    public List<int> _gradeSeed = new List<int>();
    public bool _pickUp = false;


    public GachaData Copy()
    {
        GachaData data = new GachaData();

        data._idx = _idx;
        data._groupId = _groupId;
        data._characterId = _characterId;
        data._characterSeed = _characterSeed;
        // AddRange fills the new object's own list, so the two objects do not share the seed list.
        data._gradeSeed.AddRange(_gradeSeed);

        return data;
    }
}

[Serializable]
public class GachaCombine
{
    public int _idx = 0;
    public int _grade = 0;
    public int _needSlot = 0;
    public int _gachaGroupID = 0;

    public string _desc;
    public string _descJpn;
    public string _descEng;
    public string _descChn;

    public List<GachaData> _gachaDataList = new List<GachaData>();

    public int _changeId = 0;

    public string _strStartTime;
    public string _strEndTime;
    /// <summary>
    /// Both properties parse their string on every read, giving DateTime.MinValue for null and
    /// throwing FormatException each time the text cannot be parsed.
    /// </summary>
    public DateTime _startTime { get { return Convert.ToDateTime(_strStartTime); } }
    public DateTime _endTime { get { return Convert.ToDateTime(_strEndTime); } }

    public GachaCombine Copy()
    {
        GachaCombine data = new GachaCombine();

        data._idx = _idx;
        data._grade = _grade;
        data._needSlot = _needSlot;
        data._gachaGroupID = _gachaGroupID;
        data._desc = _desc;
        data._descJpn = _descJpn;
        data._descEng = _descEng;
        data._descChn = _descChn;
        data._changeId = _changeId;

        data._strStartTime = _strStartTime;
        data._strEndTime = _strEndTime;

        // Each entry goes through GachaData.Copy instead of sharing references.
        foreach (GachaData param in _gachaDataList)
        {
            data._gachaDataList.Add(param.Copy());
        }

        return data;
    }
}
