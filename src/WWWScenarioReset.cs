/*
 * Sends a scenario reset for the current user and, when the server reports success, removes that
 * scenario group from the local inventory. Req stamps the user id, builds the web format with Ack
 * as the reply handler and then calls the base request. Ack parses the reply and applies the
 * change. The group removed is the one echoed in the reply, not the input value.
 */
using UnityEngine;

public class ScenarioResetParamInput : WWWParamInput {
    /// <summary>
    /// The caller sets this before Req(), because Req only fills _userId.
    /// </summary>
    public int _group;
}

public class ScenarioResetParamOutput : WWWParamOutput {
    public int _group;
}

public class WWWScenarioReset : WWWData {
    private string _baseURL = "test/scenarioReset/";

    public ScenarioResetParamInput _inputParam = new ScenarioResetParamInput();
    public ScenarioResetParamOutput _outputParam = new ScenarioResetParamOutput();

    public WWWScenarioReset() : base() {
    }
    public override void Req() {
        _inputParam._userId = Global.Instance._GameData._userId;
        _webFormat = WebConnector.getWebFormat(_baseURL,
                                               _inputParam,
                                               Ack,
                                               true,
                                               3,
                                               true,
                                               string.Empty);
        base.Req();
    }

    public WWWParamOutput Ack(string response) {
        _outputParam = JsonUtility.FromJson<ScenarioResetParamOutput>(response);

        // On failure the inventory is left untouched, and the failed reply is still returned.
        if (_outputParam._result != STATE.STATE_SUCCESS) {
            Log.Error("response content error");
            return _outputParam;
        }

        //스테이지 리셋 성공했을경우
        Global.Instance.GetInventory().RemoveScenario(_outputParam._group);

        return _outputParam;
    }
}
