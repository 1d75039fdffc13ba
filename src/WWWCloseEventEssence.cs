/*
 * Closes an event essence through the server and removes it from local state and UI. Req stamps
 * the user id and registers Ack as the callback. Ack parses the reply and logs and returns on any
 * non-success result. Otherwise it removes the essence, clears the world's _eventEssenceIdx,
 * refreshes the world scene and the search report popup, and closes the sanctum popups. It ends
 * with a message chosen by the essence's state before removal.
 */
using UnityEngine;

//	#폐쇄/개방 - 이벤트 에센스 폐쇄
public class CloseEventEssenceParamInput : WWWParamInput
{
	public long				_worldIdx;						//	월드 IDX
	public int				_worldId;						//	월드 아이디
	public long				_eventEssenceIdx;				//	뉴 에센스 IDX
	public int				_eventEssenceId;				//	뉴 에센스 아이디

	public CloseEventEssenceParamInput()
	{}
}

public class CloseEventEssenceParamOutput : WWWParamOutput
{
	public long				_worldIdx;						//	월드 IDX
	public int				_worldId;						//	월드 아이디
	public long				_eventEssenceIdx;				//	이벤트 에센스 IDX
	public int				_eventEssenceId;				//	이벤트 에센스 아이디
	
	public CloseEventEssenceParamOutput()
	{}
}

public class WWWCloseEventEssence : WWWData
{
	string _baseURL = "content/eventEssence/closeEventEssence/";
	public CloseEventEssenceParamInput _inputParam = new CloseEventEssenceParamInput();
	public CloseEventEssenceParamOutput _outputParam = new CloseEventEssenceParamOutput();

	public WWWCloseEventEssence()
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
		_outputParam = JsonUtility.FromJson<CloseEventEssenceParamOutput>(response);
		if (_outputParam._result != STATE.STATE_SUCCESS) {
			Log.Error("response content error");
			return _outputParam;
		}

		// The essence's state is read before RemoveEventEssence runs, because it is still needed
		// at the end to pick the closing message; the lookup uses the request's _eventEssenceIdx,
		// not the reply's.
		NewEssenceData essenceData = Global.Instance.GetInventory ().GetEventEssence (_inputParam._eventEssenceIdx);
		short essenceState = essenceData._essenceState;

		Global.Instance.GetInventory().RemoveEventEssence (_inputParam._eventEssenceIdx);

		// A positive world id marks a world to update: its _eventEssenceIdx is reset to 0 and the
		// world is stored back with SetWorld.
		if (0 < _outputParam._worldId) {
			World curWorld = Global.Instance.GetInventory().GetWorld ( _outputParam._worldId );
			curWorld._eventEssenceIdx = 0;
			Global.Instance.GetInventory().SetWorld( curWorld );	
		}

		WorldScene curScene = SceneDirector.GetCurScene() as WorldScene;
		if( null != curScene )
		{
			WorldManager worldManager = curScene.GetWorldManager();
			if(null != worldManager)
			{
				worldManager.UpdateWorldEventEssenceState( _outputParam._worldId );
			}

			curScene._globalMenu.UpdateSearchReport ();
			curScene.UpdateEssenceCount();
		}

		PopupSearchReport popupSearchReport = PopupManager.Instance.GetPopupScript<PopupSearchReport>( PopupManager.PopupType.SearchReport );
		if (null != popupSearchReport) {
			popupSearchReport.UpdateReportState();
		}

		PopupManager.Instance.Close( PopupManager.PopupType.EventSanctum );
		PopupManager.Instance.Close( PopupManager.PopupType.InviteSanctum );
		PopupManager.Instance.Close( PopupManager.PopupType.InviteSanctumOccupy );

		// A saved state of 1 shows message 106508, and any other value, 0 included, shows 53774.
		if(1 == essenceState) {
			InstanceMsg.Instance.AddMsg(106508, InstanceMsg.Position.Top, 1);
		}
		else {
			InstanceMsg.Instance.AddMsg(53774, InstanceMsg.Position.Top, 1);
		}

		return _outputParam;
	}
}
