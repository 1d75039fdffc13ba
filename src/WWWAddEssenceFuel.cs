/*
 * Sends fuel items to an essence and applies the server's reply to the inventory and to the
 * essence owner's production state. The caller fills the world, essence and item fields; Req adds
 * the user id and registers Ack as the callback. Ack treats two stale-state statuses alike: it
 * shows message 102307, queues a WWWUpdateEssence for the same world and rewrites the result to
 * success. On plain success it updates items, then either refreshes the owned essence and the
 * supplier popups or, when the user is not the owner, falls back to the same re-fetch path.
 */
using System.Collections.Generic;
using UnityEngine;

/**
 * @brief
 * @date : 2016-01-02 오후 4:30
 */
public class AddEssenceFuelParamInput : WWWParamInput
{
    public long _worldIdx;
    public int _worldId;
    public int _essenceId;
    public List<Item> _listData = new List<Item>();

    public AddEssenceFuelParamInput()
    {

    }
}

public class AddEssenceFuelParamOutput : WWWParamOutput
{
    public long _worldIdx;
    public int _worldId;
    public int _essenceId;
    public long _setMaterial;
    /// <summary>
    /// Ack overwrites this with a value derived from _lastProduceTimeDouble.
    /// </summary>
    public System.DateTime _lastProduceTime;
    public double _lastProduceTimeDouble;
    public List<Item> _listData = new List<Item>();

    public AddEssenceFuelParamOutput()
    {
    }
}

public class WWWAddEssenceFuel : WWWData
{
	#region 변수

	private string _baseURL = "content/essence/addEssenceFuel/";
	#endregion

	#region input output 변수
	public AddEssenceFuelParamInput _inputParam = new AddEssenceFuelParamInput();
	public AddEssenceFuelParamOutput _outputParam = new AddEssenceFuelParamOutput();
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
	 */
	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<AddEssenceFuelParamOutput>(response);

		#region output param
		// Both stale-state statuses take the same path. They show 102307, whose button runs
		// OnUpdateEssence, re-fetch the essence for the response's world, and report success to
		// the caller.
		if (_outputParam._result == STATE.STATE_ESSENCE_UPDATE)
		{
		    MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 102307, OnUpdateEssence);

            //정수 정보 갱신
            WWWUpdateEssence wwwUpdateEssence = WebConnector.Instance.Add<WWWUpdateEssence>();
		    wwwUpdateEssence._inputParam._worldIdx = _outputParam._worldIdx;
		    wwwUpdateEssence._inputParam._worldId = _outputParam._worldId;
		    wwwUpdateEssence.Req();

		    _outputParam._result = STATE.STATE_SUCCESS;
		    return _outputParam;
        }
        if (_outputParam._result == STATE.STATE_ESSENCE_DEFENCE_NOT_YET)
        {
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 102307, OnUpdateEssence);

            //정수 정보 갱신
            WWWUpdateEssence wwwUpdateEssence = WebConnector.Instance.Add<WWWUpdateEssence>();
            wwwUpdateEssence._inputParam._worldIdx = _outputParam._worldIdx;
            wwwUpdateEssence._inputParam._worldId = _outputParam._worldId;
            wwwUpdateEssence.Req();

            _outputParam._result = STATE.STATE_SUCCESS;
            return _outputParam;
        }

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

	    // Milliseconds since 1970-01-01 become a DateTime; for example, 86400000 gives 1970-01-02
	    // 00:00. Any value below 1 gives the default DateTime instead.
	    _outputParam._lastProduceTime = _outputParam._lastProduceTimeDouble >= 1
	        ? new System.DateTime(1970, 1, 1).AddMilliseconds(_outputParam._lastProduceTimeDouble)
	        : new System.DateTime();

		// Items are applied before the ownership check, so they change even when the essence is
		// not the user's.
		Global.Instance._GameData._inventory.changeItemListData(_outputParam._listData);

		World world = Global.Instance.GetInventory().GetWorld(_outputParam._worldId);
		Essence essence = Global.Instance.GetInventory().GetEssence(world._findEssenceIdx);
		// When the current user owns the essence, its manager takes the new material and times.
		// Otherwise the else branch shows 102307 and re-fetches.
		if (Global.Instance._GameData._userId == essence._owner._userId)
		{
		    essence._owner._manager._setMaterial = _outputParam._setMaterial;
		    essence._owner._manager._lastProduceTime = _outputParam._lastProduceTime;
		    essence._owner._manager._lastProduceTimeDouble = _outputParam._lastProduceTimeDouble;

			Global.Instance.GetInventory().SetEssence(essence);

            // The world view is refreshed only when the last scene name is World and the current
            // scene is a WorldScene with a manager.
            if (SceneDirector.GetLastScene().Equals("World"))
            {
                // 초당 생산량
                WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
                if (null != worldScene)
                {
                    WorldManager worldManager = worldScene.GetWorldManager();
                    if (null != worldManager)
                    {
                        worldManager.UpdateWorldEssenceState(world._worldId);
                    }
                }
            }

            // Both the current and the old supplier popups are refreshed if open, then the fuel
            // popup is closed.
            PopupSupplier popup = PopupManager.Instance.GetPopupScript<PopupSupplier>(PopupManager.PopupType.Supplier);
		    if (null != popup)
		    {
		        popup.UpdateFuel();
		    }
            PopupSupplierOld popupOld = PopupManager.Instance.GetPopupScript<PopupSupplierOld>(PopupManager.PopupType.SupplierOld);
            if (null != popupOld)
            {
                popupOld.UpdateFuel();
            }
            PopupManager.Instance.Close(PopupManager.PopupType.SupplierFuel, Define.PopupAnimation.Close);
        }
        else
		{
            //정수 정보 갱신
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 102307, OnUpdateEssence);
            WWWUpdateEssence wwwUpdateEssence = WebConnector.Instance.Add<WWWUpdateEssence>();
            wwwUpdateEssence._inputParam._worldIdx = _outputParam._worldIdx;
            wwwUpdateEssence._inputParam._worldId = _outputParam._worldId;
            wwwUpdateEssence.Req();
        }

		#endregion

		return _outputParam;
	}

    /// <summary>
    /// Button callback for message 102307: closes all three supplier popups, then the message box
    /// itself.
    /// </summary>
    public void OnUpdateEssence(GameObject popupObj, UIButton btn)
    {
        PopupManager.Instance.Close(PopupManager.PopupType.Supplier, Define.PopupAnimation.Close);
        PopupManager.Instance.Close(PopupManager.PopupType.SupplierOld, Define.PopupAnimation.Close);
        PopupManager.Instance.Close(PopupManager.PopupType.SupplierFuel, Define.PopupAnimation.Close);
        MsgBox.Instance.Close(popupObj);
    }

    #endregion
}
