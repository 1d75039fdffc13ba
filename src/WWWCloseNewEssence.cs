/*
 * Closes an essence placed on a tile of the other-world map and clears it locally. Req stamps the
 * user id and registers Ack as the callback. Ack parses the reply and logs and returns on any
 * non-success result. Otherwise it removes the essence by the request's _newEssenceIdx, clears the
 * tile's essence fields, closes the sanctum popup if it is open, refreshes the other-world scene
 * and shows message 106507.
 */
using UnityEngine;

//	#폐쇄/개방 - 차원 에센스 폐쇄
public class CloseNewEssenceParamInput : WWWParamInput
{
	public int				_worldId;						//	월드 아이디
	public int 				_cityId;						// 마을 아이디
	
	public long				_tileIdx;						// 대륙 타일 IDX
	public int				_tileId;						// 대륙 타일 아이디
	public long				_newEssenceIdx;					// 차원 에센스 IDX
	public int				_newEssenceId;					//	뉴 에센스 아이디

	public CloseNewEssenceParamInput()
	{}
}

public class CloseNewEssenceParamOutput : WWWParamOutput
{
	public int				_worldId;						// 월드 아이디
	public long				_tileIdx;						// 대륙 타일 IDX
	public int				_tileId;						// 대륙 타일 아이디
	public long				_newEssenceIdx;					// 차원 에센스 IDX
	public int				_newEssenceId;					// 뉴 에센스 아이디
	
	public CloseNewEssenceParamOutput()
	{}
}

public class WWWCloseNewEssence : WWWData
{
	string _baseURL = "content/newEssence/closeNewEssence/";
	public CloseNewEssenceParamInput _inputParam = new CloseNewEssenceParamInput();
	public CloseNewEssenceParamOutput _outputParam = new CloseNewEssenceParamOutput();

	public WWWCloseNewEssence()
	{}

	public override void Req()
	{
		_inputParam._userId		= Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL,
		                                       _inputParam,
		                                       Ack,
		                                       false,
		                                       3,
		                                       true);
		
		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<CloseNewEssenceParamOutput>(response);
		if (_outputParam._result != STATE.STATE_SUCCESS) {
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance.GetInventory().RemoveNewEssence(_inputParam._newEssenceIdx);

		// The check is on the reply's _tileIdx being positive, but the tile is fetched by _tileId;
		// both of its essence fields are zeroed and the tile is written back with
		// SetOtherWorldTile.
		if (0 < _outputParam._tileIdx) {
			OtherWorldTile curOtherWorldTile = Global.Instance.GetInventory().GetOtherWorldTile(_outputParam._tileId);
			curOtherWorldTile._newEssenceId = 0;
			curOtherWorldTile._newEssenceIdx = 0;
			Global.Instance.GetInventory().SetOtherWorldTile(curOtherWorldTile);
		}


		GameObject curpopup = PopupManager.Instance.GetPopup(PopupManager.PopupType.Sanctum);
		if(null != curpopup )
		{
			PopupManager.Instance.Close(curpopup);
		}


		// The tile refresh runs only when the current scene is an OtherWorldScene, and it is keyed
		// by the reply's _tileId.
		OtherWorldScene curScene = SceneDirector.GetCurScene() as OtherWorldScene;
		if( null != curScene )
		{
			OtherWorldManager worldManager = curScene.GetOtherWorldManager();
			worldManager.UpdateWorldState( _outputParam._tileId );
		}

		InstanceMsg.Instance.AddMsg(106507, InstanceMsg.Position.Top, 1);
		
		return _outputParam;
	}
}
