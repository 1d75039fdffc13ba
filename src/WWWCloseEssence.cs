/*
 * Closes an essence on a world through the server and clears it from local state. Req stamps the
 * user id and registers Ack as the callback. Ack parses the reply and logs and returns on any
 * non-success result. Otherwise it removes the essence by world id, drops any queued WWWGetEssence
 * request, shows message 102655, closes the supplier popups and refreshes the character info
 * popup. Finally it clears the world's _findEssenceIdx and updates the world scene and the search
 * report popup.
 */
using UnityEngine;

//	#폐쇄/개방 - 에센스 폐쇄
public class CloseEssenceParamInput : WWWParamInput
{
	public long				_worldIdx;						//	월드 IDX
	public int				_worldId;						//	월드 아이디

	public CloseEssenceParamInput()
	{}
}

public class CloseEssenceParamOutput : WWWParamOutput
{
	public long				_worldIdx;						//	월드 IDX
	public int				_worldId;						//	월드 아이디

	public CloseEssenceParamOutput()
	{}
}

public class WWWCloseEssence : WWWData
{
	string _baseURL = "content/essence/closeEssence/";
	public CloseEssenceParamInput _inputParam = new CloseEssenceParamInput();
	public CloseEssenceParamOutput _outputParam = new CloseEssenceParamOutput();

	public WWWCloseEssence()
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
		_outputParam = JsonUtility.FromJson<CloseEssenceParamOutput>(response);
		if (_outputParam._result != STATE.STATE_SUCCESS) {
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance.GetInventory().RemoveEssence(_outputParam._worldId);

		//조사 통신 완료를 기다리지 않고 서버에서 에센스가 폐쇄 되었을때 에센스 획득 통신을 제거
		WebConnector.Instance.RemoveQueueByClassName( "WWWGetEssence" );

		InstanceMsg.Instance.AddMsg(102655, InstanceMsg.Position.Center, 1);

		PopupManager.Instance.Close( PopupManager.PopupType.SupplierOccupy );
		PopupManager.Instance.Close( PopupManager.PopupType.SupplierOld );

		PopupCharacterInfo popupCharacterInfo = PopupManager.Instance.GetPopupScript<PopupCharacterInfo>(PopupManager.PopupType.CharacterInfo);
		if (null != popupCharacterInfo) {
						popupCharacterInfo.UpdateCharacterList ();
				}


		// Only a positive world id is looked up; the world's _findEssenceIdx is set to 0 and the
		// world is written back with SetWorld, so the stored copy reflects the closed essence.
		if (0 < _outputParam._worldId) {
			World curWorld = Global.Instance.GetInventory().GetWorld( _outputParam._worldId );
			curWorld._findEssenceIdx = 0;
			Global.Instance.GetInventory().SetWorld( curWorld );
		}

		// Scene updates run only when the current scene is a WorldScene, and the world manager
		// call is also skipped when the scene has no manager.
		WorldScene curScene = SceneDirector.GetCurScene() as WorldScene;
		if( null != curScene )
		{
			WorldManager worldManager = curScene.GetWorldManager();
			if(null != worldManager)
			{
				worldManager.UpdateWorldEssenceState(_outputParam._worldId);
			}

			curScene._globalMenu.UpdateSearchReport ();
			curScene.UpdateEssenceCount();
		}

		PopupSearchReport popupSearchReport = PopupManager.Instance.GetPopupScript<PopupSearchReport>( PopupManager.PopupType.SearchReport );
		if (null != popupSearchReport) {
			popupSearchReport.UpdateReportState();
		}
		
		return _outputParam;
	}
}
