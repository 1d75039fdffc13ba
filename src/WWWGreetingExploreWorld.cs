/*
 * Greets the monster found in one explored world and applies the outcome. The caller sets the
 * world and monster-event ids. On success, Ack updates items and the world record, drops the
 * world's monster event, and shows intimacy messages and effects. It also attaches a skill-book
 * display for the present book result and reports greeting progress by one. Finally it refreshes
 * any open report popups and the world menu, then closes the battle popup. PresentBook also builds
 * reward-book values through SetBook.
 */
using UnityEngine;
using System;
using System.Collections.Generic;		// Generic 모두 사용, List 포함.

/////////////////////////////////////////////////
/**
@class GreetingExploreWorldParamInput
@brief 파라미터 - input
*/
public class GreetingExploreWorldParamInput : WWWParamInput
{
	public long		_worldIdx;
	public int		_worldId;
	public long		_monsterEventIdx;
	public int		_monsterEventId;
}

/////////////////////////////////////////////////
/**
@class GreetingExploreWorldParamOutput
@brief 파라미터 - output
*/
public class GreetingExploreWorldParamOutput : WWWParamOutput
{
	public long		_worldIdx;
	public int		_worldId;
	public byte		_rumorScheduleId;
	public PresentBook _presentBook;
	public long		_monsterEventIdx;
	public int		_monsterEventId;
	public GetWorldPramOutPutData _data = new GetWorldPramOutPutData();
	public List<Item>	_itemList = new List<Item>();
}

/// <summary>
/// Holds the present book outcome: _isResult picks the success or failed skill-book display in Ack,
/// and _rewardItem is the item shown either way.
/// </summary>
[Serializable]
public class PresentBook
{
	public bool _isResult = false;
	public Item _rewardItem = new Item();

	/// <summary>
	/// Builds a book whose reward item takes the design item's index, the given count and a set
	/// condition flag; for example, count 2 with isResult true yields a successful book of two
	/// items.
	/// </summary>
	static public PresentBook SetBook(DesignItem designItem, int itemCount, bool isResult)
	{
		PresentBook book = new PresentBook();
		book._rewardItem = new Item();
		book._rewardItem._designId = designItem._index;
		book._rewardItem._count = itemCount;
		book._rewardItem._isCondition = true;
		book._isResult = isResult;
		return book;

	}

}


public class WWWGreetingExploreWorld : WWWData
{
	private string _baseURL = "content/world/greetingExploreWorld/";
	public  GreetingExploreWorldParamInput  _inputParam;
	public  GreetingExploreWorldParamOutput _outputParam;

	public WWWGreetingExploreWorld()
	{
		_inputParam  = new GreetingExploreWorldParamInput();
		_outputParam = new GreetingExploreWorldParamOutput();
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
		_outputParam = JsonUtility.FromJson<GreetingExploreWorldParamOutput>(response);

		//Data 에러 체크
		if(_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		//items update
		Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);

		// This is fetched before SetWorld, so the analytics grade and old intimacy describe the
		// world as it was before this greeting.
		World tableWorld = Global.Instance.GetInventory().GetWorld(_outputParam._worldId);
		DesignMonster monsterDesign = TableManager.Instance.GetMonster(tableWorld._findMonsterId);
		AnalyticsIntegration.Instance.LogRetention("battle_catchmonster_greeting", monsterDesign._grade.ToString());

		// Milliseconds from the Unix epoch become DateTime values; anything below 1 becomes
		// default(DateTime).
		_outputParam._data._findDungeonLimit = (1 > _outputParam._data._findDungeonLimitDouble) ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findDungeonLimitDouble);
		_outputParam._data._findMonsterLimit = (1 > _outputParam._data._findMonsterLimitDouble) ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findMonsterLimitDouble);
		_outputParam._data._findEssenceUpdate = (1 > _outputParam._data._findEssenceUpdateDouble) ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findEssenceUpdateDouble);
		
		int oldIntimacy = 0;
		if (null != tableWorld)
		{
			oldIntimacy = tableWorld._intimacy;
		}
		Global.Instance._GameData._inventory.SetWorld(_outputParam._data);

		// The record is re-read after storing so intimacy comparisons use the updated value; the
		// monster event keyed by this world id is removed next.
		tableWorld = Global.Instance._GameData._inventory.GetWorld(_outputParam._worldId);
		Global.Instance._GameData._monsterEventList.Remove(_outputParam._worldId);

		DesignWorld designWorld = tableWorld.GetDesignWorld();
		// At or above the fourth intimacy threshold, only a fixed message appears. Otherwise the
		// difference is shown (old 20 and new 35 shows 15). Differing level ids open the closeness
		// effect popup, and only a rise sends intimacy mission progress and the union area check.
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
				PopupFXMonsterCloseness popup = PopupManager.Instance.Show<PopupFXMonsterCloseness>(PopupManager.PopupType.FX_Monster_Closeness, Define.PopupAnimation.Open, true);
				popup.InitPopup(_outputParam._worldId, levelID, TableManager.String(designWorld._name), beforeName, afterName );
			}
			
			if (beforLevelID < levelID)
			{
				WWWMissionProgress.SendProgress(DesignMission.Condition.Intimacy, levelID, true );
				UnionManager.Instance.CheckIntimacy_Area();
			}
		}


		// The skill-book component goes on InstanceMsg's last panel; both intimacy branches above
		// add a message just before this.
		GetSkillBook getBook = InstanceMsg.Instance.getLastPanel().gameObject.AddComponent<GetSkillBook>();

		if (false == _outputParam._presentBook._isResult)
		{
			getBook.setType(GetSkillBook.eType.greet_failed, _outputParam._presentBook._rewardItem);
		}
		else
		{
			getBook.setType(GetSkillBook.eType.greet, _outputParam._presentBook._rewardItem);
		}

		// A single greeting counts as 1 for mission, union and achievement progress.
		WWWMissionProgress.SendProgress(DesignMission.Condition.Greeting, 1, false );
		UnionManager.Instance.SendProgress(DesignUnion.Condition.Greeting, 0, 1, false );
		GameServicesManager.Instance.ReportAchievement(DesignAchievement.eAchievementType.greeting, 1);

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

		// With the monster report popup open, the greeting report refreshes its whole list;
		// otherwise it refreshes only its monster list.
		PopupSearchReportGreeting popupGreeting = PopupManager.Instance.GetPopupScript<PopupSearchReportGreeting>(PopupManager.PopupType.SearchReportGreeting);
		if (null != popupGreeting)
		{
			if (null != popupMonsterReport)
			{
				popupGreeting.UpdateMonsterListAll();
			}
			else
			{
				popupGreeting.UpdateMonsterList();
			}
		}

		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
		if (worldScene != null)
		{
			worldScene._globalMenu.UpdateMonsterReport();
		}

		// The battle popup is closed last, after all views are refreshed.
		PopupManager.Instance.Close(PopupManager.PopupType.Battle, Define.PopupAnimation.Close);
		

		return _outputParam;

	}
}
