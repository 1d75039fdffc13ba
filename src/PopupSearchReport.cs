/*
 * Runs the batch report of completed searches and camps and then offers bulk actions on the
 * results. InitPopup queues the completed world searches, and the completed camps too unless camp
 * reports were already checked. It then builds three tab views and either shows report data
 * already held by the shared manager or starts a request loop behind a loading effect. NextReport
 * sends one request per call, and the result handlers add each result to the visible tab and to
 * the shared manager. CheckNext paces the next call, and the loop ends in EndReport when action
 * points run out, both queues empty or the inventory fills. GreetingAll and CancelOccupyDungeonAll
 * act on the stored results through bit-filter options.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupSearchReport : PopupBase
{
	/// <summary>
	/// These controls stay hidden while the loop runs, and EndReport shows them.
	/// </summary>
	private UnityEngine.GameObject _warning;
	private UnityEngine.GameObject _close;
	private UnityEngine.GameObject _greetingAll;
	private UnityEngine.GameObject _moveDungeon;
	private UnityEngine.GameObject _option;

	private UILabel _exploreAPCount;

	/// <summary>
	/// This is keyed by tab button name, and the same keys are used for _selectTapName and for the
	/// parent name that OnTap reads.
	/// </summary>
	private Dictionary<string, SearchReportView.ReportView> _viewList = new Dictionary<string, SearchReportView.ReportView>();
	private string _selectTapName = string.Empty;

	/// <summary>
	/// Both queues are consumed from the front by NextReport.
	/// </summary>
	private List<World> _reportWorld;
	private List<WorldCamp> _reportWorldCamp;
    private bool _isCreateGeneralStore = false;
    /// <summary>
    /// Only the Close button sets this flag, so the shared report data survives any other way the
    /// popup is destroyed.
    /// </summary>
    private bool _isDestroyReportData = false; // 상점으로 넘어가는 경우에는 탐색 보상 컨텐츠 설정 풀에 있는 데이터가 남아 있어야 한다.
	/// <summary>
	/// This holds the world id of the first boss found in this run, and 0 means none.
	/// </summary>
	private int _bossEncounterWorldId = 0;	
	/// <summary>
	/// This is the Time.time of the last request sent by NextReport, which CheckNext uses to space
	/// the requests.
	/// </summary>
	private float _prevReq = 0f;

	// ---------------------------------
	public void InitPopup()
	// ---------------------------------
	{
        _isCreateGeneralStore = false;
        _bossEncounterWorldId = 0;

		_reportWorld = Global.Instance.GetInventory().GetSearchCompleteWorldList();
        // When camp reports were already checked, an empty list is used so that the loop handles
        // worlds only.
        if (Global.Instance._GameData._isCheckCampReport == false)
        { _reportWorldCamp = Global.Instance.GetInventory().GetCompleteWorldCampList(); }
        else
        { _reportWorldCamp = new List<WorldCamp>(); }


		_warning = transform.Find("Warning").gameObject;
		_warning.SetActive(false);
		_close = transform.Find("Close").gameObject;
		_close.SetActive(false);
		_greetingAll = transform.Find("GreetingAll").gameObject;
		_greetingAll.SetActive(false);

		_moveDungeon = transform.Find("MoveDungeon").gameObject;
		_moveDungeon.SetActive(false);

		_option = transform.Find("Option").gameObject;
		_option.SetActive(false);

		_exploreAPCount = transform.Find("LimitCount").GetComponent<UILabel>();
		UpdateExploreAP();
		
		SearchReportView.ReportAllView allView = transform.Find("AllRoot").gameObject.AddComponent<SearchReportView.ReportAllView>();
		allView.Init("AllBtn", transform.Find("AllBtn"), transform.Find("AllRoot"), this);

		SearchReportView.ReportSearchView searchView = transform.Find("SearchRoot").gameObject.AddComponent<SearchReportView.ReportSearchView>();
		searchView.Init("SearchDetailBtn", transform.Find("SearchDetailBtn"), transform.Find("SearchRoot"), this);
		
		SearchReportView.ReportCampView campView = transform.Find("CampRoot").gameObject.AddComponent<SearchReportView.ReportCampView>();
		campView.Init("CampDetailBtn", transform.Find("CampDetailBtn"), transform.Find("CampRoot"), this);
		
		allView.On();
		searchView.Off();
		campView.Off();
		
		// Dictionary.Add throws on a repeated key, so InitPopup must run only once per popup
		// instance.
		_viewList.Add("AllBtn", allView);
		_viewList.Add("SearchDetailBtn", searchView);
		_viewList.Add("CampDetailBtn", campView);
		
		_selectTapName = "AllBtn";

		foreach (SearchReportView.ReportView view in _viewList.Values)
		{
			// Every tab button sends its clicks to OnTap.
			SceneDirector.BuildButtonMessage(view._tap.gameObject, this, "OnTap");
		}

        // When the shared manager already holds results, they are shown without new requests.
        // Otherwise the loop starts after 0.1 s behind the loading effect, which EndReport later
        // closes.
        if (Global.Instance._searchReportDataManager.Count > 0)
        {
            Invoke("Show", 0.1f);
        }
        else
        {
            Invoke("NextReport", 0.1f);
            PopupFXSearchLoading popup = PopupManager.Instance.Show<PopupFXSearchLoading>(PopupManager.PopupType.FX_Search_Loading, Define.PopupAnimation.None);
            popup.InitPopup();
        }
	}
	// ---------------------------------
	void Update()
	// ---------------------------------
	{
	
	}

	private void NextReport()
	{
		// The loop stops when action points are used up, when both queues are empty or when the
		// inventory is full. Each stop goes through EndReport after 0.1 s.
		if (0 >= Global.Instance._GameData._exploreActionPoint)
        {
            Invoke("EndReport", 0.1f);
            return;
        }

		if (0 >= _reportWorld.Count && 0 >= _reportWorldCamp.Count)
		{
			Invoke("EndReport", 0.1f);
			return;
		}

		if (Global.Instance._GameData.isItemFull(0))
		{
			Invoke("EndReport", 0.1f);
			return;
		}
	
		_prevReq = Time.time;

		// All worlds are reported before any camp, and one entry is sent and removed per call.
		// Reporting spends explore action points rather than cash.
		if (0 < _reportWorld.Count)
		{
			WWWResultExploreWorld www	= WebConnector.Instance.Add<WWWResultExploreWorld>();
			www._isCheckRequestSpanTime	= false;
			www._inputParam._worldIdx	= _reportWorld[0]._idx;
			www._inputParam._worldId	= _reportWorld[0]._worldId;
			www._inputParam._charIdx	= _reportWorld[0]._charIdx;
            www._inputParam._charId     = _reportWorld[0]._charId;            
			www._inputParam._useCash	= false;
			www._inputParam._useExploreAP = true;
			www.Req();

			_reportWorld.RemoveAt(0);
		}
		else if (0 < _reportWorldCamp.Count)
		{
			WWWReportWorldCamp2 www = WebConnector.Instance.Add<WWWReportWorldCamp2>();
			www._inputParam._campId = _reportWorldCamp[0]._campId;
			www._inputParam._campIdx = _reportWorldCamp[0]._campIdx;
			www._inputParam._worldId = _reportWorldCamp[0]._worldId;
			www._inputParam._useExploreAP = true;
			www.Req();		
			_reportWorldCamp.RemoveAt(0);
		}
	}

	public void ResultExploreWorld(ResultExploreWorldParamOutput output, bool findDungeon, bool findMonster, bool findEssence, bool findEventEssence)
	{
		// A world missing from the table is skipped without being stored, but the loop still
		// continues.
		DesignWorld world = TableManager.Instance.GetWorld(output._worldId);
		if (null == world)
		{
			CheckNext(output);
			return;
		}

		SearchReportData addData = new SearchReportData();
		addData.Set(output, findDungeon, findMonster, findEssence, findEventEssence);

		// The result goes only to the visible tab, either search detail or all. If the detail view
		// rejects it by returning null, it is neither stored nor checked for bosses or the store.
		if (_selectTapName.Equals("SearchDetailBtn"))
		{
			SearchReportView.ReportSearchView view = _viewList["SearchDetailBtn"] as SearchReportView.ReportSearchView;
			if (null == view.AddReportResultItem(addData))
			{
				CheckNext(output);
				return;
			}
		}
		else if (_selectTapName.Equals("AllBtn"))
		{
			SearchReportView.ReportAllView view = _viewList["AllBtn"] as SearchReportView.ReportAllView;
			view.AddReportResultItem(addData);
		}

        // 명장 creation
		if (true == output._isCreateGeneralStore)
		{
			// The flag is latched for the whole run and read by EndReport.
			_isCreateGeneralStore = true;
		}

		// Only the first boss is kept. A non-boss find leaves the id at 0, so a later boss can
		// still register.
		if (true == findMonster && _bossEncounterWorldId == 0)
		{
			DesignMonster monster = TableManager.Instance.GetMonster(output._data._findMonsterId);
			if (null != monster)
			{
				if (0 != monster._isBoss)
				{
					_bossEncounterWorldId = output._worldId;
				}
			}
		}

        // Results are stored whichever tab is visible, except on the early returns above.
        Global.Instance._searchReportDataManager.Add(addData);
        CheckNext(output);
	}
	
	public void ResultWorldCamp(ReportWorldCamp2ParamOutput outputParam)
	{
		// This mirrors ResultExploreWorld for camps, which go to the camp detail tab or the all
		// tab.
		DesignWorldCamp world = TableManager.Instance.GetDesignWorldCamp(outputParam._camp._campId);
		if (null == world)
		{
			CheckNext(outputParam);
			return;
		}

		if (_selectTapName.Equals("CampDetailBtn"))
		{
			SearchReportView.ReportCampView view = _viewList["CampDetailBtn"] as SearchReportView.ReportCampView;
			if (null == view.AddReportResultItem(outputParam))
			{
				CheckNext(outputParam);
				return;
			}
		}
		else if (_selectTapName.Equals("AllBtn"))
		{
			SearchReportView.ReportAllView view = _viewList["AllBtn"] as SearchReportView.ReportAllView;
			view.AddReportResultItem(outputParam);
		}

        Global.Instance._searchReportDataManager.AddCampData(outputParam);
		CheckNext(outputParam);
	}

	public void UpdateReportState()
	{
		SearchReportView.ReportView view = _viewList[_selectTapName];
		view.Refresh();
	}

	private void Show()
	{
		// This path skips the loop entirely, so EndReport runs at once and finds no loading popup
		// to close.
		SearchReportView.ReportView view = _viewList[_selectTapName];
		if (null != view)
		{
			view.Refresh();
		}

		EndReport();
	}

	private void CheckNext(ResultExploreWorldParamOutput output)
	{
		// This refreshes the action point label, then sends a fresh explore request for the same
		// world and character before the stop checks, so even the last reported world gets one.
		UpdateExploreAP();

		WWWExploreWorld www		= WebConnector.Instance.Add<WWWExploreWorld>();
		www._isCheckRequestSpanTime	= false;
		www._inputParam._worldIdx	= output._worldIdx;
		www._inputParam._worldId	= output._worldId;
        www._inputParam._charIdx    = output._charIdx;
		www._inputParam._charId		= output._charId;
		www.Req();

		if (Global.Instance._GameData.isItemFull(0))
		{
			Invoke("EndReport", 0.1f);
			return;
		}

		if (0 >= Global.Instance._GameData._exploreActionPoint)
		{
			Invoke("EndReport", 0.1f);
			return;
		}

		// The next call waits until 0.25 s after the last send, but never less than 0.1 s. An
		// elapsed time of 0.08 gives 0.17, 0.2 gives 0.05 raised to 0.1, and 0.3 or more gives
		// 0.1.
		float time = Time.time - _prevReq;
		float min = 0.1f;
		float max = 0.25f;
		if (max <= time)
		{
			time = min;
		}
		else
		{
			time = max - time;
			time = Mathf.Max(time, min);
		}

		Invoke("NextReport", time);
	}
	
	/// <summary>
	/// Camps get no follow-up request, but the stop checks and pacing are the same.
	/// </summary>
	private void CheckNext(ReportWorldCamp2ParamOutput output)
	{
		UpdateExploreAP();
		
		if (Global.Instance._GameData.isItemFull(0))
		{
			Invoke("EndReport", 0.1f);
			return;
		}
		
		if (0 >= Global.Instance._GameData._exploreActionPoint)
		{
			Invoke("EndReport", 0.1f);
			return;
		}
		
		float time = Time.time - _prevReq;
		float min = 0.1f;
		float max = 0.25f;
		if (max <= time)
		{
			time = min;
		}
		else
		{
			time = max - time;
			time = Mathf.Max(time, min);
		}
		
		Invoke("NextReport", time);
	}

	private void EndReport()
	{
		PopupFXSearchLoading loadingScript = PopupManager.Instance.GetPopupScript<PopupFXSearchLoading>(PopupManager.PopupType.FX_Search_Loading);
		if( loadingScript != null)
		{
			loadingScript.ClosePopup();			
		}

		// The warning is shown only when the inventory is full, while the other controls are
		// always shown.
		_warning.SetActive(Global.Instance._GameData.isItemFull(0));
		_close.SetActive(true);
		_greetingAll.SetActive(true);
		_moveDungeon.SetActive(true);
		_option.SetActive(true);

		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
		if (null != worldScene)
		{
			worldScene._globalMenu.UpdateSearchReport();
		}

		// A boss encounter takes priority over the general store, and in that case the store flag
		// stays set for a later ShowGeneralStoreAppear call.
		if (_bossEncounterWorldId > 0)
		{
			ShowBossBossEncounter();
		}
		else if (_isCreateGeneralStore)
        {
            ShowGeneralStoreAppear();
        }
	}

	public void EndScenario(int group)
	{
		// 튜토리얼 호출 전에 Popup이 Close되지 않은 가능성 있음
		Invoke("CheckScenario", 0.1f);
	}

	private void UpdateExploreAP()
	{
		// Zero or fewer points show a fixed string, otherwise the count is formatted in.
		if (0 >= Global.Instance._GameData._exploreActionPoint)
		{
			_exploreAPCount.text = TableManager.String(51511);
		}
		else
		{
			_exploreAPCount.text = string.Format(TableManager.String(51509), Global.Instance._GameData._exploreActionPoint);
		}
	}
    public void ShowGeneralStoreAppear()
    {
        // The popup is shown once and the flag is cleared, so a repeat call does nothing.
        if (true == _isCreateGeneralStore)
        {
            PopupFXGeneralStoreAppear popup = PopupManager.Instance.Show<PopupFXGeneralStoreAppear>(PopupManager.PopupType.FX_GeneralStore_Appear, Define.PopupAnimation.None);
            popup.InitPopup();
            _isCreateGeneralStore = false;
        }
    }

	public void ShowBossBossEncounter()
	{
		// The id is reset after showing, so the encounter popup opens only once per run.
		if (_bossEncounterWorldId > 0)
		{
			PopupBossEncounter popupBoss = PopupManager.Instance.Show<PopupBossEncounter>(PopupManager.PopupType.BossEncounter);
			popupBoss.InitPopup(_bossEncounterWorldId, true);
			_bossEncounterWorldId = 0;
		}
	}

	public override void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("Close"))
		{
			// This marks the shared report data for clearing in OnDestroy. The event essence
			// request is sent only when the inventory returns at least one index.
			_isDestroyReportData = true;
			List<long> list = Global.Instance.GetInventory().GetEventEssenceIdxListFromWorld();
			if (0 < list.Count)
			{
				WWWGetEventEssence www = WebConnector.Instance.Add<WWWGetEventEssence>();
				www._inputParam._eventEssenceIdxList = list;
				www.Req();
			}
			PopupManager.Instance.Close(gameObject);
		}
		else if (btn.gameObject.name.Equals("Option"))
		{
			PopupSearchReportOption popupSchOption = PopupManager.Instance.Show<PopupSearchReportOption>(PopupManager.PopupType.SearchReportOption);
			popupSchOption.InitPopup();
		}
		else if (btn.gameObject.name.Equals("GreetingAll"))
		{
			GreetingAll(btn);
		}
		else if (btn.gameObject.name.Equals("MoveDungeon"))
		{
			CancelOccupyDungeonAll(btn);
		}
	}

    /// <summary>
    /// This applies the same filter as the first pass of GreetingAll, which needs a found monster
    /// id, a report flagged with a monster and no found boss index.
    /// </summary>
    public List<World> GetMonsterList()
    {
        List<World> list = new List<World>();

        var dataManager = Global.Instance._searchReportDataManager;
        foreach (var reportData in dataManager._searchReportDataList.Values)
        {
            // 잠시 캐슁 없이 시도한다
            World recordItem = Global.Instance.GetInventory().GetWorld(reportData._output._worldId);

            if (recordItem._findMonsterId == 0
            || reportData._findMonster == false)
            {
                continue;
            }

            // 보스 재 조우 시 보상이 없는 관계로 이전 목록 제외(데이터에 담았다가 퀘스트 목록에서 제외)
            if (recordItem._findBossMonsterIdx > 0)
            {
                continue;
            }

            list.Add(recordItem);
        }

        return list;
    }

    private void GreetingAll(UIButton btn)
	{
		int greetingFilter = Option.GetOption (Option.OptionType.GreetingFilter);

		// A filter of 0 means nothing is selected. An exact value of 1 accepts every grade, and
		// any other value is tested bit by bit per grade, so 10 (binary 1010) accepts grades 1 and
		// 3.
		if (greetingFilter == 0)
		{
			InstanceMsg.Instance.AddMsg(53672, InstanceMsg.Position.Top, 1.0f);
			return;
		}

		SearchReportDataManager dataManager = Global.Instance._searchReportDataManager;
		if (0 == dataManager._searchReportDataList.Count)
		{
			return;
		}

		bool isCheckGreetingIntimacy = (Option.GetOption (Option.OptionType.CheckGreetingIntimacy) == 1) ? true : false;
		DesignWorld worldTest = null;

		List<SearchReportData> listByRequire = new List<SearchReportData>();
		foreach (var reportData in dataManager._searchReportDataList.Values)
		{
			World recordItem = Global.Instance.GetInventory().GetWorld(reportData._output._worldId);
			
			if (recordItem._findMonsterId == 0
				|| reportData._findMonster == false)
			{
				continue;
			}

			// 보스 재 조우 시 보상이 없는 관계로 이전 목록 제외(데이터에 담았다가 퀘스트 목록에서 제외)
			if (recordItem._findBossMonsterIdx > 0)
			{
				continue;
			}

			listByRequire.Add(reportData);
		}

		if (listByRequire.Count == 0)
		{
			InstanceMsg.Instance.AddMsg(53678, InstanceMsg.Position.Top, 1.0f);
			return;
		}

		// The request is created before the second pass, and it is disposed instead of sent if
		// nothing is added.
		WWWGreetingAll www = WebConnector.Instance.Add<WWWGreetingAll>();

		foreach (SearchReportData reportData in listByRequire)
		{
			World recordItem = Global.Instance.GetInventory().GetWorld(reportData._output._worldId);

			DesignMonster monster = TableManager.Instance.GetMonster(recordItem._findMonsterId);

			// 보스
			if (monster._isBoss != 0)
			{
				continue;
			}

			// 우호도가 없는 몬스터
			if (TableManager.Instance.CheckMonsterFallenEvent(monster._index) == true)
			{
				continue;
			}

			if (monster._intimacyPlus == 0)
			{
				continue;
			}

			// 조건에 맞지 않는 몬스터
			if (isCheckGreetingIntimacy == true)
			{
				worldTest = recordItem.GetDesignWorld();
				if (worldTest._needIntimacyPoint4 <= recordItem._intimacy)
				{
					continue;
				}
			}

			if (greetingFilter == 1)
			{
				GreetingDataInput input = new GreetingDataInput ();
				input._worldIdx = recordItem._idx;
				input._worldId = recordItem._worldId;

				MonsterEventData eventMonsterData = null;
				// When the world has event monster data, its index and event id are added to the
				// entry.
				if (Global.Instance._GameData.GetEventMonsterData(recordItem._worldId, out eventMonsterData))
				{
					input._monsterEventIdx = eventMonsterData._idx;
					input._monsterEventId = eventMonsterData._eventId;
				}

				www._inputParam._list.Add (input);
				continue;
			}

			if ((greetingFilter & (1 << monster._grade)) > 0)
			{
				GreetingDataInput input = new GreetingDataInput ();
				input._worldIdx = recordItem._idx;
				input._worldId = recordItem._worldId;

				MonsterEventData eventMonsterData = null;
				if (Global.Instance._GameData.GetEventMonsterData(recordItem._worldId, out eventMonsterData))
				{
					input._monsterEventIdx = eventMonsterData._idx;
					input._monsterEventId = eventMonsterData._eventId;
				}

				www._inputParam._list.Add (input);
			}
		}

		if (0 == www._inputParam._list.Count)
		{
			// When the second pass removed everything, a greeting popup opens with an empty item
			// list, and the unused request is disposed.
			if (listByRequire.Count > 0)		// 필터링은 거쳤지만 보상이 남아잇는 경우
			{
				List<Item> listAll = new List<Item>();

				PopupSearchReportGreeting greeting = PopupManager.Instance.Show<PopupSearchReportGreeting>(PopupManager.PopupType.SearchReportGreeting);
				greeting.InitPopup(listAll);

			}
			else
			{
				InstanceMsg.Instance.AddMsg(53678, InstanceMsg.Position.Top, 1.0f);
			}

			www.Dispose();
			return;
		}

		www._reqButton = btn;
		www.Req();
	}

	private void CancelOccupyDungeonAll(UIButton btn)
	{
		int dungeonOccupyCancelFilter = Option.GetOption(Option.OptionType.DungeonOccupyCancelFilter);
		int supplierOccupyCancelFilter = Option.GetOption(Option.OptionType.SupplierOccupyCancelFilter);


		// A dungeon filter of 0 blocks the whole action, suppliers included.
		if (dungeonOccupyCancelFilter == 0)
		{
			InstanceMsg.Instance.AddMsg(53745, InstanceMsg.Position.Top, 1.0f);
			return;
		}

		SearchReportDataManager dataManager = Global.Instance._searchReportDataManager;
		if (0 == dataManager._searchReportDataList.Count)
		{
			return;
		}

		bool isCheckFortress = (Option.GetOption(Option.OptionType.CheckDungeonOccupyCancelFortress) == 1) ? true : false;
		bool isCheckSpecial = (Option.GetOption(Option.OptionType.CheckDungeonOccupyCancelSpecial) == 1) ? true : false;
		
		DesignDungeon designDungeonTest = null;

		List<SearchReportData> listByRequire = new List<SearchReportData>();
		foreach (SearchReportData searchResult in dataManager._searchReportDataList.Values)
		{
			World recordWorld = Global.Instance.GetInventory().GetWorld(searchResult._output._worldId);

			// The first pass keeps found dungeons, minus fortress or special types when those
			// options are on, and found suppliers.
			if (recordWorld._findDungeonId > 0 && searchResult._findDungeon)
			{
                designDungeonTest = TableManager.Instance.GetDungeon(recordWorld._findDungeonId);

				if (isCheckFortress == true)
				{
					// 요새 제외
					if (designDungeonTest._type == DesignDungeon.Type.Fortress)
					{
						continue;
					}
				}

				// 특수 제외
				if (isCheckSpecial == true)
				{
					if (designDungeonTest._type == DesignDungeon.Type.Special)
					{
						continue;
					}
				}
			}
			else if (recordWorld._findEssenceIdx > 0 && searchResult._findEssence)
			{
			}
			else
			{
				continue;
			}

			listByRequire.Add(searchResult);
		}

		if (listByRequire.Count == 0)
		{
			InstanceMsg.Instance.AddMsg(53674, InstanceMsg.Position.Top, 1.0f);
			return;
		}
		
		WWWCancelOccupyDungeonAll www = WebConnector.Instance.Add<WWWCancelOccupyDungeonAll>();
		
		CancelOccupyDataInput input = null;
		foreach (SearchReportData reportData in listByRequire)
		{
			World recordWorld = Global.Instance.GetInventory().GetWorld(reportData._output._worldId);
			
			// 던전
			if (recordWorld._findDungeonId > 0 && reportData._findDungeon)
			{
				// 전체 체크인 경우
				if (dungeonOccupyCancelFilter == 1)
				{
					input = new CancelOccupyDataInput();
					input._worldIdx = recordWorld._idx;
					input._worldId = recordWorld._worldId;
					input._essenceId = 0;

					Global.Instance._GameData._dungeonAdsList.TryGetValue(recordWorld._worldId, out input._closeAds);

					www._inputParam._list.Add(input);
					continue;
				}
				
				designDungeonTest = TableManager.Instance.GetDungeon(recordWorld._findDungeonId);
				if ((dungeonOccupyCancelFilter & (1 << designDungeonTest._dungeonGrade)) > 0)
				{
					input = new CancelOccupyDataInput();
					input._worldIdx = recordWorld._idx;
					input._worldId = recordWorld._worldId;
					input._essenceId = 0;

					Global.Instance._GameData._dungeonAdsList.TryGetValue(recordWorld._worldId, out input._closeAds);

					www._inputParam._list.Add(input);
				}
			}

			// 공급처
			else if (recordWorld._findEssenceIdx > 0 && reportData._findEssence)
			{
				// The supplier filter uses the bit at the type minus 1 and has no "all" value. A
				// filter of 5 (binary 101) accepts types 1 and 3.
				if (supplierOccupyCancelFilter == 0)
				{
					continue;
				}

				// The essence id comes from the report output, not from the world record.
				DesignEssenceProduction designProduction = TableManager.Instance.getEssenceProduction(reportData._output._essenceId);
				if (null == designProduction)
				{
					continue;
				}
				else if ((supplierOccupyCancelFilter & (1 << (designProduction._type - 1))) <= 0)
				{
					continue;
				}
				
				input = new CancelOccupyDataInput();
				input._worldIdx = recordWorld._idx;
				input._worldId = recordWorld._worldId;
				input._closeAds = 0; // 공급처 광고없음
				input._essenceId = designProduction._id;
				www._inputParam._list.Add(input);
			}
		}
		
		// 제거 할 것 없음
		if (0 == www._inputParam._list.Count)
		{
			InstanceMsg.Instance.AddMsg (53674, InstanceMsg.Position.Top, 1.0f);
			www.Dispose();
			return;
		}
		
		www._reqButton = btn;
		www.Req();
	}

	void OnDestroy()
	{
		// The shared results are kept unless Close was pressed, so reopening the popup can show
		// them through Show.
		if (_isDestroyReportData)
		{
			Global.Instance._searchReportDataManager.Clear();
		}
	}

	private void OnTap(UIButton btn)
	{
		// The tab name is the name of the button's parent object, which must match a key in
		// _viewList. Tapping the current tab does nothing.
		string tapName = btn.transform.parent.name;
		if (_selectTapName.Equals(tapName))
		{
			return;
		}

		SearchReportView.ReportView view = _viewList[_selectTapName];
		view.Off();

	
		_selectTapName = tapName;
		view = _viewList[_selectTapName];
		view.On();

		// The new tab is refreshed after switching because results that arrived while it was
		// hidden went only to the other views.
		view.Refresh();
	}

	private void OnAll()
	{
	}

	private void OnSearchDetail()
	{
	}

	private void OnCampDetail()
	{
    }
}
