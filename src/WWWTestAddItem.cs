/*
 * Requests test items with the given design id, count, enchant and magic values, then passes the
 * item list from the reply to the inventory. Req stamps the current user id and registers Ack. Ack
 * applies the list only when the result is success.
 */
using System.Collections.Generic;
using UnityEngine;

public class TestAddItemParamInput : WWWParamInput {
    public int _designItemId;
    public int _count;
    public int _enchant;
    public int _magic;
}

public class TestAddItemParamOutput : WWWParamOutput {
    /// <summary>
    /// JsonUtility fills this from the reply, so the field name must match the JSON key.
    /// </summary>
    public List<Item> _listData = new List<Item>();
}

public class WWWTestAddItem : WWWData {
    private string _baseURL = "test/testAddItem/";

    public TestAddItemParamInput _inputParam = new TestAddItemParamInput();
    public TestAddItemParamOutput _outputParam = new TestAddItemParamOutput();

    public WWWTestAddItem() : base() {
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
        _outputParam = JsonUtility.FromJson<TestAddItemParamOutput>(response);

        // On failure nothing is applied, and the failed reply goes back to the caller.
        if (_outputParam._result != STATE.STATE_SUCCESS) {
            Log.Error("response content error");
            return _outputParam;
        }

        // 인벤토리에 저장
        Global.Instance.GetInventory().changeItemListData(_outputParam._listData);
        return _outputParam;
    }
}
