/*
 * Loads the user's town building slots and passes them to the inventory. Req stamps the user ID
 * and registers Ack. Ack parses the JSON reply and calls setTownListData only when _result is
 * success; otherwise it logs and returns the parsed output.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

public class GetTownParamInput : WWWParamInput
{    
}

public class GetTownParamOutput : WWWParamOutput
{
    public List<GetTownPramOutPutData> _listData = new List<GetTownPramOutPutData>();    
}

/// <summary>
/// One building slot; [Serializable] lets JsonUtility fill it inside _listData, and a slot with
/// _idx 0 is still in the list.
/// </summary>
[Serializable]
public class GetTownPramOutPutData
{      
    public long _idx;               //슬롯 고유 키 0(슬롯 비어있음)    
    public short _slot;              // 슬롯 번호
    public int _facilityId;         // 건물 ID
    public short _level;             // 건물레벨   
    public byte _direction;          // 건물방향
    public short _type;              // 재화종류
    /// <summary>
    /// JsonUtility does not fill DateTime fields, so _time keeps its default after parsing; the
    /// time that parsing can set arrives in _timeDouble.
    /// </summary>
    public DateTime _time;
    public double _timeDouble;
    public long _value;
    public bool _isUpdate;
    
    public long _period; // 주기
    public long _profit; // 수익률
    public bool _isEnable; // 사용 가능 여부

    public long _afterPeriod; // 주기
    public long _addProfit; // 수익률
    public bool _afterIsEnable; // 사용 가능 여부

}

public class WWWGetTown : WWWData
{
	private string _baseURL = "content/world/getTown/";

    public GetTownParamInput _inputParam = new GetTownParamInput();
    public GetTownParamOutput _outputParam = new GetTownParamOutput();
    
    public override void Req()
	{
        _inputParam._userId = Global.Instance._GameData._userId;

        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
        
        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<GetTownParamOutput>(response);

        if ( STATE.STATE_SUCCESS != _outputParam._result )
        {
            Log.Error("response content error");
            return _outputParam;
        }

        // This goes through _GameData._inventory directly, while most other requests use
        // Global.Instance.GetInventory().
        Global.Instance._GameData._inventory.setTownListData(_outputParam._listData);

        return _outputParam;
    }       
}
