/*
 * Sends one greeting request covering several explored worlds and applies every result. The caller
 * fills _inputParam._list with world and monster-event ids. On success, Ack walks the returned
 * list and updates items, world records, the monster event list and intimacy messages. It then
 * reports mission, union and achievement progress by the number of results, shows the greeting
 * report popup, and refreshes any open report views and the world scene menu.
 */
using UnityEngine;
using System;
using System.Collections.Generic;		// Generic 모두 사용, List 포함.

/////////////////////////////////////////////////
/**
@class GreetingExploreWorldAllParamInput
@brief 파라미터 - input
*/
public class GreetingExploreWorldAllParamInput : WWWParamInput
{
	/// <summary>
	/// Holds one entry per world to greet; Req adds only the user id, so this list must be filled
	/// before Req.
	/// </summary>
	public List<GreetingDataInput> _list = new List<GreetingDataInput>();
}

[Serializable]
public class GreetingDataInput
{
	public long		_worldIdx;
	public int		_worldId;
	public long		_monsterEventIdx;
	public int		_monsterEventId;
}

/////////////////////////////////////////////////
/**
@class GreetingExploreWorldAllParamOutput
@brief 파라미터 - output
*/
public class GreetingExploreWorldAllParamOutput : WWWParamOutput
{
	public List<GreetingDataOutput> _list = new List<GreetingDataOutput>();
}

[Serializable]
public class GreetingDataOutput
{
	public long		_worldIdx;
	public int		_worldId;
	public byte		_rumorScheduleId;
	public PresentBook _presentBook;
	public long		_monsterEventIdx;
	public int		_monsterEventId;
	/// <summary>
	/// This is the fresh world record for this entry; its date fields arrive as milliseconds and
	/// are converted in Ack before it is stored.
	/// </summary>
	public GetWorldPramOutPutData _data = new GetWorldPramOutPutData();
	public List<Item>	_itemList = new List<Item>();
}

public class WWWGreetingAll : WWWData
{
	private string _baseURL = "content/world/greetingAll/";
	public  GreetingExploreWorldAllParamInput  _inputParam;
	public  GreetingExploreWorldAllParamOutput _outputParam;

	public WWWGreetingAll()
	{
		_inputParam  = new GreetingExploreWorldAllParamInput();
		_outputParam = new GreetingExploreWorldAllParamOutput();
	}

	override public void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;


		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, new WebConnector.WebResult(this.Ack));
		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		//Json 데이터 파싱
		_outputParam = JsonUtility.FromJson<GreetingExploreWorldAllParamOutput>(response);

		//Data 에러 체크
		if(_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		foreach(GreetingDataOutput output in _outputParam._list)
		{
			//items update
			Global.Instance._GameData._inventory.changeItemListData(output._itemList);

			// This is read before SetWorld below, so both the monster used for analytics and the
			// old intimacy come from the pre-greeting record.
			World tableWorld = Global.Instance.GetInventory().GetWorld(output._worldId);
			DesignMonster monsterDesign = TableManager.Instance.GetMonster(tableWorld._findMonsterId);
			AnalyticsIntegration.Instance.LogRetention("battle_catchmonster_greeting", monsterDesign._grade.ToString());

			// Each limit arrives as milliseconds from the Unix epoch; values below 1 become
			// default(DateTime).
			output._data._findDungeonLimit = (1 > output._data._findDungeonLimitDouble) ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(output._data._findDungeonLimitDouble);
			output._data._findMonsterLimit = (1 > output._data._findMonsterLimitDouble) ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(output._data._findMonsterLimitDouble);
			output._data._findEssenceUpdate = (1 > output._data._findEssenceUpdateDouble) ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(output._data._findEssenceUpdateDouble);

			int oldIntimacy = 0;
			if (null != tableWorld)
			{
				oldIntimacy = tableWorld._intimacy;
			}
			Global.Instance._GameData._inventory.SetWorld(output._data);

			// The record is read again after SetWorld so intimacy and design data reflect the new
			// values; the monster event for this world is then dropped.
			tableWorld = Global.Instance._GameData._inventory.GetWorld(output._worldId);
			Global.Instance._GameData._monsterEventList.Remove(output._worldId);

			DesignWorld designWorld = tableWorld.GetDesignWorld();
			// Once the old intimacy already reaches the fourth threshold, only a fixed message is
			// shown. Otherwise the gain is shown; for example, 40 to 55 formats 15. A changed
			// intimacy level id opens the closeness effect, and a higher one also sends mission
			// progress and checks union area intimacy.
			if(designWorld._needIntimacyPoint4 <= oldIntimacy)
			{
				InstanceMsg.Instance.AddMsg(TableManager.String(53537), InstanceMsg.Position.Bottom, 2.0f);
			}
			else
			{
				int beforLevelID = TableManager.Instance.GetIntimacyID(tableWorld._worldId, oldIntimacy);
				int levelID = TableManager.Instance.GetIntimacyID(tableWorld._worldId, tableWorld._intimacy);
				
				InstanceMsg.Instance.AddMsg(string.Format(TableManager.String(53501), tableWorld._intimacy - oldIntimacy), InstanceMsg.Position.Bottom, 2.0f);
				
				if (beforLevelID != levelID)
				{
					string beforeName = TableManager.Instance.GetIntimacyString(beforLevelID);
					string afterName = TableManager.Instance.GetIntimacyString(levelID);
					PopupFXMonsterCloseness fxPopup = PopupManager.Instance.Show<PopupFXMonsterCloseness>(PopupManager.PopupType.FX_Monster_Closeness, Define.PopupAnimation.Open, true);
					fxPopup.InitPopup(output._worldId, levelID, TableManager.String(designWorld._name), beforeName, afterName );
				}
				
				if (beforLevelID < levelID)
				{
					WWWMissionProgress.SendProgress(DesignMission.Condition.Intimacy, levelID, true );
					UnionManager.Instance.CheckIntimacy_Area();
				}
			}
		}

		// Progress counts every returned entry at once; with three greetings, each report below
		// advances by 3.
		WWWMissionProgress.SendProgress(DesignMission.Condition.Greeting, _outputParam._list.Count, false );
		UnionManager.Instance.SendProgress(DesignUnion.Condition.Greeting, 0, _outputParam._list.Count, false );
		GameServicesManager.Instance.ReportAchievement(DesignAchievement.eAchievementType.greeting, _outputParam._list.Count);

		// The greeting report popup is always opened with the full result list; the other views
		// refresh only when present.
		PopupSearchReportGreeting popup = PopupManager.Instance.Show<PopupSearchReportGreeting>(PopupManager.PopupType.SearchReportGreeting, Define.PopupAnimation.Open, true);
		popup.InitPopup(_outputParam._list);

		PopupSearchReport popupReport = PopupManager.Instance.GetPopupScript<PopupSearchReport>(PopupManager.PopupType.SearchReport);
		if (null != popupReport)
		{
			popupReport.UpdateReportState();
		}

		PopupMonsterReport popupMonsterReport = PopupManager.Instance.GetPopupScript<PopupMonsterReport>(PopupManager.PopupType.MonsterReport);
		if (null != popupMonsterReport)
		{
			popupMonsterReport.UpdateMonsterList();
		}

		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
		if (worldScene != null)
		{
			worldScene._globalMenu.UpdateMonsterReport();
		}

		return _outputParam;

	}
}
