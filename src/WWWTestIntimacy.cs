/*
 * Requests test intimacy for the current user. For each returned world that has a camp, it starts
 * a camp info request, and it finally stores the whole world list in the inventory.
 */
using System.Collections.Generic;
using UnityEngine;

public class TestIntimacyParamInput : WWWParamInput {
}

public class TestIntimacyParamOutput : WWWParamOutput {
    /// <summary>
    /// JsonUtility fills this by field name.
    /// </summary>
    public List<GetWorldPramOutPutData> _listData = new List<GetWorldPramOutPutData>();
}

public class WWWTestIntimacy : WWWData {
    private string _baseURL = "test/testIntimacy/";

    public TestIntimacyParamInput _inputParam = new TestIntimacyParamInput();
    public TestIntimacyParamOutput _outputParam = new TestIntimacyParamOutput();

    public WWWTestIntimacy() : base() {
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
        _outputParam = JsonUtility.FromJson<TestIntimacyParamOutput>(response);

        // On failure neither the camp requests nor the inventory update happen.
        if (_outputParam._result != STATE.STATE_SUCCESS) {
            Log.Error("response content error");
            return _outputParam;
        }

        foreach (GetWorldPramOutPutData worldData in _outputParam._listData) {
            // Only positive camp ids trigger a request; for example, worlds with camp ids 0, 5 and
            // 7 start two requests.
            if(0L < worldData._campId) {
                // Each request is a separate WWWGetInfoWorldCamp registered with the connector and
                // filled with the world and camp ids.
                WWWGetInfoWorldCamp webGetInfoWorldCamp = WebConnector.Instance.Add<WWWGetInfoWorldCamp>();
                webGetInfoWorldCamp._inputParam._worldId = worldData._worldId;
                webGetInfoWorldCamp._inputParam._campIdx = worldData._campId;
                webGetInfoWorldCamp.Req();
            }
        }
        
        // 인벤토리에 저장
        Global.Instance._GameData._inventory.setWorldListData(_outputParam._listData);

        return _outputParam;
    }
}
