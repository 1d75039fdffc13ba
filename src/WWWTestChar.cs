/*
 * Requests test characters built from the given design id, grade, level, enchant and five skill
 * values. The returned characters are stored in the inventory. Req sets the user id and registers
 * Ack, and Ack saves only when the result is success.
 */
using System.Collections.Generic;
using UnityEngine;

public class TestCharParamInput : WWWParamInput {
    public int   _designCharacterId;
    public int   _grade;
    public int   _level;
    /// <summary>
    /// Enchant and skill values are bytes, limited to 0 to 255.
    /// </summary>
    public byte  _enchant;
    public byte  _skill1;
    public byte  _skill2;
    public byte  _skill3;
    public byte  _skill4;
    public byte  _skill5;
}

public class TestCharParamOutput : WWWParamOutput {
    /// <summary>
    /// JsonUtility fills this by field name, so the name must match the reply's key.
    /// </summary>
    public List<GetCharacterPramOutPutData> _listData = new List<GetCharacterPramOutPutData>();
}

public class WWWTestChar : WWWData {
    private string _baseURL = "test/testChar/";

    public TestCharParamInput _inputParam = new TestCharParamInput();
    public TestCharParamOutput _outputParam = new TestCharParamOutput();

    public WWWTestChar() : base() {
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
        _outputParam = JsonUtility.FromJson<TestCharParamOutput>(response);

        // Failure is logged, and the inventory is left unchanged.
        if (_outputParam._result != STATE.STATE_SUCCESS) {
            Log.Error("response content error");
            return _outputParam;
        }

        // 인벤토리에 저장
        Global.Instance._GameData._inventory.setCharacterListData(_outputParam._listData, false);
        return _outputParam;
    }
}
