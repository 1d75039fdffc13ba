/*
 * Cancels a character's world exploration and brings the local world and UI back in step. Ack
 * converts the world's three timestamps and stores the world. In the world scene it then refreshes
 * the top info, that world's tile state and the fast search check. It closes the search popup,
 * shows a notice, reloads the character info list, and returns the character as a card to the fast
 * search popup when it is open.
 */
using UnityEngine;
using System;

public class CancelExploreWorldParamInput : WWWParamInput
{
	public long _worldIdx = 0;
	public int _worldId = 0;
	public long _charIdx = 0;
	public int _charId = 0;
}

public class CancelExploreWorldParamOutput : WWWParamOutput
{
	public long _worldIdx = 0;
	public int _worldId = 0;
	public long _charIdx = 0;
	public int _charId = 0;
	public GetWorldPramOutPutData _data = new GetWorldPramOutPutData ();
}

public class WWWCancelExploreWorld : WWWData
{
	string _baseURL = "content/world/cancelExploreWorld/";
	public CancelExploreWorldParamInput _inputParam = new CancelExploreWorldParamInput ();
	public CancelExploreWorldParamOutput _outputParam = new CancelExploreWorldParamOutput ();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
		base.Req();
	}

	public WWWParamOutput Ack( string response )
	{
		_outputParam = JsonUtility.FromJson<CancelExploreWorldParamOutput> (response);
		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// Values below 1 ms mean unset and give default(DateTime). Other values are milliseconds
		// added to the epoch base; for example, 60000 gives one minute past it.
		_outputParam._data._findDungeonLimit = _outputParam._data._findDungeonLimitDouble < 1.0f ? new DateTime() :  new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findDungeonLimitDouble);
		_outputParam._data._findMonsterLimit = _outputParam._data._findMonsterLimitDouble < 1.0f ? new DateTime() :  new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findMonsterLimitDouble);
		_outputParam._data._findEssenceUpdate = _outputParam._data._findEssenceUpdateDouble < 1.0f ? new DateTime() :  new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findEssenceUpdateDouble);

		// The world must be stored before the scene refresh below, so the tile state reads the new
		// limits.
		Global.Instance._GameData._inventory.SetWorld(_outputParam._data);

		WorldScene world = SceneDirector.GetCurScene() as WorldScene;
		WorldManager worldManager = null;
		if (world != null)
		{
			world.UpdateTopInfo ();
			// Only the world whose id came back in the reply is updated.
			worldManager = world.GetWorldManager ();
			worldManager.UpdateWorldState (_outputParam._data._worldId);
			world._globalMenu.CheckFastSearchAfterTutorial ();
		}

		GameObject pop = PopupManager.Instance.GetPopup (PopupManager.PopupType.Search);
		if (null != pop) 
		{
			PopupManager.Instance.Close(pop, Define.PopupAnimation.Close);
		}

		// The notice shows on every successful cancel, whatever popups are open.
		InstanceMsg.Instance.AddMsg (TableManager.String(51256), InstanceMsg.Position.Center);


		// The character list is rebuilt before the info update, so the info view works from the
		// refreshed list.
		pop = PopupManager.Instance.GetPopup (PopupManager.PopupType.CharacterInfo);
		if (pop != null)
		{
			var pci = pop.GetComponent<PopupCharacterInfo>();
			pci.getCharacterList().initList();
			pci.UpdateCharacterInfo(0);
		}

		pop = PopupManager.Instance.GetPopup (PopupManager.PopupType.FastSearch);
		if (null != pop) 
		{
			PopupFastSearch popFastSearch = pop.GetComponent<PopupFastSearch> ();
			// The card uses the character index from the server reply, not the request.
			popFastSearch.AddCard (_outputParam._charIdx);
		}

		return _outputParam;
	}
}
