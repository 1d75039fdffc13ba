/*
 * Requests test gold and cash for the current user. It copies the returned gold, event cash and
 * currency list into the game data, then refreshes the money display and, in a world scene, the
 * world state.
 */
using System.Collections.Generic;
using UnityEngine;

public class TestGoldCashParamInput : WWWParamInput {
}

public class TestGoldCashParamOutput : WWWParamOutput {
    /// <summary>
    /// Gold is a long while event cash is an int, so gold can hold values beyond int range.
    /// </summary>
    public long     _gold;
    public int _eventCash;
    public List<long> _currency = new List<long>();
}

public class WWWTestGoldCash : WWWData {
    private string _baseURL = "test/testGoldCash/";

    public TestGoldCashParamInput _inputParam = new TestGoldCashParamInput();
    public TestGoldCashParamOutput _outputParam = new TestGoldCashParamOutput();

    public WWWTestGoldCash() : base() {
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
        _outputParam = JsonUtility.FromJson<TestGoldCashParamOutput>(response);

        if (_outputParam._result != STATE.STATE_SUCCESS) {
            Log.Error("response content error");
            return _outputParam;
        }

        Global.Instance._GameData._gold     = _outputParam._gold;
        Global.Instance._GameData._eventCash = _outputParam._eventCash;
        Global.Instance._GameData._currency.SetCurrency(_outputParam._currency);
        // The money display update runs after all three values are written, so it shows the new
        // amounts.
        SceneDirector.Instance.UpdateMoneyInfo();

        WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
        // This runs only when the current scene is a WorldScene; elsewhere the cast gives null and
        // the step is skipped.
        if(worldScene != null) {
            WorldManager worldManager = worldScene.GetWorldManager();
            worldManager.UpdateWorldState(-1);
        }

        return _outputParam;
    }
}
