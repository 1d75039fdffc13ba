/*
 * Requests test items for the current user and passes the item list from the reply to the
 * inventory's changeItemListData. Only the user id is sent.
 */
using System.Collections.Generic;
using UnityEngine;

public class TestItemParamInput : WWWParamInput {
}

public class TestItemParamOutput : WWWParamOutput {
    /// <summary>
    /// JsonUtility fills this by field name from the reply.
    /// </summary>
    public List<Item> _listData = new List<Item>();
}

public class WWWTestItem : WWWData {
    private string _baseURL = "test/testItem/";

    public TestItemParamInput _inputParam = new TestItemParamInput();
    public TestItemParamOutput _outputParam = new TestItemParamOutput();

    public WWWTestItem() : base() {
    }

    public override void Req() {
        // This is set fresh on each call from the global game data.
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
        _outputParam = JsonUtility.FromJson<TestItemParamOutput>(response);

        // On failure the inventory is left alone and the failed reply is returned.
        if (_outputParam._result != STATE.STATE_SUCCESS) {
            Log.Error("response content error");
            return _outputParam;
        }

        // 인벤토리에 저장
        Global.Instance._GameData._inventory.changeItemListData(_outputParam._listData);
        return _outputParam;
    }
}
