/*
 * Fetches the current user's scenario IDs and records each one in the inventory. Req puts the user
 * ID into the input and builds the web request with Ack as its callback, then calls base.Req().
 * Ack parses the JSON reply and adds every listed ID, but only when _result is success.
 */
using UnityEngine;

using System.Collections.Generic;

public class GetScenarioParamInput : WWWParamInput
{
    public int _scenarioID;
}

public class GetScenarioParamOutput : WWWParamOutput
{
    public List<int> _scenarioList = new List<int>();
}

public class WWWGetScenario : WWWData
{
	private string _baseURL = "content/scenario/getScenario/";

    public GetScenarioParamInput _inputParam = new GetScenarioParamInput();
    public GetScenarioParamOutput _outputParam = new GetScenarioParamOutput();
    
    public override void Req()
	{
        _inputParam._userId = Global.Instance._GameData._userId;
        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<GetScenarioParamOutput>(response);

        // On a failed result nothing is added to the inventory; the parsed output is still
        // returned so the caller can read _result.
        if (STATE.STATE_SUCCESS != _outputParam._result)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        foreach (int id in _outputParam._scenarioList)
            Global.Instance.GetInventory().AddScenario(id);

        return _outputParam;
    }       
}
