/*
 * Sends a test sanctum change for a world and registers each new essence returned in the reply
 * with the inventory. Req stamps the user id and registers Ack. Ack parses the reply and applies
 * it only on success.
 */
using System.Collections.Generic;
using UnityEngine;

public class TestAttachSanctumParamInput : WWWParamInput {
    /// <summary>
    /// This is sent alongside the inherited _userId; the caller fills it and _worldId before Req().
    /// </summary>
    public string _userkey;
    public int _worldId;
}

public class TestAttachSanctumParamOutput : WWWParamOutput
{
    public List<NewEssenceData> _newEssenceDataList = new List<NewEssenceData>();
}

public class WWWTestAttachSanctum : WWWData
{
    private string _baseURL = "test/testAttachSanctumChange/";

    public TestAttachSanctumParamInput _inputParam = new TestAttachSanctumParamInput();
    public TestAttachSanctumParamOutput _outputParam = new TestAttachSanctumParamOutput();

    public WWWTestAttachSanctum() : base()
    {
    }

    public override void Req()
    {
        _inputParam._userId = Global.Instance._GameData._userId;
        _webFormat = WebConnector.getWebFormat(_baseURL,
                                               _inputParam,
                                               Ack,
                                               false,
                                               3,
                                               true,
                                               string.Empty);
        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<TestAttachSanctumParamOutput>(response);

        // A failed result skips all essence updates.
        if (_outputParam._result != STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        // Each essence is handed over with its own SetNewEssence call, so an empty list changes
        // nothing.
        foreach (NewEssenceData data in _outputParam._newEssenceDataList)
        {
            Global.Instance.GetInventory().SetNewEssence(data);
        }

        return _outputParam;
    }
}
