/*
 * Requests that a test dungeon be added to a world, then writes the single world record from the
 * reply into the inventory. Req sets the user id and hands Ack to the connector. Ack parses the
 * reply and applies it only on success.
 */
using UnityEngine;

public class TestAddDungeonParamInput : WWWParamInput {
    /// <summary>
    /// The caller fills _worldId and _dungeonId before Req(); Req only overwrites _userId.
    /// </summary>
    public int _worldId;
    public int _dungeonId;
}

public class TestAddDungeonParamOutput : WWWParamOutput {
    public GetWorldPramOutPutData _data = new GetWorldPramOutPutData();
}

public class WWWTestAddDungeon : WWWData {
    private string _baseURL = "test/testAddDungeon/";

    public TestAddDungeonParamInput _inputParam = new TestAddDungeonParamInput();
    public TestAddDungeonParamOutput _outputParam = new TestAddDungeonParamOutput();

    public WWWTestAddDungeon() : base() {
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
        _outputParam = JsonUtility.FromJson<TestAddDungeonParamOutput>(response);

        // On failure the inventory stays as it was. The same parsed object is returned on both
        // paths.
        if (_outputParam._result != STATE.STATE_SUCCESS) {
            Log.Error("response content error");
            return _outputParam;
        }

        // 인벤토리에 저장
        Global.Instance.GetInventory().SetWorld(_outputParam._data);
        return _outputParam;
    }
}
