/*
 * Sends a test guild boss level value for the current user. The reply is parsed and a failure is
 * logged, with no client state changed.
 */
using UnityEngine;

public class TestGuildBossLevelParamInput : WWWParamInput {
    /// <summary>
    /// The caller sets this before Req(); Req only overwrites _userId.
    /// </summary>
    public int _input;
}

public class TestGuildBossLevelParamOutput : WWWParamOutput {
}

public class WWWTestGuildBossLevel : WWWData {
    private string _baseURL = "test/testGuildBossLevel/";

    public TestGuildBossLevelParamInput _inputParam = new TestGuildBossLevelParamInput();
    public TestGuildBossLevelParamOutput _outputParam = new TestGuildBossLevelParamOutput();

    public WWWTestGuildBossLevel() : base() {
    }
    public override void Req() {
        // This is overwritten on each call with the current user from the global game data.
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
        _outputParam = JsonUtility.FromJson<TestGuildBossLevelParamOutput>(response);

        // The same parsed object returns on both paths, so callers must check _result themselves.
        if (_outputParam._result != STATE.STATE_SUCCESS) {
            Log.Error("response content error");
            return _outputParam;
        }
        return _outputParam;
    }
}
