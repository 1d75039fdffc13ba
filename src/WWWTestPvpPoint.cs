/*
 * Sends a test PvP point value for the current user. Ack parses the reply and logs a failure,
 * changing no client state.
 */
using UnityEngine;

public class TestPvpPointParamInput : WWWParamInput {
    /// <summary>
    /// The caller sets this before Req(); only _userId is filled by Req.
    /// </summary>
    public int _input;
}

public class TestPvpPointParamOutput : WWWParamOutput {
}

public class WWWTestPvpPoint : WWWData {
    /// <summary>
    /// This endpoint path is passed to getWebFormat together with the input and Ack.
    /// </summary>
    private string _baseURL = "test/testPvpPoint/";

    public TestPvpPointParamInput _inputParam = new TestPvpPointParamInput();
    public TestPvpPointParamOutput _outputParam = new TestPvpPointParamOutput();

    public WWWTestPvpPoint() : base() {
    }
    public override void Req() {
        // This is taken from the global game data on every call.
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
        _outputParam = JsonUtility.FromJson<TestPvpPointParamOutput>(response);

        // Both paths return the parsed reply, so callers check _result.
        if (_outputParam._result != STATE.STATE_SUCCESS) {
            Log.Error("response content error");
            return _outputParam;
        }
        return _outputParam;
    }
}
