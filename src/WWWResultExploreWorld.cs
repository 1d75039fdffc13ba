/*
 * Handles the server reply that ends one world exploration. Req throttles calls through a static
 * timestamp shared by every instance, then hands the input to WebConnector with Ack as the
 * callback. Ack parses the JSON and copies currencies, action points, items and world data into
 * the global game data. It then compares the world's earlier state with the reply's to decide what
 * was newly found or opened, and those flags drive mission, union and achievement progress,
 * analytics and which result popup appears. The earlier world must be read before SetWorld stores
 * the reply, or every comparison sees only new data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ResultExploreWorldParamInput : WWWParamInput
{
	public long	_worldIdx;
	public int	_worldId;
	public long	_charIdx;
	public int	_charId;
	public bool	_useCash;
	public bool _useExploreAP;
}

/// <summary>
/// JsonUtility does not fill DateTime fields, so times arrive as epoch milliseconds in the Double
/// fields and Ack converts them into the matching DateTime fields.
/// </summary>
public class ResultExploreWorldParamOutput : WWWParamOutput
{
	public long							_worldIdx;
	public int							_worldId;
	public long							_charIdx;
	public int							_charId;
	public bool							_useCash;
	public byte							_rumorScheduleId;
	public bool							_isCreateGeneralStore;
	public GeneralStore					_generalStoreData		= new GeneralStore();
	public int							_cash;
	public int							_eventCash;
	public List<Item>					_itemList				= new List<Item>();
	public bool							_isNewEssence;
	public int							_essenceId;
	public int							_exploreAP;
	public DateTime						_exploreAPTime;
	public double						_exploreAPTimeDouble;
	/// <summary>
	/// A positive value is stored in _dungeonAdsList under the reply world's id; zero or less
	/// leaves that list untouched.
	/// </summary>
	public long		 					_dungeonCloseAds;
	/// <summary>
	/// A positive index makes Ack store a MonsterEventData for _worldId, replacing any earlier
	/// entry for that world.
	/// </summary>
	public long		 					_monsterEventIdx;
	public int							_monsterEventId;
	public bool							_isNewEventEssence;
	public int							_eventEssenceId;

	public GetWorldPramOutPutData				_data					= new GetWorldPramOutPutData();
	/// <summary>
	/// Item report handed to the result popups; entries with _isRumor set are counted for
	/// Rumor_Item progress.
	/// </summary>
	public List<ItemReportTownPramOutPutData>	_resultItemList			= new List<ItemReportTownPramOutPutData>();
}

public class WWWResultExploreWorld : WWWData
{
	/// <summary>
	/// Whole seconds of Time.time at the last accepted request, shared by all instances; -1 means
	/// none yet, so the first Req always passes.
	/// </summary>
	static int prevSeconds = -1;

	private string		_baseURL	= "content/world/resultExploreWorld/";

	public bool 						_isCheckRequestSpanTime = true;
	public ResultExploreWorldParamInput	_inputParam				= new ResultExploreWorldParamInput();
	public ResultExploreWorldParamOutput	_outputParam			= new ResultExploreWorldParamOutput();

	public WWWResultExploreWorld()
	{
	}

	public override void Req()
	{
		// A request passes only if at least three whole seconds have gone by. Example: a Req at
		// Time.time 10.7 stores 10; one at 12.2 gives 12 - 10 = 2, so a message is shown and
		// nothing is sent; one at 13.0 gives 3 and passes.
		if (prevSeconds == -1 || (3 <= (int)Math.Truncate((double)Time.time) - prevSeconds))
		{
			prevSeconds = (int)Math.Truncate((double)Time.time);
		}
		else
		{
			InstanceMsg.Instance.AddMsg( 53563, InstanceMsg.Position.Top, 1.0f );
			return;
		}

		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
		_webFormat._isCheckRequestSpanTime = _isCheckRequestSpanTime;
		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		// Sets prevSeconds three seconds back so the next Req after a reply passes at once:
		// Time.time 15.4 stores 12, and 15 - 12 = 3.
		prevSeconds = (int)Math.Truncate((double)Time.time) - 3;
		_outputParam = JsonUtility.FromJson<ResultExploreWorldParamOutput>( response );

		// Fetched before the result check so a failed reply can still end the report popup; null
		// when that popup is not open.
		PopupSearchReport popup = PopupManager.Instance.GetPopupScript<PopupSearchReport>(PopupManager.PopupType.SearchReport);

		if( _outputParam._result != STATE.STATE_SUCCESS )
		{
			Log.Error(string.Format("response content error : {0}", _outputParam._result));

			if (popup != null)
			{
				// EndReport runs after 0.2 seconds; on failure no global data is changed.
				popup.Invoke("EndReport", 0.2f);
			}

			return _outputParam;
		}

		// These lookups are used without null checks, so the honor row, the character and the
		// world must all exist for the reply's values.
		DesignHonor designHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
		Character character = Global.Instance.GetInventory().GetCharacterData(_outputParam._charIdx);
		DesignWorld designWorld = TableManager.Instance.GetWorld(_outputParam._worldId);
		AnalyticsIntegration.Instance.LogRetention("explore_complete", string.Format("{2}", string.Format("{0} {1}", TableManager.String(designHonor._name), TableManager.String(designHonor._subName)), character._grade, TableManager.String(designWorld._name)));

		if (_outputParam._useCash)
		{
			AnalyticsIntegration.Instance.LogRetention("explore_complete_immedi", TableManager.String(designWorld._name));
			WWWMissionProgress.SendProgress( DesignMission.Condition.Search_Immediately, 1 );
			UnionManager.Instance.SendProgress(DesignUnion.Condition.Search_Immediately, 0, 1);
		}

		Global.Instance._GameData._cash					= _outputParam._cash;
		Global.Instance._GameData._eventCash			= _outputParam._eventCash;
		// Epoch milliseconds to DateTime; values below 1 mean no time and become
		// DateTime.MinValue. Example: 3600000 gives one hour past the epoch.
		_outputParam._exploreAPTime						= 1 > _outputParam._exploreAPTimeDouble ? DateTime.MinValue : new DateTime(1970, 1, 1).AddMilliseconds( _outputParam._exploreAPTimeDouble );
		Global.Instance._GameData._exploreActionPoint	= _outputParam._exploreAP;
		Global.Instance._GameData._exploreActionPointUpdateTime	= _outputParam._exploreAPTime;
		if (_outputParam._dungeonCloseAds > 0)
		{
			Global.Instance._GameData._dungeonAdsList[_outputParam._data._worldId] = _outputParam._dungeonCloseAds;
		}

		if (_outputParam._monsterEventIdx > 0)
		{
			MonsterEventData monsterEventData = new MonsterEventData();
			monsterEventData._idx = _outputParam._monsterEventIdx;
			monsterEventData._worldId = _outputParam._worldId;
			monsterEventData._eventId = _outputParam._monsterEventId;
			Global.Instance._GameData._monsterEventList[monsterEventData._worldId] = monsterEventData;
		}

		// Design-id-1 items are collected first and removed in a second loop, because removing
		// from _itemList inside its own foreach would throw.
		List<Item> tmp = new List<Item>();

		foreach (Item item in _outputParam._itemList)
		{
			if (item._designId == 1)
			{
				tmp.Add(item);
			}
		}

		var isGold = false;
		var gold = 0L;
		// Each match is removed before the inventory update, and its count replaces the gold
		// total; if several match, the last count is kept.
		foreach (Item item in tmp)
		{
			_outputParam._itemList.Remove(item);
			isGold = true;
			gold = item._count;
		}
		if (isGold)
		{
			Global.Instance._GameData._gold = gold;
		}

		Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);

		// Rumor entries are counted so Rumor_Item progress is sent once with the total, and not at
		// all when there are none.
		int count = 0;
		foreach( var itemReport in _outputParam._resultItemList )
		{
			if (itemReport._isRumor == true)
				count++;
		}

		if (count > 0)
		{
			WWWMissionProgress.SendProgress( DesignMission.Condition.Rumor_Item, count );
		}

		// Every org value describes the world before this exploration, read before SetWorld below
		// stores the reply's data.
		World orgWorld						= World.Copy(Global.Instance.GetInventory().GetWorld(_outputParam._data._worldId));
		World.eState	orgState			= (World.eState)orgWorld._state;
		// Current UTC shifted by nine hours, used as now for every limit check below.
		DateTime		utcNow				= DateTime.UtcNow.AddHours(9);
		int				orgFindDungeonId	= orgWorld._findDungeonId;
		if (0 < orgFindDungeonId)
		{
			// A finding with less than 1 ms left counts as absent. Example: dungeon 12 whose limit
			// has passed becomes 0, so a fresh dungeon in the reply can count as newly found.
			TimeSpan timeSpan = orgWorld._findDungeonLimit - utcNow;
			if (1 > timeSpan.TotalMilliseconds)
			{
				orgFindDungeonId = 0;
			}
		}

		int		orgFindMonsterId	= orgWorld._findMonsterId;
		if (0 < orgFindMonsterId)
		{
			TimeSpan timeSpan = orgWorld._findMonsterLimit - utcNow;
			if (1 > timeSpan.TotalMilliseconds)
			{
				orgFindMonsterId = 0;
			}
		}

		long	orgEssenceIdx	= orgWorld._findEssenceIdx;
		long	orgEventEssenceIdx	= orgWorld._eventEssenceIdx;

		// These conversions must run before the cur checks below, which read the DateTime limits.
		_outputParam._data._findDungeonLimit		= 1 > _outputParam._data._findDungeonLimitDouble	? DateTime.MinValue : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findDungeonLimitDouble);
		_outputParam._data._findMonsterLimit		= 1 > _outputParam._data._findMonsterLimitDouble	? DateTime.MinValue : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findMonsterLimitDouble);
		_outputParam._data._findEssenceUpdate		= 1 > _outputParam._data._findEssenceUpdateDouble	? DateTime.MinValue : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findEssenceUpdateDouble);

		int		curFindDungeonId	= _outputParam._data._findDungeonId;
		if (0 < curFindDungeonId)
		{
			TimeSpan timeSpan = _outputParam._data._findDungeonLimit - utcNow;
			if (1 > timeSpan.TotalMilliseconds)
			{
				curFindDungeonId = 0;
			}
		}

		int		curFindMonsterId	= _outputParam._data._findMonsterId;
		if (0 < curFindMonsterId)
		{
			TimeSpan timeSpan = _outputParam._data._findMonsterLimit - utcNow;
			if (1 > timeSpan.TotalMilliseconds)
			{
				curFindMonsterId = 0;
			}
		}

		bool	isFindMonster	= false;
		bool	isFindDungeon	= false;
		bool	isFindBoss		= false;
		bool	isFindEssence	= false;
		bool	isFindEventEssence = false;

		// Example: org 0 and cur 12 sets isFindDungeon; org 12 and cur 12 does not, so a dungeon
		// already known is not reported again.
		if (orgFindDungeonId == 0 && 0 < curFindDungeonId)
		{
			isFindDungeon = true;
			DesignDungeon temp = TableManager.Instance.GetDungeon( curFindDungeonId );
			if (temp != null)
			{
				AnalyticsIntegration.Instance.LogRetention("dungeon_find", TableManager.String(temp._name));
				GameServicesManager.Instance.ReportAchievement(DesignAchievement.eAchievementType.findDungeon, 1);
			}
		}

		// isFindMonster is set even when the design row is missing; isFindBoss needs the row and
		// any boss type other than None.
		if (orgFindMonsterId == 0 && 0 < curFindMonsterId)
		{
			isFindMonster = true;

			DesignMonster temp = TableManager.Instance.GetMonster( curFindMonsterId );
			if (temp != null)
			{
				if (temp._isBoss != DesignMonster.BossType.None)
				{
					isFindBoss = true;
				}
				if (temp != null && temp._isBoss == DesignMonster.BossType.WorldBoss)
				{
					AnalyticsIntegration.Instance.LogRetention("boss_find", string.Format("{0} {1}", TableManager.String(designHonor._name), TableManager.String(designHonor._subName)));
				}
				else
				{
					AnalyticsIntegration.Instance.LogRetention("monster_find", string.Format("{0}", temp._grade));
				}
			}
		}

		// A missing production row only skips the analytics log, not the flag.
		if (orgEssenceIdx == 0 && 0 < _outputParam._data._findEssenceIdx)
		{
			isFindEssence = true;
			DesignEssenceProduction des = TableManager.Instance.getEssenceProduction(_outputParam._essenceId);
			if (des != null)
			{
				if (_outputParam._isNewEssence == true)
					AnalyticsIntegration.Instance.LogRetention("essence_find_new", string.Format("{0} {1}", string.Format(TableManager.String(102113), des._level), TableManager.String(des._name)));
				else
					AnalyticsIntegration.Instance.LogRetention("essence_find", string.Format("{0} {1}", string.Format(TableManager.String(102113), des._level), TableManager.String(des._name)));
			}
		}

		// An event essence counts as found only if the world had none before and the reply has one.
		if (orgEventEssenceIdx == 0 && 0 < _outputParam._data._eventEssenceIdx)
		{
			isFindEventEssence = true;
			DesignEventEssenceProduction des = TableManager.Instance.getEventEssenceProduction(_outputParam._eventEssenceId);
			if (des != null)
			{
				if (_outputParam._isNewEventEssence == true)
					AnalyticsIntegration.Instance.LogRetention("event_essence_find_new", string.Format("{0} {1}", string.Format(TableManager.String(102113), des._level), TableManager.String(des._name)));
				else
					AnalyticsIntegration.Instance.LogRetention("event_essence_find", string.Format("{0} {1}", string.Format(TableManager.String(102113), des._level), TableManager.String(des._name)));
			}
		}

		Global.Instance.GetInventory().SetWorld( _outputParam._data );

		WorldScene world = SceneDirector.GetCurScene() as WorldScene;

		if( world != null )
		{
			WorldManager worldManager = world.GetWorldManager();
			world.UpdateTopInfo();
			worldManager.UpdateWorldState();
			world.CheckDungeonEvent();
			world.CheckGeneralStore();
			world._globalMenu.CheckFastSearchAfterTutorial();
		}

		bool	isOpenNow	= false;

		// A world counts as opened now only when it moves from close or open to explore.
		if (orgState == World.eState.close || orgState == World.eState.open)
		{
			if (_outputParam._data._state == (int)World.eState.explore)
			{
				isOpenNow = true;
				AnalyticsIntegration.Instance.LogRetention("world_open", TableManager.String(designWorld._name));
				WWWMissionProgress.SendProgress(DesignMission.Condition.New_Area, 1);
				WWWMissionProgress.SendProgress(DesignMission.Condition.Area_Open, 1, true, _outputParam._data._worldId);
			}
		}

		// Sent for every successful reply, whether anything was found or not.
		WWWMissionProgress.SendProgress(DesignMission.Condition.Search_Complete, 1);
		UnionManager.Instance.SendProgress(DesignUnion.Condition.Search_Complete, 0, 1);
        GameServicesManager.Instance.ReportAchievement(DesignAchievement.eAchievementType.completeExplore, 1);

		// Convert.ToDateTime parses the start and end strings and throws FormatException on text
		// it cannot read.
		if( _outputParam._isCreateGeneralStore )
		{
			AnalyticsIntegration.Instance.LogRetention("generalstore_find");
			
			Global.Instance._GameData._isGeneralStoreRefresh = false;
			Global.Instance._GameData._inventory._generalStore	= _outputParam._generalStoreData;
			Global.Instance._GameData._inventory._generalStore._startTime	= Convert.ToDateTime(Global.Instance._GameData._inventory._generalStore._strStartTime);
			Global.Instance._GameData._inventory._generalStore._endTime = Convert.ToDateTime(Global.Instance._GameData._inventory._generalStore._strEndTime);
		}

		// With the report popup open, finding progress is sent, the popup gets the result and Ack
		// returns early, so the popups and scenario checks below run only without it.
		if (null != popup)
		{	//	탐색 성공 경축..

			if (isFindDungeon)
			{
				WWWMissionProgress.SendProgress(DesignMission.Condition.Find_Dungeon, 1);
				UnionManager.Instance.SendProgress(DesignUnion.Condition.Find_Dungeon, 0, 1);
			}

			if (isFindBoss)
			{
				WWWMissionProgress.SendProgress(DesignMission.Condition.Find_Boss_Monster, 1);
				UnionManager.Instance.SendProgress(DesignUnion.Condition.Find_Boss_Monster, 0, 1);
			}

			if (isFindEssence)
			{
				WWWMissionProgress.SendProgress(DesignMission.Condition.Find_Essence, 1);
			}

			popup.ResultExploreWorld(_outputParam, isFindDungeon, isFindMonster, isFindEssence, isFindEventEssence);

			return _outputParam;
		}
		else
		{	//	오토 탐색
			// Without the report popup the search info and speed-up popups close and control falls
			// through to the result popup.
			PopupManager.Instance.Close(PopupManager.PopupType.SearchInfo, Define.PopupAnimation.Close);
			PopupManager.Instance.Close(PopupManager.PopupType.SearchSpeedUp, Define.PopupAnimation.Close);
        }

		if (null != world)
		{
			if( isOpenNow )
			{
				WorldManager worldManager = world.GetWorldManager();
				if (worldManager != null)
				{
					worldManager._opeenEffectList.Add(_outputParam._data._worldId);
				}
			}

			world._globalMenu.UpdateSearchReport();
			Tutorial.SendTutorial(DesignTutorial.Group.SearchComplete);
		}

		// The store-appearance popup takes priority; the plain result popup needs no new store and
		// a WorldScene. Both get the org values to show what changed.
		if (_outputParam._isCreateGeneralStore)
		{
			PopupFXGeneralStoreAppear fxPopup = PopupManager.Instance.Show<PopupFXGeneralStoreAppear>(PopupManager.PopupType.FX_GeneralStore_Appear, Define.PopupAnimation.None, true);
			fxPopup.InitPopup(_outputParam._data._worldId, _outputParam._charIdx, _outputParam._charId, _outputParam._resultItemList, orgFindDungeonId, orgFindMonsterId, orgEssenceIdx, orgEventEssenceIdx, isOpenNow, orgWorld);
		}
		else if (null != world)
		{
			// 팝업 출력..
			PopupSearchResult resultPopup = PopupManager.Instance.Show<PopupSearchResult>(PopupManager.PopupType.SearchResult, Define.PopupAnimation.Open, true);
			resultPopup.InitPopup(_outputParam._data._worldId, _outputParam._charIdx, _outputParam._charId, _outputParam._resultItemList, orgFindDungeonId, orgFindMonsterId, orgEssenceIdx, orgEventEssenceIdx, isOpenNow, orgWorld);
		}

		PopupSearch popupSearch = PopupManager.Instance.GetPopupScript<PopupSearch>(PopupManager.PopupType.Search);

		if( null != popupSearch )
		{
			popupSearch.SelectArea();

			popupSearch.InitPopup( _outputParam._data._worldId );
		}

		PopupFastSearch popupFastSearch = PopupManager.Instance.GetPopupScript<PopupFastSearch>(PopupManager.PopupType.FastSearch);
		if (null != popupFastSearch)
		{
			popupFastSearch.AddCard(_outputParam._charIdx);
		}

		PopupCharacterInfo popupCharacterInfo = PopupManager.Instance.GetPopupScript<PopupCharacterInfo>(PopupManager.PopupType.CharacterInfo);
		if (null != popupCharacterInfo)
		{
			popupCharacterInfo.getCharacterList().initList( false, false );
			popupCharacterInfo.UpdateCharacterInfo();
		}

		// Monster battle and defense scenarios for this world are sent, other non world-open ones
		// are skipped, and the loop stops at the first world-open scenario CheckScenario accepts.
		List<int> alRefIds = null;
		alRefIds = TableManager.Instance.getScenarioListFromWorldID(0, _outputParam._data._worldId);
		if (alRefIds != null)
		{
			DesignScenario designScenario = null;
			foreach (int refId in alRefIds)
			{
				designScenario = TableManager.Instance.getScenarioLastStep(refId);
				if (designScenario == null)
				{
					continue;
				}

				if (designScenario._type == DesignScenario.Type.MonsterBattle || designScenario._type == DesignScenario.Type.MonsterDefense)
				{
					Scenario.SendScenario(refId, _outputParam._data._worldId);
				}

				if (designScenario._type != DesignScenario.Type.WorldOpen)
				{
					continue;
				}

				if (Scenario.CheckScenario(refId, _outputParam._data._worldId))
				{
					break;
				}
			}
		}	//	if (alRefIds != null)

		return _outputParam;
	}
}
