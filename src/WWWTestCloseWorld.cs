/*
 * Closes a test world on the server and mirrors the result locally. It removes the dungeon and the
 * world from the inventory, refetches essence data still tied to worlds, and refreshes world state
 * when a world scene is showing. Ack runs these steps in that order, after checking the result.
 */
using System.Collections.Generic;
using UnityEngine;

public class TestCloseWorldParamInput : WWWParamInput {
    public int _worldId;
}

public class TestCloseWorldParamOutput : WWWParamOutput {
    public int _worldId;
    public long _dungeonIdx;
}

public class WWWTestCloseWorld : WWWData {
    private string _baseURL = "test/testCloseWorld/";

    public TestCloseWorldParamInput _inputParam = new TestCloseWorldParamInput();
    public TestCloseWorldParamOutput _outputParam = new TestCloseWorldParamOutput();

    public WWWTestCloseWorld() : base() {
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
        _outputParam = JsonUtility.FromJson<TestCloseWorldParamOutput>(response);

        if (_outputParam._result != STATE.STATE_SUCCESS) {
            Log.Error("response content error");
            return _outputParam;
        }

        // Only a positive index removes a dungeon, so 0 or a negative value skips this step.
        if (0L < _outputParam._dungeonIdx) {
            Global.Instance.GetInventory().RemoveDungeon(_outputParam._dungeonIdx);
        }

        Global.Instance.GetInventory().RemoveWorld(_outputParam._worldId);

        // 유산 리스트 정보 요청
        List<long> essenceIdxList = Global.Instance.GetInventory().GetEssenceIdxListFromWorld();
        if (0 < essenceIdxList.Count) {
            WWWGetEssence webGetEssence = WebConnector.Instance.Add<WWWGetEssence>();
            webGetEssence._inputParam._idxList = essenceIdxList;
            // The essence fetch is sent with _openPopup off and isCreateIndicator on.
            webGetEssence._inputParam._openPopup = false;
            webGetEssence.isCreateIndicator = true;
            webGetEssence.Req();
        }

        //하위 월드 공략 완료 후 상위 월드 상태변경
        WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
        // This step is skipped when the current scene is not a WorldScene, because the cast then
        // yields null.
        if(worldScene != null) {
            WorldManager worldManager = worldScene.GetWorldManager();
            worldManager.UpdateWorldState(-1);
        }

        return _outputParam;
    }
}
