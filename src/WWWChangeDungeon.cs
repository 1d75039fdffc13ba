/*
 * Asks the server to remodel a dungeon into another dungeon id and applies the returned resources,
 * items and dungeon record. Ack logs analytics under the changed dungeon's name. It then updates
 * items, the dungeon, gold, cash, event cash and action points, and settles any reported
 * expedition count. After that it refreshes world scene state, notifies the remodel popup, shows
 * the level-up popup and reports mission progress by dungeon grade.
 */
using System;
using LitJson;
using UnityEngine;
using System.Collections.Generic;

public class ChangeDungeonParamInput : WWWParamInput
{
	public long _dungeonIdx = 0;
	public int _dungeonId = 0;
	public int _changeDungeonId = 0;
	public short _expeditionCount = 0;
}


public class ChangeDungeonParamOutput : WWWParamOutput
{
	public long _dungeonIdx = 0;
	public int _dungeonId = 0;
	public int _changeDungeonId = 0;
	public long _gold = 0;
	public int _cash = 0;
	public int _eventCash = 0;
	public short _actionPoint = 0;
	public short _expeditionCount = 0;
	public int _expeditionGold = 0;
	public List<Item> _itemList = new List<Item>();

	public GetDungeonPramOutPutData _data = new GetDungeonPramOutPutData();
}

public class WWWChangeDungeon : WWWData
{
	private string _baseURL = "content/world/changeDungeon/";
	
	public ChangeDungeonParamInput _inputParam = new ChangeDungeonParamInput();
	public ChangeDungeonParamOutput _outputParam = new ChangeDungeonParamOutput();
	
	public WWWChangeDungeon()
       	{
       	}
	
	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, 
		                                       _inputParam, new WebConnector.WebResult(Ack), false
		                                       );

		base.Req();
	}
	
	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<ChangeDungeonParamOutput>(response);

		if( _outputParam._result != WWWData.STATE.STATE_SUCCESS )
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// The table lookup uses the response's _data._dungeonId, and that dungeon's grade drives
		// the mission progress further down.
		DesignDungeon dungeonTable = TableManager.Instance.GetDungeon(_outputParam._data._dungeonId);
		AnalyticsIntegration.Instance.LogRetention("dungeon_change", TableManager.String(dungeonTable._name));

		Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);

		Global.Instance._GameData._inventory.SetDungeon(_outputParam._data);
		Global.Instance._GameData._gold = _outputParam._gold;
		Global.Instance._GameData._cash = _outputParam._cash;
		Global.Instance._GameData._eventCash = _outputParam._eventCash;
		Global.Instance._GameData._actionPoint = _outputParam._actionPoint;

		// Looked up after SetDungeon; it may be null, which skips both scene update blocks below
		// but not the popups or missions.
		Dungeon currentDungeon = Global.Instance.GetInventory().GetDungeon(_outputParam._dungeonIdx);

		// The message appears whenever the server reports a positive expedition count, even if the
		// dungeon is not found locally.
		if( 0 < _outputParam._expeditionCount )
		{
			InstanceMsg.Instance.AddMsg(System.String.Format(TableManager.String(62253), _outputParam._expeditionCount), InstanceMsg.Position.Top, 1f);
		}

		// dungeon change
		WorldScene script = SceneDirector.GetCurScene() as WorldScene;
		if( null != currentDungeon && 0 < _outputParam._expeditionCount)
		{
			// The local count is cleared and the world manager receives the returned count and
			// gold, but only when the current scene is a WorldScene.
			currentDungeon._expeditionCount = 0;
			if( null != script )
			{
				WorldManager manager = script.GetWorldManager();
				manager.UpdateDungeonExpedition(currentDungeon._worldId, _outputParam._expeditionCount, _outputParam._expeditionGold);
			}
		}
		
		// Global menu and world state are refreshed only when the dungeon exists locally and the
		// current scene is a WorldScene.
		if( null != currentDungeon && null != script )
		{
			script._globalMenu.CalcDungeonState();
			script._globalMenu.UpdateDungeonState();
			WorldManager manager = script.GetWorldManager();
			manager.UpdateWorldState(currentDungeon._worldId);
		}
		
		GameObject popup = PopupManager.Instance.GetPopup(PopupManager.PopupType.DungeonRemodel);
		if( null != popup )
		{
			PopupDungeonRemodel script2 = popup.GetComponent<PopupDungeonRemodel>();
			script2.RemodelSuccess();
		}
		
		
		// The level-up popup is shown without animation after every successful remodel, keyed by
		// the returned dungeon's _idx.
		PopupLevelUp levelUp = PopupManager.Instance.Show<PopupLevelUp>(PopupManager.PopupType.LevelUp, Define.PopupAnimation.None, false);
		levelUp.DungeonRemodel(_outputParam._data._idx);

		// Remodel progress is sent with the grade as its value, and the grade thresholds add more
		// conditions: grade 4 sends Dungeon_Remodel(4) and Grade_3, while grade 5 or higher also
		// sends Grade_5.
		WWWMissionProgress.SendProgress(DesignMission.Condition.Dungeon_Remodel, dungeonTable._dungeonGrade);
		if(3 <= dungeonTable._dungeonGrade)
		{
			WWWMissionProgress.SendProgress(DesignMission.Condition.Dungeon_Get_Grade_3, 1);
		}
		if(5 <= dungeonTable._dungeonGrade)
		{
			WWWMissionProgress.SendProgress(DesignMission.Condition.Dungeon_Get_Grade_5, 1);
		}
		
		
		if( null != script )
		{
			WorldManager manager = script.GetWorldManager();
			manager.UpdateTownState();
		}

		return _outputParam;
	}
}
