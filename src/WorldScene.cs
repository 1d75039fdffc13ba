/*
 * Builds and runs the world map scene. InitScene clones the global menu, the top bar, the
 * expedition friend menu, the area trigger and the world prefab under the scene root, and
 * EnterScene refreshes badges, tutorials and server data each time the scene is entered.
 * Post-battle and reward presentations are kept as ShowEffect values in _effectList. CheckEffect
 * and EnterScene fill that queue, and NextEffect empties it one item at a time; popups, tutorials
 * and timers call back into it through Invoke, NextShowEffect, EndEffectTutorial or EndSurvey.
 * Most steps branch on the shared expedition flag in Global game data: while it is set, only the
 * friend menu shows, Update skips its periodic checks and EnterScene queues no effects. ExitScene
 * writes the world scale and position back to game data for the next visit.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldScene : SceneBase
{
	/// <summary>
	/// Static so it can be read without a scene reference. Each InitScene run overwrites it with
	/// the world-space bounds of the area trigger's BoxCollider; until then it is an empty Bounds.
	/// </summary>
	public static Bounds _worldTriggerBounds = new Bounds();			// 세계 지역 트리거

	/// <summary>
	/// Set in InitScene. ExitScene, CheckTutorial, NextEffect and SearchWorldChange use it without
	/// a null check, so they must run after InitScene.
	/// </summary>
	WorldManager _worldManager = null;
	public GlobalMenu _globalMenu = null;
	public GlobalTop _globalTop = null;
	public GlobalFriendMenu _globalFriendMenu = null;

	/// <summary>
	/// Seconds gathered from Time.deltaTime in Update. Each timer goes back to zero once it passes
	/// its threshold of 2, 7 or 11 seconds.
	/// </summary>
	float _updateTime = 0.0f;
	float _updateTime7seconds = 0.0f;
	float _updateTime11seconds = 0.0f;

	/// <summary>
	/// Pending presentations in arrival order. NextEffect always reads index 0 and removes it only
	/// after that branch has run, so adding to the end defers an effect, and
	/// AddEffectTop_GetMonster is how GetMonster moves to the front.
	/// </summary>
	public List<ShowEffect> _effectList = new List<ShowEffect>();

	public System.DateTime _enterTime = System.DateTime.UtcNow.AddHours(9);

	/// <summary>
	/// Only GetMonster has a fixed value; the others count up from it, so inserting a member
	/// changes the number of every later one. NextEffect has a branch for each member. A new member
	/// needs a branch there too, or it is removed without showing anything and without scheduling
	/// the next effect.
	/// </summary>
	public enum ShowEffect
	{
		GetMonster = 0,

		MissMonster,
		OccupyDungeon,
		HonorChange,
		RankChange,
		DungeonEvent_Attacked,
		BattleLose_Tutorial,
		MissionQuickNotice,
		OccupyEssence,
		SupplierQuickNotice,

		Industry_Tutorial,
		CharacterUpgrade_Tutorial,
		CharacterPromotion2_Tutorial,

		PVP_Open,
		PVP_Popup,

		World_OpenRegion,					// 세계 지역 활성화

		Union,
		UnionQuickNotice,

		Camp,

		CoercionCancelOccupyDungeon,		// 강제 점령 해제 보상 획득

		BattleSkip,							// 전투 스킵 튜토리얼.

		Suppressor_Tutorial,				// 용기 튜토리얼 종료 후.

	};

	public override void InitScene()
	{
		// Calls the base-class start hook.
		InitSceneStart();

		// 탐색 파견 모드 종료했는지?
		if (Global.Instance._GameData._expeditionInfo._isExpeditionChange)
		{
			// Clearing the expedition flags here, before the menu visibility switch further down,
			// makes this init build the normal world layout. SendSchedule is called only after all
			// three flags are reset.
			Global.Instance._GameData._expeditionInfo._isExpeditionExit = false;
			Global.Instance._GameData._expeditionInfo._isExpeditionChange = false;
			Global.Instance._GameData._expeditionInfo._isExpedition = false;

			// 정기전송시 탐색파견 종료 상태를 같이 보냄.
			WebConnector.Instance.SendSchedule();			
		}

		// One-shot flag, cleared before the ranking popup opens, so the popup appears only on the
		// first init after the flag is set.
		if (true == Global.Instance._GameData._isOtherWorldFromLevelRanking)
		{
			Global.Instance._GameData._isOtherWorldFromLevelRanking = false;

			PopupLevelRanking popup = PopupManager.Instance.Show<PopupLevelRanking>(PopupManager.PopupType.LevelRanking,
				Define.PopupAnimation.Open, true);
			popup.InitPopup();
		}

		// 길드 상세 팝업
		if (Global.Instance._GameData._expeditionInfo._isExpedition == false &&
			Global.Instance._GameData._isWorldGuildDetailPopup > 0)
		{
			// Any positive value opens the popup and is handed to InitPopup; it is then reset to
			// 0. In expedition mode the popup is skipped and the value is left as it is.
			PopupGuildDetail popup = PopupManager.Instance.Show<PopupGuildDetail>(PopupManager.PopupType.GuildDetail,
				Define.PopupAnimation.Open, true);
			popup.InitPopup(Global.Instance._GameData._isWorldGuildDetailPopup);
			Global.Instance._GameData._isWorldGuildDetailPopup = 0;
		}

		// 전역 메뉴 
		GameObject menuObj = ResManager.GetObject("Prefab/", "Prefab_GlobalMenu");
		// Each menu prefab is cloned under the scene root, and its controller component is added
		// at runtime with AddComponent.
		GameObject newMenuObj = NGUITools.AddChild(this._root.gameObject, menuObj);
		newMenuObj.name = "GlobalMenu";
		this._globalMenu = newMenuObj.AddComponent<GlobalMenu>();

		// 전역 Top 정보
		menuObj = ResManager.GetObject("Prefab/", "Prefab_GlobalTop");
		GameObject topMenuObj = NGUITools.AddChild(this._root.gameObject, menuObj);
		topMenuObj.name = "GlobalTop";
		this._globalTop = topMenuObj.AddComponent<GlobalTop>();

		// 탐색파견 전역 메뉴 
		GameObject friendObj = ResManager.GetObject("Prefab/", "Prefab_FriendGlobalMenu");
		GameObject newFriendObj = NGUITools.AddChild(this._root.gameObject, friendObj);
		newFriendObj.name = "GlobalFriendMenu";
		this._globalFriendMenu = newFriendObj.AddComponent<GlobalFriendMenu>();

		// 탐색 파견 모드이면 다른 메뉴는 나오지 않도록 함.
		if (Global.Instance._GameData._expeditionInfo._isExpedition)
		{
			// Exactly one menu set ends up active: in expedition mode only the friend menu,
			// otherwise the global menu and the top bar.
			newMenuObj.SetActive(false);
			topMenuObj.SetActive(false);
			newFriendObj.SetActive(true);
		}
		else
		{
			newMenuObj.SetActive(true);
			topMenuObj.SetActive(true);
			newFriendObj.SetActive(false);
		}

		GameObject objTrigger = ResManager.GetObject("World/", "Prefab_WorldAreaTrigger");
		GameObject newObjTrigger = NGUITools.AddChild(this._root.gameObject, objTrigger);
		newObjTrigger.name = "AreaTrigger";
		BoxCollider box = newObjTrigger.GetComponent<BoxCollider>();
		// Read after AddChild, so the bounds come from the cloned child in world space.
		_worldTriggerBounds = box.bounds;

		// 월드
		GameObject worldObj = ResManager.GetObject("World/", "Prefab_World_1");
		GameObject newWorldObj = NGUITools.AddChild(this._root.gameObject, worldObj);
		newWorldObj.name = "World";

		// The world prefab gets its WorldManager here. Everything below and every later scene call
		// that touches _worldManager depends on this step.
		this._worldManager = newWorldObj.AddComponent<WorldManager>();
		
		// 첫 월드입니다.
		if (Global.Instance._GameData._isFirstWorld )
		{
			// The first-world flag is used up even when the FirstWorld tutorial is not yet
			// complete. In that case ShowFirstWorld can still run later through
			// EndFirstWorldTutorial, which CheckTutorial passes as the callback.
			Global.Instance._GameData._isFirstWorld = false;			
			if (Tutorial.IsTutorialComplete(DesignTutorial.Group.FirstWorld))
			{
				// Invoke looks the method up by its string name and runs it 0.1 seconds later, so
				// renaming ShowFirstWorld breaks this call without a compile error.
				base.Invoke("ShowFirstWorld", 0.1f);
			}
		}

		InitSceneEnd();
	}

	public override void EnterScene()
	{
		// Stamped again on each entry, so the field holds the latest entry time and not the time
		// the scene was created.
		this._enterTime = System.DateTime.UtcNow.AddHours(9);

		EnterSceneStart();

		SoundManager.Instance.PlayBGM(Sound.BGM___BG_Lobby);

		// Chooses between the friend menu and the top bar based on the expedition flag.
		UpdateTopInfo();

		if (!Global.Instance._GameData._expeditionInfo._isExpedition)
		{
			// These badge checks run only outside expedition mode. CheckEffect also fills the
			// effect queue and schedules the first NextEffect for 0.3 seconds later.
			Global.Instance.GetInventory().CheckNewStorage();
			CheckNewIndustryPoint();
			CheckRumor();
			// 자원전
			CheckDungeonEvent();
			CheckGeneralStore();
			CheckSearchReport();
			CheckEffect();
			CheckNewUnion();
		}

		if(Global.Instance._isBossBattle)
		{
			// The boss-battle flag is used up before the guild id is requested, so the request
			// goes out once per flag.
			Global.Instance._isBossBattle = false;

			WWWGetGuildId www = WebConnector.Instance.Add<WWWGetGuildId>();
			www.Req();
		}

		// 탐색 파견 모드이면 닉네임 전시창 띄워줌.
		if (Global.Instance._GameData._expeditionInfo._isExpedition)
		{
			// 닉네임 전시창실행            
			PopupFxExpeditionNametag popup = PopupManager.Instance.Show<PopupFxExpeditionNametag>(PopupManager.PopupType.Fx_Expedition_Nametag,
				Define.PopupAnimation.None, false);
			popup.InitPopup(Global.Instance._GameData._expeditionInfo._userName, Global.Instance._GameData._expeditionInfo._titleId);
		}

		// 길드 튜토리얼
		int guildStep = int.Parse(TableManager.Instance.GetGameConfig("MENUOPEN_UNION"));

		// Compares the honor table index for the current honor points with a threshold read from
		// game config; int.Parse throws if the config value is not an integer. Example: with
		// threshold 5, honor index 5 and the Union tutorial not done, Union is added once, and
		// Contains keeps a second copy out on later entries. Nothing is added if the current scene
		// is not a WorldScene.
		if (Global.Instance._GameData._expeditionInfo._isExpedition == false)
		{
			DesignHonor honorInfo = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
			if (honorInfo._index >= guildStep && Tutorial.IsTutorialComplete(DesignTutorial.Group.Union) == false)
			{
				var world = SceneDirector.GetCurScene() as WorldScene;
				if ((world != null) && !world._effectList.Contains(WorldScene.ShowEffect.Union))
				{
					world._effectList.Add(WorldScene.ShowEffect.Union);
				}
			}
		}

		// 캠프 튜토리얼
		int campStep = int.Parse(TableManager.Instance.GetGameConfig("MENUOPEN_CAMP"));

		// Same rule as the guild block, using the camp threshold. When both qualify, Camp is
		// queued after Union.
		if (Global.Instance._GameData._expeditionInfo._isExpedition == false)
		{
			DesignHonor honorInfo = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
			if (honorInfo._index >= campStep && Tutorial.IsTutorialComplete(DesignTutorial.Group.Camp) == false)
			{
				var world = SceneDirector.GetCurScene() as WorldScene;
				if ((world != null) && !world._effectList.Contains(WorldScene.ShowEffect.Camp))
				{
					world._effectList.Add(WorldScene.ShowEffect.Camp);
				}
			}
		}

		// 튜토리얼
		base.Invoke("CheckTutorial", 0.1f);

		// Runs in every mode, and before EnterSceneEnd.
		_globalMenu.CheckFastSearchAfterTutorial();
		Global.Instance._friendsManager.ClearFriendsBattleList();

		EnterSceneEnd();

		// 탐색파견 리스트
		if (Global.Instance._friendsManager.CheckLastGettingTime(FriendsManager.eFriendsType.receive, 10))
		{
			// These requests are sent only when the manager's last-fetch check passes for the
			// given interval. They run after EnterSceneEnd.
			WWWGetFriendsList recv_www = WebConnector.Instance.Add<WWWGetFriendsList>();
			recv_www._inputParam._type = (int)FriendsManager.eFriendsType.receive;
			recv_www.Req();
		}

		// 이벤트 버프
		if (Global.Instance._eventBuffManager.CheckLastGettingTime(60))
		{
			WWWGetEventBuff buff_www = WebConnector.Instance.Add<WWWGetEventBuff>();
			buff_www.Req();
		}

        if (WWWBattleTest._isBattle100)
        {
            if (null != InstanceMsg.Instance.gameObject)
            {
                // DestroyImmediate removes the message object within this frame, before the
                // develop battle popup is shown.
                Object.DestroyImmediate(InstanceMsg.Instance.gameObject);
            }

            PopupDevelopBattle popupBattle = PopupManager.Instance.Show<PopupDevelopBattle>(PopupManager.PopupType.DevelopBattle,
                Define.PopupAnimation.Open, true);
            popupBattle.InitPopup();
        }
	}

	public override void ExitScene()
	{
		base.ExitScene();

		// The first exit during an expedition still saves the view and then sets
		// _isExpeditionExit, so later exits in the same expedition leave the saved scale and
		// position alone. InitScene clears that flag when _isExpeditionChange is set.
		if(!Global.Instance._GameData._expeditionInfo._isExpeditionExit)
		{
			Global.Instance._GameData._lastWorldScale = this._worldManager.GetWorldScale();
		}

		Vector3 pos = _worldManager.GetWorldPosition();

		if(!Global.Instance._GameData._expeditionInfo._isExpeditionExit)
		{
			Global.Instance._GameData._lastWorldPos = new Vector3(pos.x, pos.y, pos.z);
		}

		if(Global.Instance._GameData._expeditionInfo._isExpedition)
		{
			Global.Instance._GameData._expeditionInfo._isExpeditionExit = true;
		}
	}

	public override bool AndroidBackButton()
	{
		if (Global.Instance._GameData._expeditionInfo._isExpedition)
		{
			// Acts as if the friend menu's Back button were pressed by running its first onClick
			// delegate. Needs a child named Back that has a UIButton with at least one delegate.
			// Returning true marks the press as handled.
			UIButton btn = this._globalFriendMenu.transform.Find("Back").GetComponent<UIButton>();
			btn.onClick[0].Execute();

			return true;
		}

        return false;
	}

	void Update()
	{
		// The timers count up before the early returns below. During an expedition or while
		// _is53591 is set they keep growing, so each check fires on the first frame after the
		// block lifts.
		this._updateTime += Time.deltaTime;
		this._updateTime7seconds += Time.deltaTime;
		this._updateTime11seconds += Time.deltaTime;

		// 탐색파견 도중이면 정지
		if (Global.Instance._GameData._expeditionInfo._isExpedition)
		{
			return;
		}

        if (Global.Instance._is53591)
        {
            // 튜토리얼
            return;
        }

		// 2초마다 체크
		if (this._updateTime > 2.0f)
		{
			// 자원전
			CheckDungeonEvent();
			CheckGeneralStore();

			// Reset to zero rather than reduced by 2, so any overshoot is dropped and each period
			// runs slightly longer than two seconds.
			this._updateTime = 0.0f;
		}

		// 7초마다 체크
		if (this._updateTime7seconds > 7.0f)
		{
			// 정수 체크
			CheckEssence();

			this._updateTime7seconds = 0.0f;
		}

		// 11초마다 체크
		if (this._updateTime11seconds > 11.0f)
		{
			this._updateTime11seconds = 0.0f;
		}
	}

	public void ShowGlobalMenu(bool isShow)
	{
		// The global menu is switched through its GameObject, but the top bar through GlobalTop's
		// own SetActive, and only if it exists.
		this._globalMenu.gameObject.SetActive(isShow);

		if (null != this._globalTop)
		{
			this._globalTop.SetActive(isShow);
		}
	}

	//-----------------------------
	// 새로운 항목 표시
	//-----------------------------
	public void CheckNewStorage()
	{
		// These wrappers pass straight to GlobalMenu and assume InitScene has already created it.
		this._globalMenu.checkNewStorage();
	}

	public void CheckNewIndustryPoint()
	{
		this._globalMenu.checkNewIndustryPoint();
	}

	// 소문
	public void CheckRumor()
	{
		this._globalMenu.checkRumor();
	}

	// 돌발 던전 이벤트 체크
	public void CheckDungeonEvent()
	{
		// Runs once on entry and then every two seconds from Update.
		this._globalMenu.checkSuddenDungeon();
	}

	// 상점 체크
	public void CheckGeneralStore()
	{
		this._globalMenu.checkGeneralStore();
	}

	//--------------------------------
	// 월드 물건 동기 체크
	//--------------------------------

	// 정수 보유 체크
	public void CheckEssence()
	{
		// Contacts the server only when the inventory reports world essence indices. The popup and
		// the loading indicator are turned off, so the seven-second poll from Update runs without
		// visible UI.
		List<long> idxList = Global.Instance.GetInventory().GetEssenceIdxListFromWorld();
		if (0 < idxList.Count)
		{
			WWWGetEssence www = WebConnector.Instance.Add<WWWGetEssence>();
			www._inputParam._idxList = idxList;
			www._inputParam._openPopup = false;
			www.isCreateIndicator = false;
			www.Req();
		}
	}

	// 길드 체크
	public void CheckNewUnion()
	{
		this._globalMenu.UpdateUnionIconNew();
	}

	public void UpdateTopInfo()
	{
		// Neither menu is null-checked here, so this needs InitScene to have run.
		if (Global.Instance._GameData._expeditionInfo._isExpedition)
		{
			this._globalFriendMenu.UpdateInfo();
		}
		else
		{
			this._globalTop.UpdateTop();
		}
	}

	public void UpdateEssenceCount()
	{
		// Does nothing in expedition mode or before the top bar exists.
		if (Global.Instance._GameData._expeditionInfo._isExpedition)
			return;

		if (null == this._globalTop)
		{
			return;
		}

		this._globalTop.UpdateEssenceCount();
	}

	public void UpdateNewEvent()
	{
		if (Global.Instance._GameData._expeditionInfo._isExpedition)
			return;

		if (null == this._globalTop)
		{
			return;
		}

		this._globalTop.UpdateNewEvent();
	}

	public WorldManager GetWorldManager()
	{
		return this._worldManager;
	}

	//------------------------
	// 연출
	//------------------------
	void CheckEffect()
	{
		// WorldMap - Top 출력 메시지
		if( 0 < Global.Instance._GameData._worldMapTopInstanceMsg )
		{
			// A message id above zero is shown once at the top and then reset to 0.
			InstanceMsg.Instance.AddMsg(Global.Instance._GameData._worldMapTopInstanceMsg, 
				InstanceMsg.Position.Top, 1.0f );
			Global.Instance._GameData._worldMapTopInstanceMsg = 0;
		}

		// 몬스터 획득
		if (0 < Global.Instance._GameData._getMonsterIDList.Count)
		{
			// The order of these checks sets the display order: monster get, dungeon occupy,
			// attacked, battle-lose tutorial, missions, suppliers, union notices, rank, honor,
			// miss monster, essence, PVP, coercion. Most of the game-data values are cleared by
			// NextEffect when their effect is shown, not here.
			this._effectList.Add(ShowEffect.GetMonster);
		}

		// 던전 점령
		if (0 < Global.Instance._GameData._occupyDungeonIdx)
		{
			this._effectList.Add(ShowEffect.OccupyDungeon);
		}

        // 용기 던전을 점령당했습니다.
        if (0 < Global.Instance._GameData._dungeonEventAttackedIdx)
        {
            this._effectList.Add(ShowEffect.DungeonEvent_Attacked);
        }
        
        // 전투 패배 튜토리얼
		if (Global.Instance._GameData._isBattleLoseTutorial )
		{
			this._effectList.Add(ShowEffect.BattleLose_Tutorial);
		}

		// 임무
		if (0 < Global.Instance._GameData._missionQuickNoticeData.Count)
		{
			this._effectList.Add(ShowEffect.MissionQuickNotice);
		}

		// 공급 정수
		if (0 < Global.Instance._GameData._supplierQuickNoticeData.Count)
		{
			this._effectList.Add(ShowEffect.SupplierQuickNotice);
		}

		// 길드
		if (0 < Global.Instance._GameData._unionNotiDataList.Count)
		{
			this._effectList.Add(ShowEffect.UnionQuickNotice);
		}

		// 랭크 변경
		if (Global.Instance._GameData._isRankChange)
		{
			this._effectList.Add(ShowEffect.RankChange);
		}

		// 명예 변경
		if (Global.Instance._GameData._isHonorChange)
		{
			this._effectList.Add(ShowEffect.HonorChange);
		}

		// 미스 몬스터
		if (Global.Instance._GameData._missMonster)
		{
			this._effectList.Add(ShowEffect.MissMonster);
		}

		// 점령 정수
		if (0 < Global.Instance._GameData._occupyEssenceId)
		{
			this._effectList.Add(ShowEffect.OccupyEssence);
		}

		// PVP
		if (Global.Instance._GameData._isWorldPvpPopup)
		{
			this._effectList.Add(ShowEffect.PVP_Popup);
		}

		// 강제 점령 해제 던전이 있는지 체크합니다.
		if (Global.Instance._GameData._coercionCancelOccupyDungeonID > 0)
		{
			this._effectList.Add(ShowEffect.CoercionCancelOccupyDungeon); 
		}
	

		// NextEffect is looked up by name and starts emptying the queue 0.3 seconds later.
		base.Invoke("NextEffect", 0.3f);
	}

	//----------------------------------
	// 전투 진입한 경우, 연출 맨앞으로
	//----------------------------------
	public void AddEffectTop_GetMonster()
	{
		// Builds a new list with GetMonster first when monsters are pending, followed by the old
		// queue. A GetMonster already in the queue stays where it is. For example, [GetMonster,
		// RankChange] becomes [GetMonster, GetMonster, RankChange].
		List<ShowEffect> newList = new List<ShowEffect>();

        // 몬스터 획득
        if (0 < Global.Instance._GameData._getMonsterIDList.Count)
        {
            newList.Add(ShowEffect.GetMonster);
        }

        newList.AddRange(this._effectList);

		this._effectList.Clear();
		this._effectList.AddRange(newList);
	}

    //----------------------------------
    // 다음 이펙트 보여주기
    //----------------------------------
    public static void NextShowEffect()
    {
        // Static entry for callers without a scene reference. It does nothing unless the current
        // scene is a WorldScene.
        WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
        if (null != worldScene)
        {
            worldScene.Invoke("NextEffect", 0.1f);
        }
    }

	/// <summary>
	/// Shows the head of the queue and then removes it. Effects that finish at once (quick notices,
	/// region opening, tutorials that don't start, a failed retake) schedule the next call
	/// themselves. Popup effects leave the queue paused until another caller invokes NextEffect or
	/// NextShowEffect. Because those Invokes are delayed, RemoveAt(0) below runs before the next
	/// call reads index 0.
	/// </summary>
	public void NextEffect()
	{
		// 더이상 보여줄 Effect 없음
		if (this._effectList.Count == 0)
		{
			// 지역 활성화 처리             
			if (0 < Global.Instance._GameData._worldOpenRegionID)
			{
				// 특수 사냥터 체크

				List<int> scenarioIDList = TableManager.Instance.getScenarioListFromWorldID(0, 
																Global.Instance._GameData._worldOpenRegionID);

				DesignScenario scenario = null;
				if (null != scenarioIDList)
				{
					// Skips scenarios whose last step is missing or is not MonsterBattle, and
					// those that Scenario.CheckScenario rejects. Stops at the first one that
					// passes.
					foreach (int scenarioID in scenarioIDList)
					{
						scenario = TableManager.Instance.getScenarioLastStep(scenarioID);

						if (null == scenario) continue;
						if (scenario._type != DesignScenario.Type.MonsterBattle) continue;

						// 시나리오 열렸는지?
						if (Scenario.CheckScenario(scenarioID, Global.Instance._GameData._worldOpenRegionID) == false) continue;

						break;
					}
				}
				
				// Reset whether or not a scenario matched, so this empty-queue step handles a
				// region only once.
				Global.Instance._GameData._worldOpenRegionID = 0;
			}

			return;
		}

        // Reads the head without removing it; removal happens after the branch.
        ShowEffect showEffect = this._effectList[0];

		// Gets a value only on the MissMonster path when the table lookup succeeds. The check at
		// the end of the method relies on that.
		DesignMonster monster = null;

        //--------------------------
        // 몬스터 획득
        //--------------------------
        if ( showEffect == ShowEffect.GetMonster )
        {
            // _getMonsterIDList is not cleared in this branch.
            PopupMonsterGet popup = PopupManager.Instance.Show<PopupMonsterGet>(PopupManager.PopupType.MonsterGet, 
                                                                                Define.PopupAnimation.None, true);
            popup.InitPopup();
        }
		//--------------------------
		// 실패 몬스터 획득
		//--------------------------
		else if(showEffect == ShowEffect.MissMonster)
		{
			// An id of 0 and a missing table entry both lead to the failure branch below.
			int monsterID = Global.Instance._GameData._missMonsterId;
			if( 0 < monsterID )
			{
				monster = TableManager.Instance.GetMonster(monsterID);
			}

			// 몬스터를 제대로 회수함.
			if(null != monster)
			{
				// On this path _missMonster and _missMonsterId are left set.
				PopupMonsterGetAds popup = PopupManager.Instance.Show<PopupMonsterGetAds>(PopupManager.PopupType.MonsterGet_Ads, 
																						  Define.PopupAnimation.Open, true);
				popup.InitPopup();
			}
			// 0이거나 몬스터 정보없음 = 몇가지 패턴있음. 리트라이 5번 실패 & 제대로 정보 못받음. 패킷 전송도중 크기초과로 에러
			else
			{
				// 몬스터 포획실패했습니다
				InstanceMsg.Instance.AddMsg(51262, InstanceMsg.Position.Bottom, 1.0f);

				Global.Instance._GameData._missMonster = false;
				Global.Instance._GameData._missMonsterId = 0;

				// 스킬 북 정보가 있으면	얻은 팝업 보여줌. 실패 응답 추가
				if( null != Global.Instance._GameData._presentBook )
				{
					// Attached to InstanceMsg's last panel. _isResult chooses between the failed
					// and the normal skill-book type, and the book is then used up.
					GetSkillBook skillBook = InstanceMsg.Instance.getLastPanel().gameObject.AddComponent<GetSkillBook>();
					
					if( !Global.Instance._GameData._presentBook._isResult )
						skillBook.setType(GetSkillBook.eType.missCatch_failed, Global.Instance._GameData._presentBook._rewardItem);
					else
						skillBook.setType(GetSkillBook.eType.missCatch, Global.Instance._GameData._presentBook._rewardItem);
					Global.Instance._GameData._presentBook = null;
				}
			}
		}
		//--------------------------
		// 던전 점령
		//--------------------------
		else if (showEffect == ShowEffect.OccupyDungeon)
		{
			// Looks ahead for a queued HonorChange. Example: with [OccupyDungeon, HonorChange] and
			// dungeon index 12, _effectAfterOccupyDungeonIdx becomes 12; with [OccupyDungeon,
			// RankChange] it stays 0. The copy happens before _occupyDungeonIdx is reset below.
			Global.Instance._GameData._effectAfterOccupyDungeonIdx = 0;
			foreach (ShowEffect effect in this._effectList)
			{
				if (ShowEffect.HonorChange == effect)
				{
					Global.Instance._GameData._effectAfterOccupyDungeonIdx = Global.Instance._GameData._occupyDungeonIdx;
					break;
				}
			}

			PopupLevelUp popup = PopupManager.Instance.Show<PopupLevelUp>(PopupManager.PopupType.LevelUp,
				Define.PopupAnimation.None, false);
			popup.DungeonOccupy(Global.Instance._GameData._occupyDungeonIdx);
			Global.Instance._GameData._occupyDungeonIdx = 0;
		}
		//--------------------------
		// 명예 변경
		//--------------------------
		else if (showEffect == ShowEffect.HonorChange)
		{
			PopupRankUp popup = PopupManager.Instance.Show<PopupRankUp>(PopupManager.PopupType.RankUp,
				Define.PopupAnimation.None, false);
			// The first-honor flag is passed to the popup and then cleared, together with the
			// honor-change flag.
			popup.HonorChange(Global.Instance._GameData._isFirstHonorUp);
			Global.Instance._GameData._isFirstHonorUp = false;
			Global.Instance._GameData._isHonorChange = false;
		}
		//--------------------------
		// 랭크 변경
		//--------------------------
		else if (showEffect == ShowEffect.RankChange)
		{
			PopupRankUp popup = PopupManager.Instance.Show<PopupRankUp>(PopupManager.PopupType.RankUp,
				Define.PopupAnimation.None, false);
			popup.RankChange();
			Global.Instance._GameData._isRankChange = false;
		}        
        //--------------------------
        // 용기 던전을 점령당했습니다.
        //--------------------------
        else if( showEffect == ShowEffect.DungeonEvent_Attacked )
        {
            PopupFXDungeonEventAttacked popup = PopupManager.Instance.Show<PopupFXDungeonEventAttacked>(
                                                                PopupManager.PopupType.FX_DungeonEvent_Attacked,
                                                                Define.PopupAnimation.None, false);
            popup.InitPopup(Global.Instance._GameData._dungeonEventAttackedIdx);
            // The index is passed to the popup and then reset to 0. The queue waits on the popup.
            Global.Instance._GameData._dungeonEventAttackedIdx = 0;
        }
        //--------------------------
		// 전투 패배
		//--------------------------
		else if (showEffect == ShowEffect.BattleLose_Tutorial)
		{
			// When CheckTutorial returns false the queue moves on here. Otherwise
			// EndEffectTutorial, passed as the callback, moves it on. The lose flag is cleared in
			// both cases.
			if (!Tutorial.CheckTutorial(DesignTutorial.Group.BattleLose, EndEffectTutorial))
			{
				base.Invoke("NextEffect", 0.1f);
			}

			Global.Instance._GameData._isBattleLoseTutorial = false;
		}
		//--------------------------
		// 임무
		//--------------------------
		else if (showEffect == ShowEffect.MissionQuickNotice)
		{
			// Every pending mission notice is posted at once, then the list is cleared and the
			// queue moves on by itself.
			foreach (MissionQuickNoticeData data in Global.Instance._GameData._missionQuickNoticeData)
			{
				QuickNotice.AddMission(data._missionID, data._isGroup);
			}
			Global.Instance._GameData._missionQuickNoticeData.Clear();

			base.Invoke("NextEffect", 0.1f);
		}
		//--------------------------
		// 점령 정수
		//--------------------------
		else if (showEffect == ShowEffect.OccupyEssence)
		{
			PopupSupplierGet popup = PopupManager.Instance.Show<PopupSupplierGet>(PopupManager.PopupType.SupplierGet,
				Define.PopupAnimation.None, false);
			// Only id and count are reset afterwards; _occupyEssenceIdx keeps its value.
			popup.InitPopup(Global.Instance._GameData._occupyEssenceId, Global.Instance._GameData._occupyEssenceCount, Global.Instance._GameData._occupyEssenceIdx);
			Global.Instance._GameData._occupyEssenceId = 0;
			Global.Instance._GameData._occupyEssenceCount = 0;
		}
		//--------------------------
		// 공급 정수
		//--------------------------
		else if (showEffect == ShowEffect.SupplierQuickNotice)
		{
			foreach (SupplierQuickNoticeData data in Global.Instance._GameData._supplierQuickNoticeData)
			{
				QuickNotice.AddSupplier(data._idx, data._essenceId);
			}
			Global.Instance._GameData._supplierQuickNoticeData.Clear();

			base.Invoke("NextEffect", 0.1f);
		}
		//--------------------------
		// 길드
		//--------------------------
		else if (showEffect == ShowEffect.UnionQuickNotice)
		{
			foreach (UnionQuickNoticeData data in Global.Instance._GameData._unionNotiDataList)
			{
				QuickNotice.AddUnion(data._type, data._unionId);
			}
			Global.Instance._GameData._unionNotiDataList.Clear();

			base.Invoke("NextEffect", 0.1f);
		}
		//--------------------------
		// 생산의 기본
		//--------------------------
		else if (showEffect == ShowEffect.Industry_Tutorial)
		{
			// This and the tutorial branches below follow the BattleLose pattern but clear no
			// game-data flag.
			if (!Tutorial.CheckTutorial(DesignTutorial.Group.Industry, EndEffectTutorial))
			{
				base.Invoke("NextEffect", 0.1f);
			}
		}
		//--------------------------
		// 캐릭터 강화 1
		//--------------------------
		else if (showEffect == ShowEffect.CharacterUpgrade_Tutorial)
		{
			if (!Tutorial.CheckTutorial(DesignTutorial.Group.CharacterUpgrade, EndEffectTutorial))
			{
				base.Invoke("NextEffect", 0.1f);
			}
		}
		//--------------------------
		// 캐릭터 강화 2
		//--------------------------
		else if (showEffect == ShowEffect.CharacterPromotion2_Tutorial)
		{
			if (!Tutorial.CheckTutorial(DesignTutorial.Group.CharacterPromotion2, EndEffectTutorial))
			{
				base.Invoke("NextEffect", 0.1f);
			}
		}
		//--------------------------
		// 길드 튜토리얼
		//--------------------------
		else if (showEffect == ShowEffect.Union)
		{
			if (!Tutorial.CheckTutorial(DesignTutorial.Group.Union, EndEffectTutorial))
			{
				base.Invoke("NextEffect", 0.1f);
			}
		}
		//--------------------------
		// 캠프 튜토리얼
		//--------------------------
		else if (showEffect == ShowEffect.Camp)
		{
			if (!Tutorial.CheckTutorial(DesignTutorial.Group.Camp, EndEffectTutorial))
			{
				base.Invoke("NextEffect", 0.1f);
			}
		}
		//--------------------------
		// pvp
		//--------------------------
		else if (showEffect == ShowEffect.PVP_Open)
		{
			// Neither PVP branch schedules the next effect itself.
			this._globalMenu.ShowPVPOpen();
		}
		else if (showEffect == ShowEffect.PVP_Popup)
		{
			// Cleared before the popup opens.
			Global.Instance._GameData._isWorldPvpPopup = false;

			PopupPvp popup = PopupManager.Instance.Show<PopupPvp>(PopupManager.PopupType.Pvp,
				Define.PopupAnimation.Open, true);
			popup.InitPopup();
		}
		//--------------------------
		// 지역 활성화 연출              
		//--------------------------
		else if (showEffect == ShowEffect.World_OpenRegion)
		{
			// Reads the current region id. That id is reset only when the queue is empty, so the
			// region effect and the empty-queue scenario scan see the same value.
			this._worldManager.OpenRegionEffect(Global.Instance._GameData._worldOpenRegionID);

			// 자연스럽게 다음 이벤트로 넘어가도록 조금 대기함.
			base.Invoke("NextEffect", 0.2f);
		}
		//--------------------------
		// 강제 점령 해제 보상을 획득하였습니다.
		//--------------------------
		else if (showEffect == ShowEffect.CoercionCancelOccupyDungeon)
		{
			// A win shows the reward popup and the queue waits on it. A loss shows a message and
			// the queue moves on after 0.2 seconds. Both paths reset the dungeon id and the win
			// flag.
			if (Global.Instance._GameData._coercionCancelOccupyDungeonWin)
			{
				PopupDungeonDestroyReward popup = PopupManager.Instance.Show<PopupDungeonDestroyReward>(
													PopupManager.PopupType.DungeonDestroyReward, Define.PopupAnimation.None, true);

				popup.InitPopup(false, Global.Instance._GameData._coercionCancelOccupyDungeonID, false);
			}
			else
			{
				// 지역 다시 탈환에 실패했습니다.
				InstanceMsg.Instance.AddMsg(53652, InstanceMsg.Position.Top, 1.0f);

				// 자연스럽게 다음 이벤트로 넘어가도록 조금 대기함.
				base.Invoke("NextEffect", 0.2f);
			}

			Global.Instance._GameData._coercionCancelOccupyDungeonID    = 0;
			Global.Instance._GameData._coercionCancelOccupyDungeonWin   = false;
		}
		//--------------------------
		// 전투 스킵 튜토리얼
		//--------------------------
		else if (showEffect == ShowEffect.BattleSkip)
		{
			if (!Tutorial.CheckTutorial(DesignTutorial.Group.BattleSkip, EndEffectTutorial))
			{
				base.Invoke("NextEffect", 0.1f);
			}
		}
        //--------------------------
        // 용기 준비하기 튜토리얼.
        //--------------------------
        else if (showEffect == ShowEffect.Suppressor_Tutorial)
        {
            if (!Tutorial.CheckTutorial(DesignTutorial.Group.SuppressorTutorial, EndEffectTutorial))
            {
                base.Invoke("NextEffect", 0.1f);
            }
        }

		// Every branch, including those that scheduled NextEffect, relies on this removal
		// happening before the delayed call runs.
		this._effectList.RemoveAt(0);
     
        // 관계상실은 대기타임이 2초로 어마어마하게 들어가는데, 그것 때문에 이펙트 체크를 그런식으로 하는것을 안좋은데..
        // 내가 할수 없으니, 바로 넘어가게만 처리해주도록 합니다.
        if (monster == null && showEffect == ShowEffect.MissMonster)
        {
            // monster is non-null only on the MissMonster success path, so this schedules the next
            // effect only after the failure message.
            NextShowEffect();
        }
	}

	public void CheckTutorial()
	{
		// 탐색 파견 중에서는 튜토리얼 체크할 필요 없다.
		if (Global.Instance._GameData._expeditionInfo._isExpedition)
		{
			return;
		}

		// 월드
		Tutorial.CheckTutorial(DesignTutorial.Group.FirstWorld, EndFirstWorldTutorial);

		// 특수지역(던전 튜토리얼)
		if (Tutorial.IsTutorialComplete(DesignTutorial.Group.FirstWorld) &&
			!Tutorial.IsTutorialComplete(DesignTutorial.Group.Dungeon))
		{
			this._worldManager.UpdateDungeonTutorial();
		}

		// 빠른 탐색 (탐색 튜토리얼)
		if (Tutorial.IsTutorialComplete(DesignTutorial.Group.DungeonManage) &&
			!Tutorial.IsTutorialComplete(DesignTutorial.Group.FastSearch))
		{
			this._globalMenu.UpdateFastSearchTutorial();
		}

		// 탐색 완료 (편성 튜토리얼)
		if (!Tutorial.IsTutorialComplete(DesignTutorial.Group.SearchComplete))
		{
			this._worldManager.UpdateSearchCompleteTutorial();
		}

		// 수비 (수비 튜토리얼)
		if (Tutorial.IsTutorialComplete(DesignTutorial.Group.Search) &&
			!Tutorial.IsTutorialComplete(DesignTutorial.Group.MonsterDefense))
		{
            this._worldManager.UpdateMonsterDefenseTutorial();
		}

		// 순찰대(마을 튜토리얼)
		if (!Tutorial.IsTutorialComplete(DesignTutorial.Group.Town))
		{
			// The town marker appears only once the stored ReportCount reaches 3.
			// GetComponentInChildren(true) also finds a CompTown on inactive objects, and the
			// marker is its child named Tutorial.
			int reportCount = Option.GetTutorialData(Option.TutorialData.ReportCount);
			if (3 <= reportCount)
			{
				// 순찰대 마을이 있으면 출력
				CompTown comTown = this._worldManager.gameObject.GetComponentInChildren<CompTown>(true);        // 비활성화도 검색하게 true
				if (null != comTown)
				{
					comTown.transform.Find("Tutorial").gameObject.SetActive(true);
				}
			}
		}
	}

	// 조사보고가 있으면 출력
	void CheckSearchReport()
	{
		// 없으면 리턴
		if (0 == Global.Instance._searchReportDataManager.Count)
		{
			// Stops when there are no search reports or no world manager yet.
			return;
		}

		// 월드 매니저 체크
		if (null == this._worldManager)
			return;

		this._worldManager.UpdateSearchReport();
	}

	void EndFirstWorldTutorial(DesignTutorial.Group group)
	{
		// Both tutorial callbacks ignore the group argument and only schedule the next step 0.1
		// seconds later.
		base.Invoke("ShowFirstWorld", 0.1f);
	}

	void EndEffectTutorial(DesignTutorial.Group group)
	{
		base.Invoke("NextEffect", 0.1f);
	}

	public void OnSurvey(GameObject popupObj, UIButton btn)
	{
		// Opens the survey address from game config in a web-view popup, with EndSurvey as the
		// callback that resumes the effect queue, then closes the message box that raised it.
		PopupUniWebView popup = PopupManager.Instance.Show<PopupUniWebView>(PopupManager.PopupType.WebView,
			Define.PopupAnimation.None, true);
		popup.InitPopup(TableManager.GameConfig("ONESTORE_SURVEYURL"), EndSurvey);

		MsgBox.Instance.Close(popupObj);
	}

	public void EndSurvey()
	{
		base.Invoke("NextEffect", 0.1f);
	}

	void ShowFirstWorld()
	{
		// 게스트 로그인 팝업

		// 에디터가 아니고, 안드로이드이고, 게스트라면 게스트 로그인 팝업을 띄워준다
		if (!Application.isEditor && Application.platform == RuntimePlatform.Android && Global.Instance._GameData._isGuest)
		{
			// Shown only in an Android build, outside the editor, and only for guest accounts.
			PopupGuestLogin popup = PopupManager.Instance.Show<PopupGuestLogin>(PopupManager.PopupType.GuestLogin,
				Define.PopupAnimation.Open, true);
			popup.InitPopup();
		}

		if(Application.isMobilePlatform)
		{
			GLink.sharedInstance().executeHome();
		}
	}

	//-----------------
	// 전역 함수들	
	//-----------------

	//---------------------------------------------------
	// @brief 파견 수비 상태가 변경되어서 월드 업데이트
	// 인자가 없으면 파견, 수비 상태 모두 체크
	//---------------------------------------------------
	public static void SearchWorldChange(long charIdx = 0)
	{
		// Returns at once if the current scene is not a WorldScene.
		WorldScene scene = SceneDirector.GetCurScene() as WorldScene;
		if (null == scene)
		{
			return;
		}

		List<World> worldlist = Global.Instance.GetInventory().GetWorldList();

		// Worlds with _charIdx 0 are always skipped. An argument of 0 refreshes every other world;
		// a non-zero argument refreshes only the matching ones. Example: worlds with charIdx 0, 7
		// and 9 and an argument of 7 update only the second.
		foreach (World world in worldlist)
		{
			if (world._charIdx == 0)
			{
				continue;
			}

			if ((charIdx != 0) && (world._charIdx != charIdx))
			{
				continue;
			}

			scene._worldManager.UpdateWorldState(world._worldId);
		}
	}

	public void UpdateOtherWorldNew()
	{
		// Does nothing before the world manager exists.
		if (null == this._worldManager)
			return;

		this._worldManager.UpdateOtherWorldNew();
	}

	/// <summary>
	/// These four overrides only call the base versions.
	/// </summary>
	public override void InitSceneStart()
	{
		base.InitSceneStart();
	}

	public override void InitSceneEnd()
	{
		base.InitSceneEnd();
	}

	public override void EnterSceneStart()
	{
		base.EnterSceneStart();
	}

	public override void EnterSceneEnd()
	{
		base.EnterSceneEnd();
	}

}
