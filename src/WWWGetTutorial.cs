/*
 * Loads the IDs of the tutorials the user has and adds each one to the inventory. Req stamps the
 * user ID and registers Ack. Ack parses the JSON reply and adds IDs only when _result is success.
 */
using UnityEngine;

using System.Collections.Generic;


public class GetTutorialParamInput : WWWParamInput
{

}

public class GetTutorialParamOutput : WWWParamOutput
{
    public List<int> _tutorialData = new List<int>();
}

public class WWWGetTutorial : WWWData
{
    private string _baseURL = "content/account/getTutorial/";

    public GetTutorialParamInput _inputParam = new GetTutorialParamInput();
    public GetTutorialParamOutput _outputParam = new GetTutorialParamOutput();
    
    public override void Req()
	{
        _inputParam._userId = Global.Instance._GameData._userId;
        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
        
        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<GetTutorialParamOutput>(response);

        if (STATE.STATE_SUCCESS != _outputParam._result)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        // One AddTutorial call per ID, in reply order. An empty list adds nothing.
        foreach (int id in _outputParam._tutorialData)
        {
            Global.Instance.GetInventory().AddTutorial(id);            
        }

        return _outputParam;
    }       
}
