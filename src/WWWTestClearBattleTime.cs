/*
 * Asks the server to clear battle wait times for the current user. On success it empties the local
 * list of waiting battle times to match. Neither the request nor the reply carries fields beyond
 * the inherited ones.
 */
using UnityEngine;

public class TestClearBattleTimeParamInput : WWWParamInput
{
}

public class TestClearBattleTimeParamOutput : WWWParamOutput
{
}

public class WWWTestClearBattleTime : WWWData
{
    private string _baseURL = "test/testClearBattleTime/";

    public TestClearBattleTimeParamInput _inputParam = new TestClearBattleTimeParamInput();
    public TestClearBattleTimeParamOutput _outputParam = new TestClearBattleTimeParamOutput();

    public WWWTestClearBattleTime() : base()
    {
    }

    public override void Req()
    {
        // The user id is the only value sent.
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
        _outputParam = JsonUtility.FromJson<TestClearBattleTimeParamOutput>(response);

        if (_outputParam._result != STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }


        // The local list is emptied directly instead of being refetched; on failure it is kept.
        Global.Instance.GetInventory().GetWaitBattleTimeList().Clear();

        return _outputParam;
    }
}
