/*
 * Closes one dungeon on the server and applies the result to the local game state and UI. Req
 * stamps the user id onto the prepared input and registers Ack as the reply callback. Ack parses
 * the JSON reply and stops after logging on any non-success result. On success it overwrites
 * items, gold, cash, event cash and action point with the server's values, then announces and
 * clears any collected expedition count. It then removes the dungeon from the inventory, closes
 * the dungeon popups, rebuilds the dungeon manage popup, and refreshes mission progress, town
 * stats and the world scene.
 */
using UnityEngine;
using System.Collections.Generic;

//	#폐쇄/개방 - 던전 폐쇄
public class CloseDungeonParamInput : WWWParamInput
{
	public long				_dungeonIdx;					// (pk) IDX
	public int				_dungeonId;						//	던전 아이디
	public long				_worldIdx;						//	월드 IDX
	public int				_worldId;						//	월드 아이디
	public short			_expeditionCount;				//	획득원정대 

	public CloseDungeonParamInput()
	{}
}

public class CloseDungeonParamOutput : WWWParamOutput
{
	public long				_dungeonIdx;					// (pk) IDX
	public int				_dungeonId;						//	던전 아이디
	public long				_worldIdx;						//	월드 IDX
	public int				_worldId;						//	월드 아이디
	public long				_gold;							//	골드
	public int				_cash;							//	캐쉬
	public int				_eventCash;							//	이벤트 캐쉬
	public short			_actionPoint;					//	현재 필드 보유 행동력
	
	public List<Item>		_itemList = new List<Item>();	//	아이템 리스트

	public short			_expeditionCount;				//	획득원정대 
	public int				_expeditionGold;				//	남은 골드
}

public class WWWCloseDungeon : WWWData
{
	string _baseURL = "content/world/closeDungeon/";
	public CloseDungeonParamInput _inputParam = new CloseDungeonParamInput();
	public CloseDungeonParamOutput _outputParam = new CloseDungeonParamOutput();

	public WWWCloseDungeon()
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
		_outputParam = JsonUtility.FromJson<CloseDungeonParamOutput>(response);
		if (_outputParam._result != STATE.STATE_SUCCESS) {
			Log.Error("response content error");
			return _outputParam;
		}

		DesignDungeon dungeonInfo = TableManager.Instance.GetDungeon (_outputParam._dungeonId);
		AnalyticsIntegration.Instance.LogRetention("dungeon_close", TableManager.String(dungeonInfo._name));

		// The reply carries the server's totals, so these assignments replace the local values
		// rather than add to them.
		Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);
		Global.Instance._GameData._gold = _outputParam._gold;
		Global.Instance._GameData._cash = _outputParam._cash;
		Global.Instance._GameData._eventCash = _outputParam._eventCash;

		Global.Instance._GameData._actionPoint = _outputParam._actionPoint;

		Dungeon curDungeon = Global.Instance.GetInventory().GetDungeon (_outputParam._dungeonIdx);

		// The message is shown whenever the reply reports a count above zero, even if the dungeon
		// is not found locally; a count of 3, for example, is formatted into string 62253 as the
		// int 3.
		if (0 < _outputParam._expeditionCount) {
			InstanceMsg.Instance.AddMsg (string.Format( TableManager.String(62253), (int)_outputParam._expeditionCount ), InstanceMsg.Position.Top, 1);
		}


		WorldScene curWorldScene = SceneDirector.GetCurScene () as WorldScene;
		if (null != curDungeon && 0 < _outputParam._expeditionCount) 
		{
			// The local dungeon's count is zeroed, and the world manager gets the collected count
			// and _expeditionGold, only when the dungeon exists locally and the count is above
			// zero.
			curDungeon._expeditionCount = 0; 

			if( null != curWorldScene )
			{
				WorldManager worldManager = curWorldScene.GetWorldManager();
				worldManager.UpdateDungeonExpedition(curDungeon._worldId, _outputParam._expeditionCount, _outputParam._expeditionGold);
			}
		}

		// The world is looked up before RemoveDungeon below runs, and it is used at the end to
		// refresh that world's state in the world scene.
		World curWorld = Global.Instance.GetInventory().GetWorldByDungeonIdx(_outputParam._dungeonIdx);
		
		Global.Instance._GameData._inventory.RemoveDungeon(_outputParam._dungeonIdx);

		PopupManager.Instance.Close( PopupManager.PopupType.Dungeon );
		PopupManager.Instance.Close( PopupManager.PopupType.DungeonFortress );

		GameObject dungeonManage = PopupManager.Instance.GetPopup( PopupManager.PopupType.DungeonManage );
		if (null != dungeonManage) {
			PopupDungeonManage popupDM = dungeonManage.GetComponent<PopupDungeonManage>();
			popupDM.InitDungeonList();

			popupDM.UpdateDungeonCount();
		}
		WWWMissionProgress.SendProgress(DesignMission.Condition.Dungeon_Close);
		
		PopupTownStatInfo.Calculation ();

		UnionManager.Instance.CheckFacilitySpecial ();

		if (null != curWorldScene) 
		{
			curWorldScene.UpdateTopInfo();
			curWorldScene._globalMenu.CalcDungeonState ();
			curWorldScene._globalMenu.UpdateDungeonState ();

			WorldManager w = curWorldScene.GetWorldManager();
			if (null != w && null != curWorld) {
				w.UpdateWorldState(curWorld._worldId);
			}
			
			w.UpdateTownState();
		}
		
		return _outputParam;
	}
}
