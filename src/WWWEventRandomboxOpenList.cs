/*
 * Fetches the list of event random boxes already opened and replaces the cached open list with it,
 * keyed by box id, after converting each entry's open time.
 */
using UnityEngine;
using System.Collections.Generic;

//--------------------------------------------------------------------
public class EventRandomboxOpenListParamInput : WWWParamInput
{
}

public class EventRandomboxOpenListParamOutput : WWWParamOutput
{
    public List<RandomboxEventPramOutPutData> _list = new List<RandomboxEventPramOutPutData>();
}

/// <summary>
/// Marked serializable so JsonUtility can fill the nested list entries; JsonUtility does not read a
/// DateTime, so only _openTimeDouble arrives from the response and _openTime is derived from it on
/// the client.
/// </summary>
[System.Serializable]
public class RandomboxEventPramOutPutData
{
    public int _boxId;
    public System.DateTime _openTime;
    public double _openTimeDouble;
}

//--------------------------------------------------------------------
public class WWWEventRandomboxOpenList : WWWData
{
    string _baseURL = "content/Event/EventRandomboxOpenList/";

    // sending	
    public EventRandomboxOpenListParamInput _inputParam = new EventRandomboxOpenListParamInput();
    // recieve
    public EventRandomboxOpenListParamOutput _outputParam = new EventRandomboxOpenListParamOutput();

    //--------------------------------------------------------------------
    public WWWEventRandomboxOpenList() { }

    //--------------------------------------------------------------------
    public override void Req()
    {
        _inputParam._userId = Global.Instance._GameData._userId;
        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack, false, 3, true);

        base.Req();
    }

    //--------------------------------------------------------------------
    public WWWParamOutput Ack(string res)
    {
        _outputParam = JsonUtility.FromJson<EventRandomboxOpenListParamOutput>(res);

        if (_outputParam._result != STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        // On success the cache is cleared first, so boxes missing from this response are forgotten
        // and an empty list leaves it empty; a failure result leaves the cache as it was.
        Global.Instance._GameData._randomboxEventOpenList.Clear();
        foreach (var iter in _outputParam._list)
        {
            iter._openTime = Util.gettimeof64bit(iter._openTimeDouble);
            Global.Instance._GameData._randomboxEventOpenList.Add(iter._boxId, iter);
        }

        return _outputParam;
    }
}
