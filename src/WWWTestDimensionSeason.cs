/*
 * Sends test dimension season values for the current user. Ack only parses the reply and logs a
 * failure, leaving all client state alone.
 */
using UnityEngine;

public class TestDimensionSeasonParamInput : WWWParamInput {
    /// <summary>
    /// The caller sets this, along with _level and _floor, before Req().
    /// </summary>
    public int _dimensionId;
    /// <summary>
    /// This is a byte, so the level range is 0 to 255.
    /// </summary>
    public byte _level;
    /// <summary>
    /// This is a short, so the floor range is -32,768 to 32,767.
    /// </summary>
    public short _floor;
}

public class TestDimensionSeasonParamOutput : WWWParamOutput {
}

public class WWWTestDimensionSeason : WWWData {
    private string _baseURL = "test/TestDimensionSeason/";

    public TestDimensionSeasonParamInput _inputParam = new TestDimensionSeasonParamInput();
    public TestDimensionSeasonParamOutput _outputParam = new TestDimensionSeasonParamOutput();

    public WWWTestDimensionSeason() : base() {
    }
    public override void Req() {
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
        _outputParam = JsonUtility.FromJson<TestDimensionSeasonParamOutput>(response);

        // Both branches return the same parsed object, so the caller reads _result to tell success
        // from failure.
        if (_outputParam._result != STATE.STATE_SUCCESS) {
            Log.Error("response content error");
            return _outputParam;
        }

        return _outputParam;
    }
}
