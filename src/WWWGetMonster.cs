/*
 * Loads the user's monster list, converts each first-met timestamp to a DateTime and stores the
 * list in the inventory. Req sends only the user id. Ack does the timestamp conversion before
 * calling setMonsterListData, so the inventory receives filled _firstmetTime values.
 */
using System;
using System.Collections.Generic;
using LitJson;

public class GetMonsterParamInput : WWWParamInput
{
}

public class GetMonsterParamOutput : WWWParamOutput
{
    public List<GetMonsterPramOutPutData> _listData = new List<GetMonsterPramOutPutData>();
}

[Serializable]
public class GetMonsterPramOutPutData
{
    public long _idx;
    public int _monsterId;
    public int _conditionId;
    public byte _enchantLevel;
    /// <summary>
    /// Derived by Ack from _firstmetTimeDouble; not read from the response.
    /// </summary>
    public DateTime _firstmetTime;
    /// <summary>
    /// Milliseconds since 1970-01-01 as sent by the server.
    /// </summary>
    public double _firstmetTimeDouble;
    public byte _skill1EnchantLevel;
    public byte _skill2EnchantLevel;
    public byte _skill3EnchantLevel;
    public byte _skill4EnchantLevel;
    public byte _skill5EnchantLevel;
    public bool _isLock;
}

public class WWWGetMonster : WWWData
{
    private string _baseURL = "content/monster/getMonster/";
    public GetMonsterParamInput _inputParam = new GetMonsterParamInput();
    public GetMonsterParamOutput _outputParam = new GetMonsterParamOutput();

    public WWWGetMonster() { }

    public override void Req()
    {
        _inputParam._userId = Global.Instance._GameData._userId;
        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {
        // Parsed with JsonUtility; on failure nothing is converted or stored.
        _outputParam = UnityEngine.JsonUtility.FromJson<GetMonsterParamOutput>(response);

        if (_outputParam._result != WWWData.STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        foreach (GetMonsterPramOutPutData tmpData in _outputParam._listData)
        {
            // For example, 86400000 gives 1970-01-02, while 0 or any value below 1 gives
            // DateTime.MinValue, which stands for no first-met time.
            tmpData._firstmetTime = (tmpData._firstmetTimeDouble < 1) ? DateTime.MinValue : new DateTime(1970, 1, 1).AddMilliseconds(tmpData._firstmetTimeDouble);
        }

        // Called only after every entry has its DateTime set; the second argument is passed as
        // true.
        Global.Instance._GameData._inventory.setMonsterListData(_outputParam._listData, true);
        return _outputParam;
    }
}
