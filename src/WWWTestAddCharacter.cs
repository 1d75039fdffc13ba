/*
 * Asks the server to create test characters from the given design id, grade, level, enchant, skill
 * and honor values. The characters returned in the reply are then stored in the local inventory.
 * Req stamps the current user id and passes Ack as the reply handler before calling the base
 * request. Ack parses the JSON and writes to the inventory only on success.
 */
using System.Collections.Generic;
using UnityEngine;

public class TestAddCharacterParamInput : WWWParamInput {
    public int   _designCharacterId;
    public int   _grade;
    public int   _level;
    /// <summary>
    /// Each byte field here accepts only 0 to 255, so larger values cannot be sent.
    /// </summary>
    public byte  _enchant;
    public byte  _skill1;
    public byte  _skill2;
    public byte  _skill3;
    public byte  _skill4;
    public byte  _skill5;
    public byte  _honorVestiture0;
    public byte  _honorVestiture1;
    public byte  _honorVestiture2;
    public byte  _honorVestiture3;
    public byte  _honorVestiture4;
    public byte  _honorVestiture5;
    public byte  _count;
}

public class TestAddCharacterParamOutput : WWWParamOutput {
    /// <summary>
    /// JsonUtility fills this list by matching JSON keys to field names, so renaming the field
    /// breaks parsing.
    /// </summary>
    public List<GetCharacterPramOutPutData> _listData = new List<GetCharacterPramOutPutData>();
}

public class WWWTestAddCharacter : WWWData {
    private string _baseURL = "test/testAddCharacter/";

    public TestAddCharacterParamInput _inputParam = new TestAddCharacterParamInput();
    public TestAddCharacterParamOutput _outputParam = new TestAddCharacterParamOutput();

    public WWWTestAddCharacter() : base() {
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
        _outputParam = JsonUtility.FromJson<TestAddCharacterParamOutput>(response);

        // A failed reply is logged and returned without touching the inventory.
        if (_outputParam._result != STATE.STATE_SUCCESS) {
            Log.Error("response content error");
            return _outputParam;
        }

        // 인벤토리에 저장
        Global.Instance._GameData._inventory.setCharacterListData(_outputParam._listData, false);
        return _outputParam;
    }
}
