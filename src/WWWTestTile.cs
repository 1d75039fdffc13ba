/*
 * Test request for one world and city that loads the returned guardposts and tiles into the
 * inventory. The caller sets _worldId and _cityId before Req, which adds the user id and registers
 * Ack. On success Ack stores every guardpost, then every tile, and refreshes the other-world view
 * if that is the current scene.
 */
using System.Collections.Generic;
using UnityEngine;

/**
 * @brief
 * @date : 2016-09-30 오전 10:00
 */
public class TestTileParamInput : WWWParamInput
{
    public int _worldId;
    public int _cityId;

    public TestTileParamInput()
    {
    }
}

public class TestTileParamOutput : WWWParamOutput
{
    /// <summary>
    /// Tile entries applied through SetOtherWorldTile; an empty list leaves tiles unchanged.
    /// </summary>
    public List<TilePramOutPutData> _list = new List<TilePramOutPutData>();
    public List<GuardpostPramOutPutData> _guardpostList = new List<GuardpostPramOutPutData>();

    public TestTileParamOutput()
    {
    }
}

public class WWWTestTile : WWWData
{
    #region 변수

    private string _baseURL = "test/testTile/";
    #endregion

    #region input output 변수
    public TestTileParamInput _inputParam = new TestTileParamInput();
    public TestTileParamOutput _outputParam = new TestTileParamOutput();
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
        _outputParam = JsonUtility.FromJson<TestTileParamOutput>(response);
        #region output param
        if (_outputParam._result != STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        // 수호석 업데이트
        foreach (GuardpostPramOutPutData data in _outputParam._guardpostList)
        {
            Global.Instance.GetInventory().SetGuardPost(data);
        }

        // 타일 정보
        foreach (TilePramOutPutData data in _outputParam._list)
        {
            Global.Instance.GetInventory().SetOtherWorldTile(data);
        }

        // The refresh runs only when the current scene is an OtherWorldScene with a manager.
        // Otherwise the new data simply stays in the inventory.
        OtherWorldScene otherWorldScene = SceneDirector.GetCurScene() as OtherWorldScene;
        if (null != otherWorldScene)
        {
            OtherWorldManager otherWorldManager = otherWorldScene.GetOtherWorldManager();
            if (null != otherWorldManager)
            {
                otherWorldManager.UpdateWorldState(-1);
            }
        }

        #endregion

        return _outputParam;
    }
    #endregion
}
