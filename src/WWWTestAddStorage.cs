/*
 * Asks the server to put a test item into storage. On success it starts a fresh storage fetch
 * rather than updating anything from this reply.
 */
using UnityEngine;

public class TestAddStorageParamInput : WWWParamInput {
    public int _itemId;
    public int _itemCount;
    /// <summary>
    /// The caller sets the item id, count, remaining hours and mailbox id before Req().
    /// </summary>
    public int _remainHour;
    public int _mailBoxId;
}

public class TestAddStorageParamOutput : WWWParamOutput {
}

public class WWWTestAddStorage : WWWData {
    private string _baseURL = "test/testAddStorage/";

    public TestAddStorageParamInput _inputParam = new TestAddStorageParamInput();
    public TestAddStorageParamOutput _outputParam = new TestAddStorageParamOutput();

    public WWWTestAddStorage() : base() {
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
        _outputParam = JsonUtility.FromJson<TestAddStorageParamOutput>(response);

        // On failure no follow-up fetch is made.
        if (_outputParam._result != STATE.STATE_SUCCESS) {
            Log.Error("response content error");
            return _outputParam;
        }

        // The reply type adds no fields of its own. The local storage view is therefore refreshed
        // by a separate WWWGetStorage request registered with the connector.
        WWWGetStorage webGetStorage = WebConnector.Instance.Add<WWWGetStorage>();
        webGetStorage.Req();

        return _outputParam;
    }
}
