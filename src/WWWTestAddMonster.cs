/*
 * Requests test monsters and stores the returned list in the inventory after converting each
 * monster's first-met timestamp. Req stamps the user id and registers Ack. Ack parses the reply,
 * converts the times, then saves the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TestAddMonsterParamInput : WWWParamInput {
    public int   _designCharacterId;
    public int   _grade;
    public int   _level;
    public byte  _enchant;
    public byte  _skill1;
    public byte  _skill2;
    public byte  _skill3;
    public byte  _skill4;
    public byte  _skill5;
    /// <summary>
    /// This is sent as a byte, so the count is at most 255.
    /// </summary>
    public byte  _count;
}

public class TestAddMonsterParamOutput : WWWParamOutput {
    public List<GetMonsterPramOutPutData> _listData = new List<GetMonsterPramOutPutData>();
}

public class WWWTestAddMonster : WWWData {
    private string _baseURL = "test/testAddMonster/";

    public TestAddMonsterParamInput _inputParam = new TestAddMonsterParamInput();
    public TestAddMonsterParamOutput _outputParam = new TestAddMonsterParamOutput();

    public WWWTestAddMonster() : base() {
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
        _outputParam = JsonUtility.FromJson<TestAddMonsterParamOutput>(response);

        // A failed result skips both the conversion and the save.
        if (_outputParam._result != STATE.STATE_SUCCESS) {
            Log.Error("response content error");
            return _outputParam;
        }

        // Converts a millisecond count since the Unix epoch into a DateTime; values below 1.0,
        // such as 0, become the default DateTime instead. For example, 86,400,000 becomes exactly
        // one day after the epoch. The conversion runs before saving, so the inventory receives
        // the converted times.
        foreach(GetMonsterPramOutPutData data in _outputParam._listData) {
            data._firstmetTime = (data._firstmetTimeDouble < 1.0 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(data._firstmetTimeDouble));
        }

        // 인벤토리에 저장
        Global.Instance._GameData._inventory.setMonsterListData(_outputParam._listData, false);
        return _outputParam;
    }
}
