/*
 * Test request that reloads the world list and then re-fetches essence data for those worlds. Req
 * stamps the user id and registers Ack. On success Ack replaces the inventory's world list, queues
 * a WWWGetEssence for the essences the worlds reference, and refreshes the world map if that is
 * the current scene.
 */
using System.Collections.Generic;
using UnityEngine;

/**
 * @brief
 * @date : 2016-08-05 오후 6:41
 */
public class TestWorldParamInput : WWWParamInput
{
    public TestWorldParamInput()
    {

    }
}

public class TestWorldParamOutput : WWWParamOutput
{
    public List<GetWorldPramOutPutData> _listData = new List<GetWorldPramOutPutData>();

    public TestWorldParamOutput()
    {
    }
}

public class WWWTestWorld : WWWData
{
    #region 변수

    private string _baseURL = "test/testWorld/";
    #endregion

    #region input output 변수
    public TestWorldParamInput _inputParam = new TestWorldParamInput();
    public TestWorldParamOutput _outputParam = new TestWorldParamOutput();
    #endregion

    #region 객체 생성, 초기화
    #endregion

    #region UI 갱신
    #endregion

    #region 서버 통신

    public override void Req()
    {
        #region input param
        _inputParam._userId = Global.Instance._GameData._userId;
        #endregion

        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, new WebConnector.WebResult(Ack));
        base.Req();
    }

    /**
     * @brief 응답 수신
     * @param response : json 데이터
     * @ref 응답 실패( 닫기 ), 응답 성공( 변경한다 )
     */
    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<TestWorldParamOutput>(response);

        #region output param
        if (_outputParam._result != STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        // The world list must be set first, because the essence indexes are read from it on the
        // next line.
        Global.Instance._GameData._inventory.setWorldListData(_outputParam._listData);

        //정수 목록 갖고와서 정보갱신
        List<long> idxList = Global.Instance.GetInventory().GetEssenceIdxListFromWorld();
        // An empty index list skips the essence request. Otherwise the fetch runs with its popup
        // off and an indicator on.
        if (0 < idxList.Count)
        {
            WWWGetEssence wwwGetEssence = WebConnector.Instance.Add<WWWGetEssence>();
            wwwGetEssence._inputParam._idxList = idxList;
            wwwGetEssence._inputParam._openPopup = false;
            wwwGetEssence.isCreateIndicator = true;
            wwwGetEssence.Req();
        }

        //맵이면 업데이트
        WorldScene scene = SceneDirector.GetCurScene() as WorldScene;
        // Only a WorldScene is refreshed, through its manager's UpdateWorldState(-1).
        if (scene != null)
        {
            WorldManager worldManager = scene.GetWorldManager();
            worldManager.UpdateWorldState(-1);
        }
        #endregion

        return _outputParam;
    }
    #endregion
}
