/*
 * Requests test monsters built from the given design id, grade, level, enchant and skills. It
 * converts each returned first-met time and stores the list in the inventory.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TestMonParamInput : WWWParamInput {
    public int   _designCharacterId;
    public int   _grade;
    public int   _level;
    /// <summary>
    /// These byte fields are limited to 0 to 255.
    /// </summary>
    public byte  _enchant;
    public byte  _skill1;
    public byte  _skill2;
    public byte  _skill3;
    public byte  _skill4;
    public byte  _skill5;
}

public class TestMonParamOutput : WWWParamOutput {
    public List<GetMonsterPramOutPutData> _listData = new List<GetMonsterPramOutPutData>();
}

public class WWWTestMon : WWWData {
    private string _baseURL = "test/testMon/";

    public TestMonParamInput _inputParam = new TestMonParamInput();
    public TestMonParamOutput _outputParam = new TestMonParamOutput();

    public WWWTestMon() : base() {
    }
    public override void Req() {
        // This is overwritten with the current user on every call.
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
        _outputParam = JsonUtility.FromJson<TestMonParamOutput>(response);

        // Failure skips both the conversion and the save.
        if (_outputParam._result != STATE.STATE_SUCCESS) {
            Log.Error("response content error");
            return _outputParam;
        }

        // Milliseconds since the Unix epoch become a DateTime, and anything below 1.0, including
        // 0, becomes the default DateTime. For example, 3,600,000 gives one hour after the epoch.
        // This runs before saving, so the stored monsters carry converted times.
        foreach(GetMonsterPramOutPutData data in _outputParam._listData) {
            data._firstmetTime = (data._firstmetTimeDouble < 1.0 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(data._firstmetTimeDouble));
        }

        // 인벤토리에 저장
        Global.Instance._GameData._inventory.setMonsterListData(_outputParam._listData, false);
        return _outputParam;
    }
}
