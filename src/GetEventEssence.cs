/*
 * Fetches event essence data for a list of indices, stores it in the inventory and refreshes each
 * affected world while a world scene is open. Req fills in the user id and queues the call. Ack
 * checks the result, hands the whole list to SetEventEssenceList, then updates the state of each
 * returned essence whose world can be found. isIndicator reports the caller-set flag.
 */
using UnityEngine;
using System.Collections.Generic;


public class GetEventEssenceParamInput : WWWParamInput
{
    public List<long> _eventEssenceIdxList = new List<long>();
}

public class GetEventEssenceParamOutput : WWWParamOutput
{
    public List<long> _eventEssenceIdxList = new List<long>();
    public List<NewEssenceData> _eventEssenceDataList = new List<NewEssenceData>();
}

public class WWWGetEventEssence : WWWData
{
    /// <summary>
    /// Off by default. Set it before Req so that isIndicator reports true.
    /// </summary>
    public bool isCreateIndicator = false;

    string _baseURL = "content/eventEssence/getEventEssence/";
    public GetEventEssenceParamInput _inputParam = new GetEventEssenceParamInput();
    public GetEventEssenceParamOutput _outputParam = new GetEventEssenceParamOutput();
    public WWWGetEventEssence()
    {
    }

    override public void Req()
    {
        _inputParam._userId = Global.Instance._GameData._userId;
        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, new WebConnector.WebResult(Ack), false, 3, true, string.Empty);
        base.Req();
    }
    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<GetEventEssenceParamOutput>(response);

        // Check Response Result
        if (_outputParam._result != STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        Global.Instance.GetInventory().SetEventEssenceList(_outputParam._eventEssenceDataList);
        // The list is stored before the scene check, so the data is kept even outside the world
        // scene.
        WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
        if (null != worldScene)
        {
            WorldManager worldManager = worldScene.GetWorldManager();
            if (null != worldManager)
            {
                foreach (NewEssenceData essenceData in _outputParam._eventEssenceDataList)
                {
                    World essenceWorld = Global.Instance.GetInventory().GetWorldByEventEssenceIdx(essenceData._idx);
                    // Essences without a matching world are skipped rather than ending the loop.
                    if (null == essenceWorld) continue;
                    worldManager.UpdateWorldEventEssenceState(essenceWorld._worldId);
                }
            }
        }

        return _outputParam;
    }

    override public bool isIndicator()
    {
        return isCreateIndicator;
    }
}
