/*
 * Sends a test guild boss rage request that carries only the current user id. Ack parses the
 * reply, logs a failure and changes no client state.
 */
using UnityEngine;

public class TestGuildBossRageParamInput : WWWParamInput {
}

public class TestGuildBossRageParamOutput : WWWParamOutput {
}

public class WWWTestGuildBossRage : WWWData {
    /// <summary>
    /// This endpoint path is passed to getWebFormat together with the input and Ack.
    /// </summary>
    private string _baseURL = "test/testGuildBossRage/";

    public TestGuildBossRageParamInput _inputParam = new TestGuildBossRageParamInput();
    public TestGuildBossRageParamOutput _outputParam = new TestGuildBossRageParamOutput();

    public WWWTestGuildBossRage() : base() {
    }
    public override void Req() {
        // The user id is the only value sent, and it is taken fresh on each call.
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

    public WWWParamOutput Ack(string response) {
        _outputParam = JsonUtility.FromJson<TestGuildBossRageParamOutput>(response);

        // Both paths return the parsed reply, so callers decide from _result.
        if (_outputParam._result != STATE.STATE_SUCCESS) {
            Log.Error("response content error");
            return _outputParam;
        }
        return _outputParam;
    }
}
