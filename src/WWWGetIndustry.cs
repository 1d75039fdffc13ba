/*
 * Loads the user's industry list and stores it in the global inventory. Req sends only the
 * inherited user id. Ack ignores failed results and otherwise passes the parsed list to
 * setIndustryListData.
 */
using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// No extra fields, so the request carries only the inherited user id.
/// </summary>
public class GetIndustryParamInput : WWWParamInput
{
}

public class GetIndustryParamOutput : WWWParamOutput
{
    public List<GetIndustryPramOutPutData> _listData = new List<GetIndustryPramOutPutData>();
}

[Serializable]
public class GetIndustryPramOutPutData
{
    public int _industryIdx;
    /// <summary>
    /// Byte flags and levels as sent by the server; they are passed to the inventory unchanged.
    /// </summary>
    public byte _isEnable;
    public byte _level;
}
    
public class WWWGetIndustry : WWWData
{
    private string _baseURL = "content/industry/getIndustry/";
    public GetIndustryParamInput _inputParam = new GetIndustryParamInput();
    public GetIndustryParamOutput _outputParam = new GetIndustryParamOutput();

    public WWWGetIndustry() { }

    public override void Req()
    {
        _inputParam._userId = Global.Instance._GameData._userId;
        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {
        // Parsed with Unity's JsonUtility into a fresh output object.
        _outputParam = UnityEngine.JsonUtility.FromJson<GetIndustryParamOutput>(response);

        if (_outputParam._result != WWWData.STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        // Runs only on success, so a failed call leaves the stored industry list as it was.
        Global.Instance._GameData._inventory.setIndustryListData(_outputParam._listData);
        return _outputParam;
    }
}
