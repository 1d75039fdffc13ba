/*
 * Loads the active monster events and rebuilds the global event collection keyed by world id. Req
 * sends only the user id. Ack clears the collection and then writes each received event under its
 * world id.
 */
using System;
using System.Collections.Generic;
using LitJson;

public class WWWGetMonsterEventParamInput : WWWParamInput
{
}

public class WWWGetMonsterEventParamOutput : WWWParamOutput
{
    public List<MonsterEventData> _monsterEventList = new List<MonsterEventData>();
}

[Serializable]
public class MonsterEventData
{
    /// <summary>
    /// One event entry; _worldId is used as its key in the global collection.
    /// </summary>
    public long _idx;
    public int _worldId;
    public int _eventId;
}

public class WWWGetMonsterEvent : WWWData
{
    private string _baseURL = "content/world/getMonsterEvent/";
    public WWWGetMonsterEventParamInput _inputParam = new WWWGetMonsterEventParamInput();
    public WWWGetMonsterEventParamOutput _outputParam = new WWWGetMonsterEventParamOutput();

    public WWWGetMonsterEvent() { }

    public override void Req()
    {
        _inputParam._userId = Global.Instance._GameData._userId;
        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {
        // No result check comes between parsing and clearing, so the global collection is rebuilt
        // from whatever list this response holds.
        _outputParam = UnityEngine.JsonUtility.FromJson<WWWGetMonsterEventParamOutput>(response);

        // Cleared first, so events absent from this response no longer remain.
        Global.Instance._GameData._monsterEventList.Clear();

        foreach (MonsterEventData tmpData in _outputParam._monsterEventList)
        {
            // Indexed assignment: two entries with the same world id leave only the later one
            // stored.
            Global.Instance._GameData._monsterEventList[tmpData._worldId] = tmpData;
        }

        return _outputParam;
    }
}
