/*
 * Sends a test guild medal value for the current user. Ack parses the reply and logs a failure,
 * without changing client state.
 */
using UnityEngine;

public class TestGuildMedalParamInput : WWWParamInput {
    /// <summary>
    /// The caller sets this before Req(), which leaves it as given.
    /// </summary>
    public int _medal;
}

public class TestGuildMedalParamOutput : WWWParamOutput {
}

public class WWWTestGuildMedal : WWWData {
    private string _baseURL = "test/testGuildMedal/";

    public TestGuildMedalParamInput _inputParam = new TestGuildMedalParamInput();
    public TestGuildMedalParamOutput _outputParam = new TestGuildMedalParamOutput();

    public WWWTestGuildMedal() : base() {
    }
    public override void Req() {
        // This is overwritten on every call with the current user from the global game data.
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
        _outputParam = JsonUtility.FromJson<TestGuildMedalParamOutput>(response);

        // Both paths return the same parsed object, so callers must read _result to tell the
        // outcome.
        if (_outputParam._result != STATE.STATE_SUCCESS) {
            Log.Error("response content error");
            return _outputParam;
        }
        return _outputParam;
    }
}
