/*
 * Sends a test guild boss time request that carries only the current user id. Ack parses the
 * reply, logs a failure and leaves client state unchanged.
 */
using UnityEngine;

public class TestGuildBossTimeParamInput : WWWParamInput {
}

public class TestGuildBossTimeParamOutput : WWWParamOutput {
}

public class WWWTestGuildBossTime : WWWData {
    /// <summary>
    /// This endpoint path is passed to getWebFormat together with the input and Ack.
    /// </summary>
    private string _baseURL = "test/testGuildBossTime/";

    public TestGuildBossTimeParamInput _inputParam = new TestGuildBossTimeParamInput();
    public TestGuildBossTimeParamOutput _outputParam = new TestGuildBossTimeParamOutput();

    public WWWTestGuildBossTime() : base() {
    }
    public override void Req() {
        // The user id is the only value sent, and it is read again on every call.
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
        _outputParam = JsonUtility.FromJson<TestGuildBossTimeParamOutput>(response);

        // Failure and success both return the parsed reply, so callers check _result.
        if (_outputParam._result != STATE.STATE_SUCCESS) {
            Log.Error("response content error");
            return _outputParam;
        }

        return _outputParam;
    }
}
