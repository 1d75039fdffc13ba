/*
 * Submits a new industry setup and replaces the local industry state with the server's. On success
 * Ack stores the returned industry point total and list. It then rescans the world and queues a
 * dungeon fetch, since dungeons may depend on industries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class IndustryChangeParamInput : WWWParamInput
{   
    public int _industryPoint;

    /// <summary>
    /// The input list shares its entry type with the reply, so the client sends the full list it
    /// wants.
    /// </summary>
    public List<IndustryChangePramOutPutData> _listData = new List<IndustryChangePramOutPutData>();
}

public class IndustryChangeParamOutput : WWWParamOutput
{   
    public int _industryPoint;

    public List<IndustryChangePramOutPutData> _listData = new List<IndustryChangePramOutPutData>();
}

/// <summary>
/// Marked Serializable so JsonUtility can read the list entries.
/// </summary>
[Serializable]
public class IndustryChangePramOutPutData
{
    public int _industryIdx;

    /// <summary>
    /// Enable flag carried as a byte rather than a bool.
    /// </summary>
    public byte _isEnable;

    public byte _level;
}

public class WWWIndustryChange : WWWData
{
    private string _baseURL = "content/industry/industryChange/";
   
    public IndustryChangeParamInput _inputParam = new IndustryChangeParamInput();
    public IndustryChangeParamOutput _outputParam = new IndustryChangeParamOutput();
    
	public WWWIndustryChange()
	{

	}

	public override void Req()
	{
        _inputParam._userId = Global.Instance._GameData._userId;

        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

        base.Req();
	}

    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<IndustryChangeParamOutput>(response);
        
        if(_outputParam._result != WWWData.STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }


        // Both values are overwritten with the server's copy, not merged.
        Global.Instance._GameData._industryPoint = _outputParam._industryPoint;
        Global.Instance._GameData._inventory.setIndustryListData(_outputParam._listData);

        WorldScene.SearchWorldChange();

        // Dungeons are fetched again after the industry change.
        WWWGetDungeon web = WebConnector.Instance.Add<WWWGetDungeon>();
        web.Req();

        return _outputParam;
    } 
}
