/*
 * Replays a battle whose outcome is already computed. InitScene takes the precomputed result from
 * Global, settles honor and industry bookkeeping, and builds the battle UI. EnterScene spawns one
 * BattleGameObject per fighter and opens the intro popup. Once BattleStart sets _isStart, Update
 * advances the scene clock _time and removes each time-stamped record from _battleData._listData
 * as the clock passes it, applying attacks, moves, jumps and buffs to the matching objects. When
 * the clock passes the recorded length and the list is empty, or the player skips, battleEnd poses
 * the survivors and ShowBattleResult opens the result popup. Boost, pause, slow-motion and the end
 * slowdown all write Time.timeScale, and a global skip flag sends both InitScene and EnterScene
 * straight to the result.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using Spine.Unity;

/// <summary>
/// Overrides the SceneBase lifecycle hooks InitScene, EnterScene, PauseScene, ExitScene and
/// AndroidBackButton. Each one brackets its work with the matching Start/End base calls.
/// </summary>
public class BattleScene : SceneBase
{
	/// <summary>
	/// Static shared handles are assigned in InitScene only on the non-skip path. Until then they
	/// keep whatever the previous battle scene set, or null. The shake component is taken from the
	/// main UI camera.
	/// </summary>
	public static Shaking		_shaking = null;
	/// <summary>
	/// Screen-space effect parent found under the battle prefab. ShowBossAlert attaches the boss
	/// alert animation here.
	/// </summary>
	public static GameObject	_effectScreenRoot = null;
	public static GameObject	_effectScreenSelfRoot = null;

	/// <summary>
	/// Background texture of the battle prefab. InitScene sets its texture and tint by battle type,
	/// and ShowBossAlert passes it to TargetRenderQChanger with an offset of 20.
	/// </summary>
	public static UITexture		_spineTarget = null;

	#region 1. Init
	/// <summary>
	/// Found as the "BattleLog" child of the battle prefab. UpdateBuff and updateActionData write
	/// one colored text line per buff, debuff and buff-type action to it.
	/// </summary>
	public static BattleLog _battleLog = null;
	/// <summary>
	/// Root instance of Prefab_BattleScene. Every later Find call depends on the child names inside
	/// this prefab, and it stays null when the battle is skipped.
	/// </summary>
	GameObject				_battleRoot = null;
	/// <summary>
	/// Same object as Global.Instance._battleData. Its _listData is consumed during playback,
	/// because each get*Format method removes the records it returns, so the list shrinks to empty
	/// as the battle plays out.
	/// </summary>
	public BattleSimulationParamOutput _battleData = null;

	/// <summary>
	/// The timer label and the two HP label/slider pairs are resolved once in InitScene and then
	/// rewritten every frame by Update and updateTotalHp.
	/// </summary>
	UILabel _timeLabel = null;
	UILabel _player1HpLabel = null;
	UILabel _player2HpLabel = null;
	UISlider _player1HpSlider = null;
	UISlider _player2HpSlider = null;
	
	//
	public List<BattleGameObject> _player1ObjectList = new List<BattleGameObject>(); 
	/// <summary>
	/// Spawned fighters per side, in spawn order, with summoned units appended by addGameObject.
	/// getBattleGameObject searches these lists to map a record's BattleObject to its scene object.
	/// </summary>
	public List<BattleGameObject> _player2ObjectList = new List<BattleGameObject>(); 
	/// <summary>
	/// Countdown shown on the timer label, starting at 90 seconds. It only feeds the label, and the
	/// battle's end is decided by _time against _battleData._time.
	/// </summary>
	decimal _battleTime = 90.0m;
	/// <summary>
	/// Playback clock compared against each record's _time. It grows by Time.deltaTime times
	/// _slowTimeValue, so it already runs faster under boost because deltaTime includes
	/// Time.timeScale.
	/// </summary>
	decimal _time = 0;

	/// <summary>
	/// Stays 1 until CheckEndSlow switches it to 0.3. A value other than 1 is also the signal that
	/// the end slowdown has started.
	/// </summary>
	decimal _slowTimeValue = 1.0m;
	/// <summary>
	/// Remaining duration of the end slowdown, counted down by CheckEndSlow once the slowdown has
	/// started. Update keeps playing while it is still at or above zero, which gives the battle a
	/// short slowed tail after the last record.
	/// </summary>
	decimal _slowTimeSeconds = 0.5m;
	
	//
	bool _isStart = false;
	/// <summary>
	/// Set by the skip button. The next Update falls into its end branch regardless of the clock,
	/// and battleEnd then puts non-winning units into their death pose.
	/// </summary>
	bool _isSkip = false;
	/// <summary>
	/// Playback speed written into Time.timeScale at battle start, after a pause and by Boost. It
	/// is loaded from the BattleBoost option, and Boost cycles it between 1 and 2.
	/// </summary>
	float _boost = 1.0f;
	
	//
	public GameObject		_prefabDamageLabel 		= null;
	/// <summary>
	/// Label templates found as children of the battle prefab in InitScene, kept in public fields.
	/// </summary>
	public GameObject		_prefabCriticalLabel 	= null;
	public GameObject		_prefabHealLabel 		= null;
	public GameObject		_prefabHealCriticalLabel 	= null;

	// 부가 스킬
	public List<int> _player1AdditionSkillList = null;
	/// <summary>
	/// Addition skill ids copied from the battle data in InitScene. UpdateAdditionSkill shows them
	/// as skill cards under each player's banner.
	/// </summary>
	public List<int> _player2AdditionSkillList = null;

	// 전투 보조효과(아지트)
	GameObject _prefabAgitBuff = null;

	// 상대편 몬스터 아이디 목록
	List<int> _monsterIds = new List<int>();

	//
	SkillCardToolTip _skillToolTip = null;

	// 보스 알림
	bool _isShowBossAlert = false;
	/// <summary>
	/// Boss alert instance created by ShowBossAlert and destroyed in CompleteBossAlert.
	/// </summary>
	GameObject _bossAlertObj = null;
	/// <summary>
	/// The honor bookkeeping runs even for skipped battles, before the skip check returns. Only the
	/// UI construction after that check is skipped.
	/// </summary>
	public override void InitScene ()
	{
		//
		InitSceneStart();
		
		//
		_battleData = Global.Instance._battleData;

		// The grade for the stored honor point and the grade for the battle's resulting point are
		// looked up here. They must be read before _honorPoint is overwritten with the battle
		// result further down.
		DesignHonor designHonorBefore = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
		DesignHonor designHonorAfter = TableManager.Instance.GetDesignHonorByPoint(_battleData._curHonorPoint);

		// The point from before the battle is kept in _prevHonorPoint, because _honorPoint is
		// replaced with the post-battle value below.
		Global.Instance._GameData._prevHonorPoint = Global.Instance._GameData._honorPoint;

		if (designHonorBefore != designHonorAfter)
		{
			Global.Instance._GameData._isHonorChange = true;

			// 첫 등업
			int maxHonorPointBefore = Global.Instance._GameData._maxHonorPoint;
			int maxHonorPointAfter = _battleData._maxHonorPoint;
			DesignHonor designHonorMaxBefore = TableManager.Instance.GetDesignHonorByPoint(maxHonorPointBefore);
			DesignHonor designHonorMaxAfter = TableManager.Instance.GetDesignHonorByPoint(maxHonorPointAfter);
			// 유저의 최고 등업 영예도를 계산 한 후 최고 등업 영예도보다 작고 이전 영예도보다 현재 영예도가 높다면 등업 팝업을 누르지 않을수 없죠.
			if (designHonorMaxBefore._index < designHonorMaxAfter._index && maxHonorPointBefore < maxHonorPointAfter)
			{
				// The first-rank-up flag is set only when both the grade of the stored maximum
				// honor and the maximum point itself increase. An analytics event is then logged,
				// keyed by the new grade's index.
				Global.Instance._GameData._isFirstHonorUp = true;

				// first_honor_levelup
				AnalyticsIntegration.Instance.LogFirstTimeExperience(string.Format("first_honor_levelup_{0}", designHonorAfter._index.ToString()));
			}
			

			// The new-industry-point flag is set only when the battle's industry point exceeds the
			// stored one. Both industry fields are updated only when the honor grade changed.
			if (Global.Instance._GameData._industryPoint < _battleData._curindustryPoint)
			{
				Global.Instance._GameData._newIndustryPoint = true;
			}

			Global.Instance._GameData._industryPoint = _battleData._curindustryPoint;
			Global.Instance._GameData._maxIndustryPoint = _battleData._maxindustryPoint;
		}

		// CohortReporting Daily 고정화
		if (Global.Instance._GameData._isHonorChange)
		{
			// The cohort bucket groups grade indices in fives up to index 51 and in tens above it.
			// Index 13 gives (12/5*5)+1 = 11, index 51 gives (50/5*5)+1 = 51, and index 57 gives
			// (56/10*10)+1 = 51.
			int levelUsersCurrentCount = 0;
			int levelUsersNextCount = 0;
			if (50 >= (designHonorBefore._index - 1))
			{
				levelUsersCurrentCount = (((designHonorBefore._index - 1)) / 5 * 5) + 1;
			}
			else
			{
				levelUsersCurrentCount = (((designHonorBefore._index - 1)) / 10 * 10) + 1;
			}

			if (50 >= (designHonorAfter._index - 1))
			{;
				levelUsersNextCount = (((designHonorAfter._index - 1)) / 5 * 5) + 1;
			}
			else
			{
				levelUsersNextCount = (((designHonorAfter._index - 1)) / 10 * 10) + 1;
			}

			// An event is logged only when the bucket changes. For example, going from index 10 to
			// 11 gives buckets 6 and 11, so "level_11" is sent, while 11 to 12 stays in bucket 11
			// and logs nothing.
			if (levelUsersCurrentCount != levelUsersNextCount)
			{
				AnalyticsIntegration.Instance.LogCustomCohort(0, string.Format("level_{0}", levelUsersNextCount));
			}
		}

		// The stored points are overwritten only after every before/after comparison above has
		// read them.
		Global.Instance._GameData._maxHonorPoint = _battleData._maxHonorPoint;
		Global.Instance._GameData._honorPoint = _battleData._curHonorPoint;
		
		//
		_player1AdditionSkillList = _battleData._player1AdditionSkillList;
		_player2AdditionSkillList = _battleData._player2AdditionSkillList;
		
		// 전투 스킵
		if (Global.Instance._GameData._isBattleSkip == true)
		{
			// Skipped battle: no prefab, labels or fighters are created and _battleRoot stays
			// null. EnterScene must therefore reach its own skip branch before touching any of
			// them.
			InitSceneEnd();
			return;
		}
			

		//
		GameObject obj = ResManager.GetObject("Battle/", "Prefab_BattleScene");
		// Every Find below resolves against the instance created here, so renaming a child in the
		// prefab breaks these lookups.
		_battleRoot = NGUITools.AddChild(_root, obj);
		
		//
		SceneDirector.BuildButtonMessage(_battleRoot, this, "Message");
		
		// 스킬 툴팁
		_skillToolTip = _battleRoot.AddComponent<SkillCardToolTip>();
		_skillToolTip._panelDepth += 20000;
		
		// 배틀 로그
		_battleLog = _battleRoot.transform.Find("BattleLog").GetComponent<BattleLog>();
		
		//
		_shaking = UICamera.mainCamera.gameObject.GetComponent<Shaking>();
		_shaking.Freeze(true, false, true);
		
		//
		_boost = Option.GetOption(Option.OptionType.BattleBoost, 1);


		// The background is chosen in a fixed order: PvP, expedition, dimension tower or fragment,
		// dimension cube, then the default texture. A PvP battle therefore never reaches the
		// expedition or cube checks.
		_spineTarget = _battleRoot.transform.Find("Background").GetComponent<UITexture>();

		if(Global.Instance._GameData._isBattlePVE == false)
		{
			_spineTarget.mainTexture = ResManager.GetTexture2D("BattleBG/", "BattleBG_02");
		}
		else if (Global.Instance._GameData._expeditionInfo._isExpedition)	// 원정
		{
			_spineTarget.mainTexture = ResManager.GetTexture2D("BattleBG/", "BattleBG_03");
		}
		else if(_battleData._battleType == Battle.BattleType.Battle_DimensionTower || _battleData._battleType == Battle.BattleType.Battle_DimensionFragment)
		{
			// 차원의 탑, 차원의 조각
			_spineTarget.mainTexture = ResManager.GetTexture2D("BattleBG/", "BattleBG_04");
		}
		else if(_battleData._battleType == Battle.BattleType.Battle_DimensionCube)
		{
			// 차원의 큐브
			if (Global.Instance._GameData._isDimensionEventCube)
			{
				_spineTarget.mainTexture = ResManager.GetTexture2D("BattleBG/", "BattleBG_06");
			}
			else
			{
				// A non-event cube is tinted per weekday from the cube table, and a missing cube
				// entry gets the Monday tint. Saturday and Sunday cubes leave the texture color
				// unchanged.
				_spineTarget.mainTexture = ResManager.GetTexture2D("BattleBG/", "BattleBG_05");
				DesignCube designCube = TableManager.Instance.GetCube(Global.Instance._GameData._playDimensionCubeID);
				if(designCube != null)
				{
					if (designCube._dayOfWeek == System.DayOfWeek.Monday)
					{
						_spineTarget.color = Util.GetColor(203, 144, 255);
					}
					else if (designCube._dayOfWeek == System.DayOfWeek.Tuesday)
					{
						_spineTarget.color = Util.GetColor(221, 165, 160);
					}
					else if (designCube._dayOfWeek == System.DayOfWeek.Wednesday)
					{
						_spineTarget.color = Util.GetColor(148, 198, 255);
					}
					else if (designCube._dayOfWeek == System.DayOfWeek.Thursday)
					{
						_spineTarget.color = Util.GetColor(166, 177, 111);
					}
					else if (designCube._dayOfWeek == System.DayOfWeek.Friday)
					{
						_spineTarget.color = Util.GetColor(255, 234, 164);
					}
				}
				else
				{
					_spineTarget.color = Util.GetColor(203, 144, 255);
				}
			}
		}
		else
		{
			_spineTarget.mainTexture = ResManager.GetTexture2D("BattleBG/", "BattleBG_01");
		}
		
		// 보스 알림 추가
		if (_battleData._battleType == Battle.BattleType.Battle_Other_Fortress_Boss)
		{
			// With this flag set, the first BattleStart call plays the boss alert instead of
			// starting playback.
			_isShowBossAlert = true;
		}

		//
		_effectScreenRoot = _battleRoot.transform.Find("EffectScreen").gameObject;
		_effectScreenSelfRoot = _battleRoot.transform.Find("EffectScreenSelf").gameObject;
		
		//
		Transform battleTopInfo = _battleRoot.transform.Find("BattleTopInfo");
		UILabel player1NameLabel = battleTopInfo.Find("Player1").Find("Label").GetComponent<UILabel>();
		UILabel player1TitleName = battleTopInfo.Find("Player1").Find("TitleName").GetComponent<UILabel>();
		UILabel player2NameLabel = battleTopInfo.Find("Player2").Find("Label").GetComponent<UILabel>();
		UILabel player2TitleName = battleTopInfo.Find("Player2").Find("TitleName").GetComponent<UILabel>();
		// The Slow and Pause debug buttons are shown only when running in the editor.
		battleTopInfo.Find("Menu").Find("Slow").gameObject.SetActive(Application.isEditor);
		battleTopInfo.Find("Menu").Find("Pause").gameObject.SetActive(Application.isEditor);
		
		// The skip button unlocks from a configured threshold. The current rank is computed as
		// (honorLevel-1)*10 + subHonorLevel, with honorLevel 0 treated as 1, so level 3, sub-level
		// 4 gives 34. This uses the post-battle honor point, and new-boss-monster battles always
		// show the button.
		short battleSkip = Convert.ToInt16(TableManager.Instance.GetGameConfig("BATTLESKIP"));
		bool isBattleSkipOpen = false;
		if (_battleData._battleType == Battle.BattleType.Battle_NewBossMonster)
		{
			isBattleSkipOpen = true;
		}
		else
		{
			DesignHonor honor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
			if ((Math.Max(1, (int)honor._honorLevel)-1) * 10 + honor._subHonorLevel >= battleSkip)
			{
				isBattleSkipOpen = true;
			}
		} 
		battleTopInfo.Find("Menu").Find("BattleSkipBtn").gameObject.SetActive(isBattleSkipOpen);
		
		_player1HpLabel = battleTopInfo.Find("Player1").Find("Hp").Find("Label").GetComponent<UILabel>();
		_player2HpLabel = battleTopInfo.Find("Player2").Find("Hp").Find("Label").GetComponent<UILabel>();
		_timeLabel = battleTopInfo.Find("Time").Find("Label").GetComponent<UILabel>();
		// Initial timer text from the 90 s start: 90/60 floors to 1 and 90%60 is 30, giving "01 :
		// 30".
		_timeLabel.text = string.Format("{0:00} : {1:00}", Mathf.FloorToInt((float)_battleTime / 60.0f), (float)_battleTime%60.0f);
		
		_player1HpSlider = battleTopInfo.Find("Player1").Find("Hp").GetComponent<UISlider>();
		_player2HpSlider = battleTopInfo.Find("Player2").Find("Hp").GetComponent<UISlider>();
		
		//
		_prefabDamageLabel = _battleRoot.transform.Find("DamageLabel").gameObject;
		_prefabCriticalLabel = _battleRoot.transform.Find("CriticalDamageLabel").gameObject;
		_prefabHealLabel = _battleRoot.transform.Find("Heal").gameObject;
		_prefabHealCriticalLabel = _battleRoot.transform.Find("CriticalHeal").gameObject;
		
		//
		UISprite player1EmblemSprite = battleTopInfo.Find("Player1").Find("Emblem").GetComponent<UISprite>();
		designHonorAfter.AddGradeIcon(player1EmblemSprite);
		
		//
		UISprite player2EmblemSprite = battleTopInfo.Find("Player2").Find("Emblem").GetComponent<UISprite>();
		// In PvE the opponent name is replaced with string table entry 50033 and shown with a
		// monster icon based on the player's post-battle grade. In PvP the opponent's own honor
		// point decides their emblem, which is left blank if no grade is found.
		if (Global.Instance._GameData._isBattlePVE == true)
		{
			// 아지트 보스용
			_battleData._player2Name = TableManager.String(50033);
			designHonorAfter.AddMonsterIcon(player2EmblemSprite);
		}
		else
		{
			DesignHonor designHonor = TableManager.Instance.GetDesignHonorByPoint(_battleData._player2Obj._curHonorPoint);
			if (designHonor != null)
			{
				designHonor.AddGradeIcon(player2EmblemSprite);
			}
		}
		
		//
		player1NameLabel.text = _battleData._player1Name;
		player2NameLabel.text = _battleData._player2Name;
		
		//
		DesignTitle designTitle = TableManager.Instance.GetTitle(_battleData._player1Obj._titleId);	
		// A missing title table entry leaves the title label empty rather than failing.
		player1TitleName.text = designTitle == null ? string.Empty : TableManager.String(designTitle._name);

		designTitle = TableManager.Instance.GetTitle(_battleData._player2Obj._titleId);
		player2TitleName.text = designTitle == null ? string.Empty : TableManager.String(designTitle._name);
		
		//
		InitSceneEnd();
	}
	#endregion
	
	#region 2. Enter
		
	// Set_Scene_EnterScene
	public override void EnterScene ()
	{
		// Music and the skip check run first, so a skipped battle still plays BGM before jumping
		// to the result popup.
		EnterSceneStart();


		// The WWWBattleTest summary of repeated test battles is printed and shown only when at
		// least one win, loss or draw has been counted.
		if (WWWBattleTest._isBattle100 && WWWBattleTest._isBattle100WinCount+WWWBattleTest._isBattle100LoseCount+WWWBattleTest._isBattle100DrawCount > 0)
		{
			Debug.Log(string.Format("************************************************************"));
			Debug.Log(string.Format("Battle_100 : win {0}, lose {1}, draw {2}, winPer {3}",
									WWWBattleTest._isBattle100WinCount,
									WWWBattleTest._isBattle100LoseCount,
									WWWBattleTest._isBattle100DrawCount,
									WWWBattleTest._isBattle100WinCount / (WWWBattleTest._isBattle100WinCount+WWWBattleTest._isBattle100LoseCount+WWWBattleTest._isBattle100DrawCount) * 100f
									));
			Debug.Log(string.Format("************************************************************"));
			
			InstanceMsg.Instance.AddMsg(string.Format("승리 {0}회 / 패배 {1}회 / 무승부 {2}회",
		                                          WWWBattleTest._isBattle100WinCount,
		                                          WWWBattleTest._isBattle100LoseCount,
		                                          WWWBattleTest._isBattle100DrawCount),													
		                            InstanceMsg.Position.Top, 600);
		}
		
		// 보스 몹이 하나라도 있는지 확인
		bool isBossYn = false;
		// Boss music plays if any opponent monster has _isBoss above zero. Fortress-boss,
		// new-boss-monster and dimension-cube battles count as boss battles even without such a
		// monster.
		foreach (BattleObject obj in _battleData._initPlayer2ObjectList)
		{
			if (obj._monsterData != null)
			{
				DesignMonster monster = obj._monsterData.getDesignData();
				if (monster._isBoss > 0)
				{
					isBossYn = true;
					break;
				}
			}
		}

		// 아지트 배틀
		if (isBossYn == false)
		{
			if (_battleData._battleType == Battle.BattleType.Battle_Other_Fortress_Boss 
				|| _battleData._battleType == Battle.BattleType.Battle_NewBossMonster
				|| _battleData._battleType == Battle.BattleType.Battle_DimensionCube)
			{
				isBossYn = true; 
			}
		}
		
		// 음악 재생
		if (isBossYn)
		{
			SoundManager.Instance.PlayBGM(Sound.BGM___BG_20_Combat_epic_LOOP_BossBattle);
		}
		else
		{
			SoundManager.Instance.PlayBGM(Sound.BGM___BG_Battle);
		}
		
		
		if (Global.Instance._GameData._isBattleSkip)
		{
			// ShowBattleResult runs after 0.2 s without any fighters being spawned.
			Invoke("ShowBattleResult", 0.2f);
			EnterSceneEnd();
			return;
		}
		
		// GameObject 
		initializeGameObject();
		// Fighters must exist before the HP totals are computed and before UpdateAdditionSkill
		// reads monster ids from the opponent list. Update stays idle until BattleStart sets
		// _isStart.
		updateTotalHp();
		
		//
		BattleStartEffect();
		
		// 부가 스킬 처리
		UpdateAdditionSkill();
		
		// 스킬 이펙트 프리로드 처리
		GameObject prevLoadRoot = _battleRoot.transform.Find("PreLoadRoot").gameObject;
		
		// Every skill effect with a non-empty name is instantiated once under PreLoadRoot.
		// ClearPreLoadSkillEffect deletes them again after one second of scaled time.
		GameObject effectObj = null;
		Dictionary<int, DesignSkillEffect> effectList = TableManager.Instance.getSkillEffectList();
		foreach (KeyValuePair<int, DesignSkillEffect> kvp in effectList)
		{
			if (kvp.Value._effectName.Length == 0)
			{
				continue;
			}
			
			effectObj = ResManager.GetObject(kvp.Value._effectFolder, kvp.Value._effectName);
			if (effectObj != null)
			{
				NGUITools.AddChild(prevLoadRoot, effectObj);
			}
		}
		
		Invoke("ClearPreLoadSkillEffect", 1.0f);
		
		
		// 자동싸움
		if (Global.Instance._GameData._isAutoPVP == true)
		{
			// Auto-play popups are opened in battle mode when auto PvP or auto dimension play is
			// on. SetBoostLabel then pushes the current speed into whichever of them exists.
			PopupPvpAuto popup = PopupManager.Instance.Show<PopupPvpAuto>(PopupManager.PopupType.PvpAuto, Define.PopupAnimation.None, false);
			popup.InitPopup(PopupPvpAuto.Type.Battle);
		}
		
		if (Global.Instance._GameData._isAutoDimensionPlay == true)
		{
            PopupDimensionTowerAuto popup = PopupManager.Instance.Show<PopupDimensionTowerAuto>(PopupManager.PopupType.DimensionTowerAuto, Define.PopupAnimation.None, false);
			popup.InitPopup(PopupDimensionTowerAuto.Type.Battle);
		}

		// 배속 라벨 표시
		SetBoostLabel();
		
		//
		EnterSceneEnd();
	}
	
	//
	void ClearPreLoadSkillEffect()
	{
		// Removes everything instantiated under PreLoadRoot by EnterScene.
		Transform effectRootObj = _battleRoot.transform.Find("PreLoadRoot");
		Util.RemoveChild(effectRootObj, true);
	}
	
	#region 배틀 오브젝트 뎁스 정리
	/// <summary>
	/// Ascending comparer for the vertical offsets, used to rank fighters for draw depth.
	/// </summary>
	int sortPosY(float a, float b)
	{
		return a.CompareTo(b);
	}
	
	/// <summary>
	/// Depth comes from the position's rank in an ascending list. The first entry gets Count+1 and
	/// each later entry one less. For [-12, 0, 24], -12 gives 4, 0 gives 3 and 24 gives 2, and a
	/// value not in the list gives 1.
	/// </summary>
	int GetDepthFromPosY(List<float> list, float posY)
	{
		int count = list.Count + 1;
		for (int i=0; i<list.Count; i++)
		{
			float val = list[i];
			if (val == posY)
			{
				return count;
			}

			count--;
		}

		return 1;
	}
	#endregion
	
	// 생성자
	void addGameObject(BattleObject battleObj, DesignSkill.TombType tombType)
	{
		GameObject _pivotObj = _battleRoot.transform.Find("pivot").gameObject;
		
		BattleGameObject.initDataBattleObject(battleObj);
		float ranPos = UnityEngine.Random.Range(0.0f, 30.0f) - 15.0f;
		GameObject obj = ResManager.GetObject("Prefab/Object/", "Prefab_BattleObject");
		GameObject battleObject = null;
		BattleGameObject component = null;
		battleObject = NGUITools.AddChild(_pivotObj, obj);
		component = battleObject.GetComponent<BattleGameObject>();
		// The tomb type is set before initialize. battleEnd later uses it to decide between the
		// lose or death pose and SetSummonDestroy.
		component._tombType = tombType;
		if (battleObj._isPlayer1 == true)
		{
			// 소환된 배틀 오브젝트
			component.initialize(battleObj, battleObj._slot, ranPos, 50, _battleData._initPlayer1ObjectList.Count);
			component.transform.localPosition = new Vector3((float)battleObj._pos.x, component.transform.localPosition.y, component.transform.localPosition.z);
			_player1ObjectList.Add(component);
		}
		else
		{
			// 소환된 배틀 오브젝트
			component.initialize(battleObj, battleObj._slot, ranPos, 50, _battleData._initPlayer2ObjectList.Count);
			component.transform.localPosition = new Vector3((float)battleObj._pos.x, component.transform.localPosition.y, component.transform.localPosition.z);
			_player2ObjectList.Add(component);
		}
	}
	
	//
	void initializeGameObject()
	{
		GameObject _pivotObj = _battleRoot.transform.Find("pivot").gameObject;
		
		for (int i=0; i<_battleData._initPlayer1ObjectList.Count; i++)
		{
			BattleGameObject.initDataBattleObject(_battleData._initPlayer1ObjectList[i]);
		}
		
		for (int j=0; j<_battleData._initPlayer2ObjectList.Count; j++)
		{
			BattleGameObject.initDataBattleObject(_battleData._initPlayer2ObjectList[j]);
		}

		float bossRadius = 0.0f;
		// In dimension cube battles every fighter on both sides is shifted by 40 units vertically.
		if (_battleData._battleType == Battle.BattleType.Battle_DimensionCube)
		{
			bossRadius = 40.0f;
		}

		List<float> player1PosYList = new List<float>();
		List<float> player2PosYList = new List<float>();
		
		// player1
		GameObject prefabObj = ResManager.GetObject("Prefab/Object/", "Prefab_BattleObject");
		float ranPos = 0.0f;
		float ranPosMax = 12.0f; //

		// Spacing shrinks as the team grows and never goes below 2. For 7 units, 12-(7-5) = 10,
		// giving offsets 0, -10, 20, -30, 40, -50, 60. For 20 units, 12-15 is clamped to 2.
		ranPosMax -= Math.Max(5, _battleData._initPlayer1ObjectList.Count) - 5;
		ranPosMax = Math.Max(2.0f, ranPosMax);
		for (int i = 0; i < _battleData._initPlayer1ObjectList.Count; i++)
		{
			ranPos = 0.0f;
			ranPos = ranPosMax * i * ((i % 2 == 0) ? 1 : -1);
			player1PosYList.Add(ranPos);
		}
		
		List<float> tempList = new List<float>();
		tempList.AddRange(player1PosYList);
		// A sorted copy is ranked for depth while the unsorted list keeps index order, so slot i
		// keeps offset i.
		tempList.Sort(sortPosY);

		// player2
		List<float> player2PosYList2 = new List<float>();
		List<float> tempList2 = new List<float>();
		ranPosMax = 12.0f;

		ranPosMax -= Math.Max(5, _battleData._initPlayer2ObjectList.Count) - 5;
		ranPosMax = Math.Max(2.0f, ranPosMax);
		for (int i = 0; i < _battleData._initPlayer2ObjectList.Count; i++)
		{
			ranPos = 0.0f;
			ranPos = ranPosMax * i * ((i % 2 == 0) ? 1 : -1);
			player2PosYList2.Add(ranPos);
		}

		tempList2.AddRange(player2PosYList2);
		tempList2.Sort(sortPosY);

		GameObject battleObject = null;
		BattleGameObject component = null;
		for (int i=0; i < _battleData._initPlayer1ObjectList.Count; i++)
		{
			BattleObject obj = _battleData._initPlayer1ObjectList[i];
			// Null entries are skipped but keep their index, so slot numbers and offsets still
			// line up with the data list.
			if (obj == null)
			{
				continue;
			}
			
			battleObject = NGUITools.AddChild(_pivotObj, prefabObj);
			component = battleObject.GetComponent<BattleGameObject>();
			component.initialize(obj, i, player1PosYList[i] + bossRadius, GetDepthFromPosY(tempList, player1PosYList[i]), _battleData._initPlayer1ObjectList.Count);
			_player1ObjectList.Add(component);
		}
		
		for (int i=0; i < _battleData._initPlayer2ObjectList.Count; i++)
		{
			BattleObject obj = _battleData._initPlayer2ObjectList[i];
			if (obj == null)
			{
				continue;
			}
			
			battleObject = NGUITools.AddChild(_pivotObj, prefabObj);
			component = battleObject.GetComponent<BattleGameObject>();
			component.initialize(obj, i, player2PosYList2[i] + bossRadius, GetDepthFromPosY(tempList2, player2PosYList2[i]), _battleData._initPlayer2ObjectList.Count);
			_player2ObjectList.Add(component);
		}
	}
	#endregion

	#region 3. Battle
	/// <summary>
	/// Opens the intro popup with this scene attached. Playback does not begin until BattleStart
	/// runs.
	/// </summary>
	void BattleStartEffect()
	{
		//
		PopupBattleStart popup = PopupManager.Instance.Show<PopupBattleStart>(PopupManager.PopupType.BattleStart, Define.PopupAnimation.None, false);
		popup.InitPopup(this);
	}

	/// <summary>
	/// Runs twice when a boss alert is pending. The first call shows the alert and returns, then
	/// CompleteBossAlert clears the flag and invokes this method again, which starts playback.
	/// </summary>
	void BattleStart()
	{
		// 보스 알림 팝업 처리
		if (_isShowBossAlert == true)
		{
			ShowBossAlert();
			return;
		}

		//
		_isStart = true;

		// 타임스캐일 배율
		Time.timeScale = _boost;

		SetBoostLabel();
	}

	/// <summary>
	/// Plays the alert's "in" animation once on track 0 and plays the alarm sound. The Complete
	/// handler subscribed here removes the alert and resumes the start.
	/// </summary>
	void ShowBossAlert()
	{
        GameObject obj = ResManager.GetObject("FxData/Boss_Alert/", "Prefab_Fx_Boss_Alert");
        _bossAlertObj =NGUITools.AddChild(_effectScreenRoot, obj);
		SkeletonAnimation skeletonAnimation = _bossAlertObj.GetComponent<SkeletonAnimation>();
		skeletonAnimation.state.Complete += CompleteBossAlert;
		skeletonAnimation.state.ClearTrack (0);
		skeletonAnimation.state.SetAnimation (0, "in", false);

		TargetRenderQChanger changer = _bossAlertObj.GetComponent<TargetRenderQChanger>();
		changer.SetTarget(_spineTarget, 20);

		SoundManager.Instance.PlaySE(Sound.SE___Boss_Alarm);
	}

	/// <summary>
	/// Clears the flag before re-invoking BattleStart so the second call does not loop back into
	/// ShowBossAlert. The restart goes through Invoke instead of being called directly from inside
	/// the Spine event.
	/// </summary>
	public void CompleteBossAlert(Spine.TrackEntry trackEntry)
	{
		_isShowBossAlert = false;
		if (_bossAlertObj != null)
		{
			Destroy(_bossAlertObj);
			_bossAlertObj = null;
		}

		Invoke("BattleStart", 0);
	}
	
	//
	void Update()
	{
		if (!_isStart)
		{
			return;
		}
		
		// Playback continues while the clock is within the recorded length, records remain, or the
		// slow tail has time left. Skipping overrides all three.
		if (!_isSkip && (_time <= _battleData._time || _battleData._listData.Count > 0 || _slowTimeSeconds >= 0.0m))  // 시간 조금 넉넉하게
		{
			CheckEndSlow();
		
			UpdateAction();
			UpdateMove();
			UpdateBuff();
		
			updateTotalHp();
		}
		else
		{
			// _isStart is cleared first so this branch runs only once and battleEnd is scheduled a
			// single time.
			_isStart = false;
		
			Invoke("battleEnd", 0.1f);
		}
		
		//
		if (_battleTime >= 60.0m)
		{
			// At 60 s or more the timer shows minutes and seconds, so 75.4 shows "01 : 15". Below
			// that it shows seconds only.
			_timeLabel.text = string.Format("{0:00} : {1:00}", Mathf.FloorToInt((float)_battleTime / 60.0f), (float)_battleTime%60.0f);
		}
		else
		{
			_timeLabel.text = string.Format("00 : {0:00}", _battleTime);
		}
		// The countdown and the clock use the same scaled delta times the slow factor. During the
		// end slowdown the clock moves at 0.3 of an already 0.3-scaled deltaTime.
		_battleTime -= (decimal)Math.Max(0.0f, Time.deltaTime) * _slowTimeValue;
		
		//
		_time += ((decimal)Time.deltaTime * _slowTimeValue);
	}
	
	void UpdateMove()
	{
		// Player 1's units move before player 2's within the same frame.
		updateMoveData(_player1ObjectList);
		updateMoveData(_player2ObjectList);
	}
	
	/// <summary>
	/// Per unit, move start/back records are pulled by the actor's _moveStartTime and jump records
	/// by the record's _time. Both are matched to the unit by slot and side. The unit's position
	/// then advances by the scaled deltaTime, without the slow factor.
	/// </summary>
	void updateMoveData(List<BattleGameObject> objList)
	{
		for (int i=0; i<objList.Count; i++)
		{
			BattleGameObject target = objList[i];
			
			List<BattleActionFormat> moveFormatList = getMoveFormat(_time, target);
			for (int j=0; j<moveFormatList.Count; j++)
			{
				BattleActionFormat format = moveFormatList[j];
				if (format == null)
				{
					continue;
				}

				// A record whose actor has no spawned object is dropped, since it was already
				// removed from the data list.
				BattleGameObject actionObject = getBattleGameObject(format._actionObject);
				if (null == actionObject || null == target)
				{
					continue;
				}
				
				target.move((BattleActionFormat.ACTION_TYPE_1_MOVE_TYPE_2)format._type2, format._value1, format._value2, format._value3, format._actionObject, _time);
			}
			
			// 점프
			List<BattleActionFormat> jumpFormatList = getJumpFormat(_time, target);
			for (int j=0; j<jumpFormatList.Count; j++)
			{
				BattleActionFormat format = jumpFormatList[j];
				if (format == null)
				{
					continue;
				}

				BattleGameObject actionObject = getBattleGameObject(format._actionObject);
				if (null == actionObject || null == target)
				{
					continue;
				}

				// A jump refreshes the actor's data from the record before moving, which plain
				// moves do not do.
				actionObject.setBattleObjectData(format._actionObject);
				target.move((BattleActionFormat.ACTION_TYPE_1_MOVE_TYPE_2)format._type2, format._value1, format._value2, format._value3, format._actionObject, _time);
			}
			
			target.movePosition((decimal)Time.deltaTime);
		}
	}
	/// <summary>
	/// Applies buff and debuff start and end records. From the log text, _type2 values 1 and 3
	/// start a buff or debuff effect, and 2 and 4 end one. The skill is found by _value1 and
	/// (byte)_value4, and the fight function by _value5.
	/// </summary>
	void UpdateBuff()
	{
		DesignSkill skillData = null;
		List<BattleActionFormat> buffFormatList = getBuffFormat(_time);
		for (int i=0; i<buffFormatList.Count; i++)
		{
			// +
			BattleActionFormat format = buffFormatList[i];
			BattleGameObject actionObject = getBattleGameObject(format._actionObject);

			if (null == actionObject || format == null)
			{
				continue;
			}

			// The actor and each target get their data overwritten from the record before any
			// effect or log line, so the names and slots in the log are the record's values.
			actionObject.setBattleObjectData(format._actionObject);
			for (int j=0; j<format._objectList.Count; j++)
			{
				BattleObject obj = format._objectList[j];
				BattleGameObject target = getBattleGameObject(obj);
				if (null == target || obj == null)
				{
					continue;
				}
				
				//
				target.setBattleObjectData(obj);
				
				//
				skillData = TableManager.Instance.GetSkill(format._value1, (byte)format._value4);
				// A target whose skill lookup fails is skipped without an effect or log line.
				if (skillData == null)
				{
					continue;
				}

				//
				DesignFightFunction funcData = TableManager.Instance.GetDesignFightFunction(format._value5);
				if (funcData == null)
				{
					return;
				}
				
				// //
				string skillName = TableManager.String(skillData._name);
				if (format._type2 == 1)
				{
					//
					_battleLog.setString(target._battleObj._isPlayer1, string.Format("[{0}/{1}/{2}][BUFF START] : [[FFFF00]{3}[-]/{4}]", target._battleObj._isPlayer1?"P1":"P2", 
					                                                                  target._battleObj._data.getName(), target._battleObj._slot, skillName, funcData._index));
					                                 
					//
					target.CreateSkillEffect(DesignSkillEffect.EffectTimming.Time, funcData);	
				}
				else if (format._type2 == 2)
				{
					//
					_battleLog.setString(target._battleObj._isPlayer1, string.Format("[{0}/{1}/{2}][BUFF END] : [[FFFF00]{3}[-]/{4}]", 
					                  									                 target._battleObj._isPlayer1?"P1":"P2", target._battleObj._data.getName(), target._battleObj._slot, 
					                                                		 skillName, funcData._index));
					                                 
					//
					target.RemoveSkillEffect(funcData);
				}
				else if (format._type2 == 3)
				{
					//
					_battleLog.setString(target._battleObj._isPlayer1, string.Format("[{0}/{1}/{2}][DEBUFF START] : [[FFFF00]{3}[-]/{4}]", 
					                  									                 target._battleObj._isPlayer1?"P1":"P2", target._battleObj._data.getName(), target._battleObj._slot, 
					                                                		 skillName, funcData._index));
					                                 
					//
					target.CreateSkillEffect(DesignSkillEffect.EffectTimming.Time, funcData);
				}
				else if (format._type2 == 4)
				{
					//
					_battleLog.setString(target._battleObj._isPlayer1, string.Format("[{0}/{1}/{2}][DEBUFF END] : [[FFFF00]{3}[-]/{4}]", 
					                  									                 target._battleObj._isPlayer1?"P1":"P2", target._battleObj._data.getName(), target._battleObj._slot, 
					                                                		 skillName, funcData._index));
					                                 
					//
					target.RemoveSkillEffect(funcData);
				}
			}
		}
	}
	
	//
	void UpdateAction()
	{
		//
		List<BattleActionFormat> attackFormatList = getAttackFormat(_time);		
		// Records are handled in the order from sortBattleFormat: by time, then by the actor's
		// _refCount.
		for (int i=0; i<attackFormatList.Count; i++)
		{
			BattleActionFormat format = attackFormatList[i];
			BattleGameObject actionObject = getBattleGameObject(format._actionObject);

			if (null == actionObject || format == null)
			{
				continue;
			}
			
			updateActionData(actionObject, format);
		}
	}
	
	//
	void updateActionData(BattleGameObject actionObject, BattleActionFormat format)
	{
		// The actor's HP is read before setBattleObjectData overwrites it with the record's value.
		// The drain heal below measures from this pre-action HP.
		int actionHp;
		if (actionObject._battleObj != null)
		{
			actionHp = actionObject._battleObj._curHp;
		}
		else
		{
			actionHp = format._actionObject._curHp;
		}
		
		actionObject.setBattleObjectData(format._actionObject);
		
		byte attackType = actionObject._battleObj._data.getFightType();
		// A critical hit is marked by _value2 == 1. Every other value counts as normal.
		bool isCritical = (format._value2 == 1 ? true : false);
		
		Vector3 actionPosition = actionObject.transform.localPosition;
		float targetAttackRange = 0.0f;
		float diffAttackRange = 0.0f;
		
		// targetAttackRange is the distance to the farthest resolvable target, or 0 if none
		// resolves, and it is passed to the actor's attack call.
		for (int i=0; i<format._objectList.Count; ++i)
		{
			BattleObject obj = format._objectList[i];
			BattleGameObject target = getBattleGameObject(obj);
			if (null == target)
			{
				continue;
			}
			
			diffAttackRange = Vector3.Distance(actionPosition, target.transform.localPosition);
			if (diffAttackRange > targetAttackRange)
			{
				targetAttackRange = diffAttackRange;
			}
		}
		
		//
		int totalDamage = 0;
		int totalHeal = 0;
		
		//
		BattleActionFormat.ACTION_TYPE_1_ATTACK_TYPE_2 type = (BattleActionFormat.ACTION_TYPE_1_ATTACK_TYPE_2)format._type2;
		
		//
		DesignFightFunction funcData = null;
		// The fight function is looked up only for skill records. For buff and debuff records it
		// stays null, so their log lines use the fallback branch with 0.
		if (type == BattleActionFormat.ACTION_TYPE_1_ATTACK_TYPE_2.ACTION_TYPE_1_ATTACK_TYPE_2_SKILL)
		{
			funcData = TableManager.Instance.GetDesignFightFunction(format._value5);
		}
		
		if (type == BattleActionFormat.ACTION_TYPE_1_ATTACK_TYPE_2.ACTION_TYPE_1_ATTACK_TYPE_2_NORMAL)
		{
			actionObject.normalAttack(_time, true, attackType, targetAttackRange, isCritical, 0.0f);
		}
		else if (type == BattleActionFormat.ACTION_TYPE_1_ATTACK_TYPE_2.ACTION_TYPE_1_ATTACK_TYPE_2_SKILL)
		{
			actionObject.skill(_time, true, attackType, targetAttackRange, format._value1, (byte)format._value4, format._value5, isCritical, format._value3);

			//
			if (funcData != null)
			{
				if (funcData._type == 7)
				{
					// 흡혈
					totalHeal += CalcHealValue(actionHp, format._actionObject._maxHp,  Math.Abs(format._value3));
				}
				else if (funcData._type == 302 || funcData._type == 301)
				{
					// 소환
					DesignSkill skillData = TableManager.Instance.GetSkill(format._value1, (byte)format._value4);
					if (skillData != null)
					{
						// The existing summon comment applies to types 301 and 302. The first
						// object in the record is spawned through addGameObject with the skill's
						// tomb type.
						addGameObject(format._objectList[0], skillData._changeTomb);
					}
				}
			}
		}
		else if (type == BattleActionFormat.ACTION_TYPE_1_ATTACK_TYPE_2.ACTION_TYPE_1_ATTACK_TYPE_2_BUFF)
		{
			
		}
		else if (type == BattleActionFormat.ACTION_TYPE_1_ATTACK_TYPE_2.ACTION_TYPE_1_ATTACK_TYPE_2_DEBUFF)
		{
			
		}
		
		//
		for (int i=0; i<format._objectList.Count; ++i)
		{
			BattleObject obj = format._objectList[i];
			BattleGameObject targetObject = getBattleGameObject(obj);
			
			// getBattleGameObject can return null for an unknown slot, and such a target is
			// skipped.
			if (null == targetObject)
			{
				continue;
			}
			
			// Each target's pre-hit HP is taken before its data is refreshed from the record, so
			// overheal clipping uses the HP from before this hit.
			if (targetObject._battleObj != null)
			{
				actionHp = targetObject._battleObj._curHp; // 기존 방식
			}
			else
			{
				actionHp = obj._curHp;
			}
			
			targetObject.setBattleObjectData(obj);
			// _changeHpAmount is positive for damage and negative for healing. Positive values add
			// to totalDamage, and negative values become a clipped heal.
			float damage = obj._changeHpAmount;
			
			//
			if (type == BattleActionFormat.ACTION_TYPE_1_ATTACK_TYPE_2.ACTION_TYPE_1_ATTACK_TYPE_2_NORMAL)
			{
				targetObject.normalAttack(_time, false, attackType, 0.0f, isCritical, damage);
				
				if (damage > 0)
				{
					totalDamage += (int)Math.Abs(damage);
				}
				else if (damage < 0)
				{
					totalHeal += CalcHealValue(actionHp, obj._maxHp,  (int)Math.Abs(damage));
				}
			}
			else if (type == BattleActionFormat.ACTION_TYPE_1_ATTACK_TYPE_2.ACTION_TYPE_1_ATTACK_TYPE_2_SKILL)
			{
				targetObject.skill(_time, false, attackType, 0.0f, format._value1, (byte)format._value4, format._value5, isCritical, damage);
				
				//
				if (funcData != null)
				{
					// Skill results count toward the totals only when the fight function exists
					// and its type is not 4.
					if (funcData._type != 4)
					{
						if (damage > 0)
						{
							totalDamage += (int)Math.Abs(damage);
						}
						else if (damage < 0)
						{
							totalHeal += CalcHealValue(actionHp, obj._maxHp,  (int)Math.Abs(damage));
						}
					}
				}
			}
			else if (type == BattleActionFormat.ACTION_TYPE_1_ATTACK_TYPE_2.ACTION_TYPE_1_ATTACK_TYPE_2_BUFF)
			{
				//
				FightFunctionBuff.eType buffType = (FightFunctionBuff.eType)format._value1;
				// The value is tagged red when it is zero or positive and green when negative, for
				// the colored log line.
				string dam = damage >= 0 ? "[FF0000]" + damage.ToString() : "[66FF00]" + damage.ToString();
				if (funcData != null)
				{
					_battleLog.setString(obj._isPlayer1, string.Format("[{0}/{1}/{2}][ACTION BUFF] : [[FFFF00]{5}[-]/{6}] [데미지] {3} {4}", 
                    								                   obj._isPlayer1?"P1":"P2", obj._data.getName(), obj._slot, dam, isCritical ? "[크리티컬] " : string.Empty, funcData._index, buffType.ToString()));
				}
				else
				{
					_battleLog.setString(obj._isPlayer1, string.Format("[{0}/{1}/{2}][ACTION BUFF] : [[FFFF00]{5}[-]/{6}] [데미지] {3} {4}", 
                    								                   obj._isPlayer1?"P1":"P2", obj._data.getName(), obj._slot, dam, isCritical ? "[크리티컬] " : string.Empty, 0, buffType.ToString()));
				}
				
				//
				if (damage > 0)
				{
					totalDamage += (int)Math.Abs(damage);
				}
				else if (damage < 0)
				{
					totalHeal += CalcHealValue(actionHp, obj._maxHp,  (int)Math.Abs(damage));
				}
				
				//
				targetObject.createDamageLabel(false, damage, 1);
			}
			else if (type == BattleActionFormat.ACTION_TYPE_1_ATTACK_TYPE_2.ACTION_TYPE_1_ATTACK_TYPE_2_DEBUFF)
			{
				//
				FightFunctionDeBuff.eType buffType = (FightFunctionDeBuff.eType)format._value1;
				string dam = damage >= 0 ? "[FF0000]" + damage.ToString() : "[66FF00]" + damage.ToString();
				if (funcData != null)
				{
					_battleLog.setString(obj._isPlayer1, string.Format("[{0}/{1}/{2}][ACTION DEBUFF] : [[FFFF00]{5}[-]/{6}] [데미지] {3} {4}", 
                    								                   obj._isPlayer1?"P1":"P2", obj._data.getName(), obj._slot, dam, isCritical ? "[크리티컬] " : string.Empty, funcData._index, buffType.ToString()));
				}
				else
				{
					_battleLog.setString(obj._isPlayer1, string.Format("[{0}/{1}/{2}][ACTION DEBUFF] : [[FFFF00]{5}[-]/{6}] [데미지] {3} {4}", 
					                                                   obj._isPlayer1?"P1":"P2", obj._data.getName(), obj._slot, dam, isCritical ? "[크리티컬] " : string.Empty, 0, buffType.ToString()));
				}
				
				//
				if (damage > 0)
				{
					totalDamage += (int)Math.Abs(damage);
				}
				else if (damage < 0)
				{
					totalHeal += CalcHealValue(actionHp, obj._maxHp,  (int)Math.Abs(damage));
				}
				
				//
				targetObject.createDamageLabel(false, damage, 1);
			}
		}
		
		if (type == BattleActionFormat.ACTION_TYPE_1_ATTACK_TYPE_2.ACTION_TYPE_1_ATTACK_TYPE_2_SKILL)
		{
			//
			if (funcData != null)
			{
				//
				if (funcData._type == 11 && format._objectList.Count > 0) // 체인
				{
					BattleObject obj = format._objectList[0];
					BattleGameObject targetObject = getBattleGameObject(obj);
					if (null != targetObject)
					{
						targetObject.CreateChainEffect(actionObject.transform, 0.5f);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Returns the part of a heal that does not overflow max HP. Before 900, max 1000, heal 300
	/// gives overflow 200 and result 100. Before 500 with the same heal gives overflow 0 and result
	/// 300.
	/// </summary>
	int CalcHealValue(int beforeHP, int objMaxHP, int heal)
	{
		int a = Math.Max(beforeHP + heal, objMaxHP) - objMaxHP;
		int b = heal - a;
		
		return b;
	}
	
	//
	List<BattleActionFormat> getBuffFormat(decimal time)
	{
		List<BattleActionFormat> returnList = new List<BattleActionFormat>();
		List<BattleActionFormat> tempList = new List<BattleActionFormat>(_battleData._listData);
		for (int i=0; i<tempList.Count; i++)
		{
			BattleActionFormat format = tempList[i];
			if (format == null)
			{
				continue;
			}
			
			if (format._time <= time && format._type1 == (int)BattleActionFormat.ACTION_TYPE_1.ACTION_TYPE_1_ACTION_BUFF_DEBUFF)
			{
				returnList.Add(format);
				_battleData._listData.Remove(format);
			}
		}
		
		returnList.Sort(sortBattleFormat);
		return returnList;
	}
	
	/// <summary>
	/// Same take-and-remove pattern for attack records. Unlike getBuffFormat there is no null check
	/// on entries.
	/// </summary>
	List<BattleActionFormat> getAttackFormat(decimal time)
	{
		List<BattleActionFormat> returnList = new List<BattleActionFormat>();
		List<BattleActionFormat> tempList = new List<BattleActionFormat>(_battleData._listData);
		for (int i=0; i<tempList.Count; i++)
		{
			BattleActionFormat format = tempList[i];
			if (format._time <= time && format._type1 == (int)BattleActionFormat.ACTION_TYPE_1.ACTION_TYPE_1_ATTACK)
			{
				returnList.Add(format);
				_battleData._listData.Remove(format);
			}
		}
		
		returnList.Sort(sortBattleFormat);
		return returnList;
	}
	
	/// <summary>
	/// Orders by record time, then by the actor's _refCount ascending. List.Sort is not stable, so
	/// records equal on both keys have no guaranteed order.
	/// </summary>
	int sortBattleFormat(BattleActionFormat a, BattleActionFormat b)
	{
		int returnValue = 0;
		returnValue = a._time.CompareTo(b._time);
		if (returnValue == 0)
		{
			returnValue = a._actionObject._refCount.CompareTo(b._actionObject._refCount);
		}
		
		return returnValue;
	}
	
	// +
	List<BattleActionFormat> getMoveFormat(decimal time, BattleGameObject battleGameObject)
	{
		List<BattleActionFormat> returnList = new List<BattleActionFormat>();
		List<BattleActionFormat> tempList = new List<BattleActionFormat>(_battleData._listData);
		for (int i=0; i < tempList.Count; i++)
		{
			BattleActionFormat format = tempList[i];
			if (format._actionObject._moveStartTime <= time && format._type1 == (int)BattleActionFormat.ACTION_TYPE_1.ACTION_TYPE_1_MOVE)
			{
				if (format._type2 != (int)BattleActionFormat.ACTION_TYPE_1_MOVE_TYPE_2.ACTION_TYPE_1_MOVE_TYPE_2_START && format._type2 != (int)BattleActionFormat.ACTION_TYPE_1_MOVE_TYPE_2.ACTION_TYPE_1_MOVE_TYPE_2_BACK)
				{
					continue;
				}
			
				// Only records whose actor matches this unit's slot and side are taken. The rest
				// stay for the loop pass of their own unit.
				if (battleGameObject._battleObj._slot == format._actionObject._slot && battleGameObject._battleObj._isPlayer1 == format._actionObject._isPlayer1)
				{
					returnList.Add(format);
					_battleData._listData.Remove(format);
				}
			}
		}
		
		returnList.Sort(sortBattleFormat);
		return returnList;
	}
	
	// 점프
	List<BattleActionFormat> getJumpFormat(decimal time, BattleGameObject battleGameObject)
	{
		List<BattleActionFormat> returnList = new List<BattleActionFormat>();
		List<BattleActionFormat> tempList = new List<BattleActionFormat>(_battleData._listData);
		for (int i=0; i<tempList.Count; i++)
		{
			BattleActionFormat format = tempList[i];
			if (format._time <= time && format._type1 == (int)BattleActionFormat.ACTION_TYPE_1.ACTION_TYPE_1_MOVE)
			{
				if (format._type2 != (int)BattleActionFormat.ACTION_TYPE_1_MOVE_TYPE_2.ACTION_TYPE_1_MOVE_TYPE_2_JUMP)
				{
					continue;
				}
			
				if (battleGameObject._battleObj._slot == format._actionObject._slot && battleGameObject._battleObj._isPlayer1 == format._actionObject._isPlayer1)
				{
					returnList.Add(format);
					_battleData._listData.Remove(format);
				}
			}
		}
		
		returnList.Sort(sortBattleFormat);
		return returnList;
	}
	
	/// <summary>
	/// Finds the spawned object by side flag and slot, searching player 1's list first, then player
	/// 2's. The first match wins and null is returned when none matches. initDataBattleObject is
	/// run on the record's object first, as for all spawned data.
	/// </summary>
	BattleGameObject getBattleGameObject(BattleObject obj)
	{
		BattleGameObject.initDataBattleObject(obj);
		for (int i = 0; i < _player1ObjectList.Count; i++)
		{
			BattleGameObject battleObject = _player1ObjectList[i];
			if (battleObject._battleObj._isPlayer1 == obj._isPlayer1 && battleObject._battleObj._slot == obj._slot)
			{
				return battleObject;
			}
		}
		
		//
		for (int i = 0; i < _player2ObjectList.Count; i++)
		{
			BattleGameObject battleObject = _player2ObjectList[i];
			if (battleObject._battleObj._isPlayer1 == obj._isPlayer1 && battleObject._battleObj._slot == obj._slot)
			{
				return battleObject;
			}
		}
		
		return null;
	}
	
	//
	void updateTotalHp()
	{
		int player1TotalHp = getPlayerTotalHp(1);
		int player2TotalHp = getPlayerTotalHp(2);
		
		int player1TotalMaxHp = getPlayerTotalMaxHp(1);
		int player2TotalMaxHp = getPlayerTotalMaxHp(2);
		
		_player1HpSlider.value = player1TotalHp / (float)player1TotalMaxHp;
		_player2HpSlider.value = player2TotalHp / (float)player2TotalMaxHp;
		
		_player1HpLabel.text = string.Format("{0:N0} / {1:N0}", player1TotalHp, player1TotalMaxHp);
		_player2HpLabel.text = string.Format("{0:N0} / {1:N0}", player2TotalHp, player2TotalMaxHp);
	}
	
	/// <summary>
	/// Side 1 means player 1 and any other value means player 2. Besides summing HP, this is where
	/// a unit whose HP reached zero gets death() called. Already-dead units and summons add
	/// nothing.
	/// </summary>
	int getPlayerTotalHp(int slot)
	{
		decimal returnValue = 0;
		List<BattleGameObject> tempList = null;
		if (slot == 1) { tempList = _player1ObjectList; } else { tempList = _player2ObjectList; }
		
		for (int i=0; i<tempList.Count; i++)
		{
			BattleGameObject go = tempList[i];
			if (go._isDeath == true)
			{
				continue;
			}

			BattleObject targetData = go._battleObj;
			if (targetData != null)
			{
				if (targetData._curHp <= 0)
				{
					go.death();
				}
				else
				{
					if (!targetData._isSummon)
					{
						returnValue += targetData._curHp;
					}
				}
			}
		}
		
		return (int)returnValue;
	}
	
	/// <summary>
	/// Dead units still count here, so the bar falls as units die. Summons are excluded from both
	/// totals.
	/// </summary>
	int getPlayerTotalMaxHp(int slot)
	{
		decimal returnValue = 0;
		List<BattleGameObject> tempList = null;
		if (slot == 1) { tempList = _player1ObjectList; } else { tempList = _player2ObjectList; }
		for (int i=0; i<tempList.Count; i++)
		{
			BattleGameObject go = tempList[i];
			BattleObject targetData = go._battleObj;
			if (targetData != null)
			{
				if (targetData._isSummon)
				{
					continue;
				}
				
				returnValue += targetData._maxHp;
			}
		}
		
		return (int)returnValue;
	}

	//
	void battleEnd()
	{
		PopupPvpAuto autoPopup = PopupManager.Instance.GetPopupScript<PopupPvpAuto>(PopupManager.PopupType.PvpAuto);
		if (autoPopup != null)
		{
			autoPopup.InitPopup(PopupPvpAuto.Type.Normal);
		}

		Time.timeScale = 1.0f;
		if (_battleData._win == 1)
		{
			SoundManager.Instance.PlaySE(Sound.SE_BGOff___Battle_Win);
		}

		// 전투종료 처리
		for(int i=0; i<_player1ObjectList.Count; i++)
		{
			BattleGameObject go = _player1ObjectList[i];
			go.RemoveAllTargetEffect();
			
			// Dead units keep their death pose and only lose their target effects.
			if (go._isDeath == true)
			{
				continue;
			}

			// 승부 결정
			if (_battleData._win == 1)
			{
				go._objectSpine.SetWin();
			}
			else
			{
				if (go._tombType == DesignSkill.TombType.None)
				{
					// On a skip, units drop straight into their death pose, with the flag true for
					// player 1 and false for player 2. Boss monsters are enlarged 3x on their
					// death pose.
					if (_isSkip == true)
					{
						go._objectSpine.SetDeath(true);
						if (go._battleObj._data is Monster)
						{
							DesignMonster data = (go._battleObj._data as Monster).getDesignData();
							if (data._isBoss > 0)
							{
								go._objectSpine.transform.localScale = new Vector3(3.0f, 3.0f, 1.0f);
							}
						}
					}
					else
					{
						go._objectSpine.SetLose();
					}
				}
				else if (go._tombType == DesignSkill.TombType.SummonDestroy)
				{
					// Summons with the SummonDestroy tomb type are removed instead of posed.
					go.SetSummonDestroy();
				}
			}
		}
		
		for(int i=0; i<_player2ObjectList.Count; i++)
		{
			BattleGameObject go = _player2ObjectList[i];
			go.RemoveAllTargetEffect();
			
			if (go._isDeath == true)
			{
				continue;
			}
			
			// 승부 결정
			if (_battleData._win == 2)
			{
				go._objectSpine.SetWin();
			}
			else
			{
				if (go._tombType == DesignSkill.TombType.None)
				{
					if (_isSkip == true)
					{
						go._objectSpine.SetDeath(false);
						if (go._battleObj._data is Monster)
						{
							DesignMonster data = (go._battleObj._data as Monster).getDesignData();
							if (data._isBoss > 0)
							{
								go._objectSpine.transform.localScale = new Vector3(3.0f, 3.0f, 1.0f);
							}
						}
					}
					else
					{
						go._objectSpine.SetLose();
					}
				}
				else if (go._tombType == DesignSkill.TombType.SummonDestroy)
				{
					go.SetSummonDestroy();
				}
			}
		}
		
		// The result popup waits 1.5 s so the end poses can play.
		Invoke("ShowBattleResult", 1.5f);
	}
	
	void ShowBattleResult()
	{
		// The global skip flag is cleared here, so it covers only one battle whether or not
		// playback ran.
		Global.Instance._GameData._isBattleSkip = false;

		PopupBattleResult popup = PopupManager.Instance.Show<PopupBattleResult>(PopupManager.PopupType.BattleResult, Define.PopupAnimation.None, true);
		popup.InitPopup(this, _battleData._win);
		// Challenge union progress is reported for every battle type except the two test types and
		// Battle_None.
		if (_battleData._battleType != Battle.BattleType.Battle_PVP_TEST
			&& _battleData._battleType != Battle.BattleType.Battle_Other_TEST
			&& _battleData._battleType != Battle.BattleType.Battle_None)
		{
			CheckBattleResultUnionList(_player1ObjectList, _battleData._win == 1);
		}
	}

	// 슬로우 제거 연출
	void CheckEndSlow()
	{
		// Once the slowdown is running, only its remaining time is counted down.
		if (_slowTimeValue != 1.0m)
		{
			_slowTimeSeconds -= (decimal)Time.deltaTime;
			return;
		}

		// The slowdown starts 0.1 s before the recorded end. With a 30.0 s battle it triggers at
		// 29.9, sets the slow factor and timeScale to 0.3, and spawns the end-slow effect.
		if (_time + 0.1m >= _battleData._time)
		{
			_slowTimeValue = 0.3m;
			Time.timeScale = (float)_slowTimeValue;

			GameObject obj = ResManager.GetObject("FxData/", "Prefab_Fx_BattleEndSlow");
			NGUITools.AddChild(_battleRoot, obj);
		}
	}
	
	#endregion
	
	
	#region 4. ExitScene
	void goWorldScene()
	{
		SceneDirector.ChangeScene("World", SceneDirector.LoadingType.Normal);
	}

	void goDimensionTowerScene()
	{
		SceneDirector.ChangeScene("DimensionTower", SceneDirector.LoadingType.Normal);
	}

	/// <summary>
	/// Returns to the event cube scene or the normal cube scene according to the global event-cube
	/// flag.
	/// </summary>
	void goDimensionCubeScene()
	{
		if(Global.Instance._GameData._isDimensionEventCube)
		{
			SceneDirector.ChangeScene("DimensionEventCube", SceneDirector.LoadingType.Normal);
		}
		else
		{
			SceneDirector.ChangeScene("DimensionCube", SceneDirector.LoadingType.Normal);
		}
	}

	void goDimensionFragmentScene()
	{
		SceneDirector.ChangeScene("DimensionFragment", SceneDirector.LoadingType.Normal);
	}

	//
	void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("Test"))
		{
		}
		// 배틀 스킵
		else if (btn.gameObject.name.Equals("BattleSkipBtn"))
		{
			// Only flags the skip. Update ends playback on its next frame.
			_isSkip = true;
		}
		else if (btn.gameObject.name.Equals("Boost"))
		{
			//
			Boost();
		}
		else if (btn.gameObject.name.Equals("Slow"))
		{
			// Editor-only slow motion: time runs at 0.1, the label shows x1, then _boost becomes
			// 0, so the next Boost press makes it 1.
			Time.timeScale = 0.1f;
			_boost = 1.0f;
			SetBoostLabel();
			_boost = 0;
		}
		// 일시정지  
		else if (btn.gameObject.name.Equals("Pause"))
		{
			// Toggles between a frozen timeScale and the saved boost speed.
			if (Time.timeScale == 0.0f)
			{
				Time.timeScale = _boost;
			}
			else
			{
				Time.timeScale = 0.0f;
			}
		}
		// 아지트 스킬 고정 표시
		else if (btn.gameObject.name.Equals("AgitBuff"))
		{
			PopupGuildAgitBuffList popup = PopupManager.Instance.Show<PopupGuildAgitBuffList>(PopupManager.PopupType.GuildAgitBuffList, Define.PopupAnimation.Open, true);
			// The agit buff popup gets the monster ids collected in UpdateAdditionSkill.
			popup.InitPopup(_battleData._battleType, _monsterIds);
		}
	}
	
	/// <summary>
	/// Boost
	/// </summary>
	void Boost()
	{
		//
		++_boost;
		
		//
		if (_boost > 2.0f)
		{
			_boost = 1.0f;
		}
		
		int boost = (int)Math.Truncate(_boost);
		Option.SetOption(Option.OptionType.BattleBoost, boost);
		Time.timeScale = _boost;
		
		//
		SetBoostLabel();
	}
	
	/// <summary>
	/// Update Boost State
	/// </summary>
	void SetBoostLabel()
	{
		Transform menuObj = _battleRoot.transform.Find("BattleTopInfo").Find("Menu");
		Transform boostObj = menuObj.Find("Boost");
		if (null != boostObj)
		{
			UILabel boostLabel = boostObj.Find("Label").GetComponent<UILabel>();
			boostLabel.text = string.Format("x {0}", (int)_boost);
		}
		
		//
		PopupPvpAuto autoPopup = PopupManager.Instance.GetPopupScript<PopupPvpAuto>(PopupManager.PopupType.PvpAuto);
		if (autoPopup != null)
		{
			autoPopup.ChangeBoostLabel(_boost);
		}
		
		PopupDimensionTowerAuto dimensionAutoPopup = PopupManager.Instance.GetPopupScript<PopupDimensionTowerAuto>(PopupManager.PopupType.DimensionTowerAuto);
		if (dimensionAutoPopup != null)
		{
			dimensionAutoPopup.ChangeBoostLabel(_boost);
		}
	}

	// 부가 스킬 처리
	void UpdateAdditionSkill()
	{

		GameObject obj2 = ResManager.GetObject("Prefab/Object/", "Prefab_SkillCard");
		Transform battleTopInfo = _battleRoot.transform.Find("BattleTopInfo");
		Transform player1DungeonBuff = battleTopInfo.Find("Player1").Find("DungeonBuff");
		Transform player2DungeonBuff = battleTopInfo.Find("Player2").Find("DungeonBuff");
		Transform player1SkillCardPosition = player1DungeonBuff.Find("SkillCardPosition");
		_prefabAgitBuff = player1SkillCardPosition.Find("AgitBuff").gameObject;
		UIGrid player1Grid = player1SkillCardPosition.Find("Grid").GetComponent<UIGrid>();
		UIGrid player2Grid = player2DungeonBuff.Find("SkillCardPosition").Find("Grid").GetComponent<UIGrid>();
		// Existing grid children are cleared so only the cards added here are shown.
		Util.RemoveChild(player1Grid.transform, true);
		Util.RemoveChild(player2Grid.transform, true);

		// 내 스킬목록에 있는지 체크.
		for (int i = 0; i < _player2ObjectList.Count; i++)
		{
			BattleGameObject target = _player2ObjectList[i];

			if (target._battleObj != null)
			{
				if (target._battleObj._data is Monster)
				{
					_monsterIds.Add(target._battleObj._data._designId);
				}
			}
		}

		// 아지트 버프는 중복이므로 일단 저장
		List<int> overlabAdditionSkillList = new List<int>();

		// 아지트 버프 표시처리
		if (null != _prefabAgitBuff)
		{
			// The active agit skills for this battle type and opponents appear as one counting
			// button. Their indices are stored so the same skills are not also shown as player 1
			// cards.
			List<DesignSkill> agitSkillList = Global.Instance._GameData._agit.GetActiveSkillList(_battleData._battleType, _monsterIds);
			if (agitSkillList.Count > 0)
			{
				GameObject bObj = NGUITools.AddChild(player1Grid.gameObject, _prefabAgitBuff);
				// The clone takes the template's name "AgitBuff" so Message's name-based dispatch
				// recognises it.
				bObj.name = _prefabAgitBuff.name;
				SceneDirector.BuildButtonMessage(bObj, this, "Message");
				
				bObj.SetActive(true);

				UILabel boostLabel = bObj.transform.Find("Count").GetComponent<UILabel>();
				boostLabel.text = agitSkillList.Count.ToString();


				foreach (DesignSkill sd in agitSkillList)
				{
					overlabAdditionSkillList.Add(sd._index);
				}
			}
		}

		//
		for (int i=0; i<_player1AdditionSkillList.Count; i++)
		{
			int index = _player1AdditionSkillList[i];

			// 아지트 버프가 중복되면 표시하지 않음
			if (overlabAdditionSkillList.Contains(index))
			{
				continue;
			}

			DesignSkill data = TableManager.Instance.GetLevel1Skill(index);
			if (data == null)
			{
				continue;
			}

			// A player 1 card also needs CheckAdditionSkill to accept the current opponents.
			// Player 2 cards only need the level-1 skill entry to exist.
			if(!data.CheckAdditionSkill(_monsterIds))
			{
				continue;
			}

			GameObject obj = NGUITools.AddChild(player1Grid.gameObject, obj2);

			SkillCard sc = obj.GetComponent<SkillCard>();
			sc.setCard(data, BaseCard.CardType.Skill_Normal, false, _skillToolTip);
		}

		if (player1Grid.transform.childCount < 1)
		{
			// A row with no cards hides its whole banner; otherwise the grid is laid out again.
			player1DungeonBuff.gameObject.SetActive(false);
		}
		else
		{
			player1Grid.Reposition();
		}

		for (int i = 0; i < _player2AdditionSkillList.Count; i++)
		{
			int index = _player2AdditionSkillList[i];
			DesignSkill data = TableManager.Instance.GetLevel1Skill(index);
			if (data == null)
			{
				continue;
			}

			GameObject obj = NGUITools.AddChild(player2Grid.gameObject, obj2);
			SkillCard sc = obj.GetComponent<SkillCard>();
			sc.setCard(data, BaseCard.CardType.Skill_Normal, false, _skillToolTip);
			
			
		}
		
		

		if (player2Grid.transform.childCount < 1)
		{
			player2DungeonBuff.gameObject.SetActive(false);
		}
		else
		{
			player2Grid.Reposition();
		}
	}

	public override void InitSceneStart ()
	{
		base.InitSceneStart ();
	}
	
	public override void InitSceneEnd ()
	{
		base.InitSceneEnd ();
	}
	
	public override void EnterSceneStart ()
	{
		base.EnterSceneStart ();
	}
	
	/// <summary>
	/// In WWWBattleTest loop mode, every entered battle immediately requests another one and
	/// force-reloads this scene as PvP.
	/// </summary>
	public override void EnterSceneEnd ()
	{
		base.EnterSceneEnd();

		if (WWWBattleTest._isLoop == true)
		{
			WWWBattleTest www = WebConnector.Instance.Add<WWWBattleTest>();
			www.LoopReq();
			
			Global.Instance._GameData._isBattlePVE = false;
			Global.Instance._battleWWWData = www;
			SceneDirector.Instance.ForceChangeScene("Battle", SceneDirector.LoadingType.Normal);
		}
	}
	
	/// <summary>
	/// Only during playback, and only if no pause popup is open, the pause popup is shown after 0.1
	/// s.
	/// </summary>
	public override void PauseScene ()
	{
		//
		if (_isStart == true)
		{
			GameObject popup = PopupManager.Instance.GetPopup(PopupManager.PopupType.GamePause);
			if (null != popup)
			{
				return;
			}
			
			Invoke("OnPause", 0.1f);
		}
	}
	
	void OnPause()
	{
		//
		PopupGamePause popup = PopupManager.Instance.Show<PopupGamePause>(PopupManager.PopupType.GamePause, Define.PopupAnimation.None, true);
		popup.InitPopup(EndGamePause);
		
		// Time freezes after the popup is shown. Its EndGamePause callback restores the boost
		// speed.
		Time.timeScale = 0.0f;
	}
	
	/// <summary>
	/// A pending WWWCheckBattle request, if set, is sent when the scene exits.
	/// </summary>
	public override void ExitScene ()
	{
		base.ExitScene();

		if (null != WWWCheckBattle.www)
		{
			WWWCheckBattle.www.Req();
		}
	}
	
	void EndGamePause()
	{
		Time.timeScale = _boost;
	}
	
	
	/// <summary>
	/// The back key is handled after a 0.1 s delay through BackButton, and true is returned to the
	/// caller.
	/// </summary>
	public override bool AndroidBackButton ()
	{
		//
		Invoke("BackButton", 0.1f);
		return true;
	}
	
	/// <summary>
	/// Toggles the pause: opens the pause popup during playback, or resumes speed and closes an
	/// open pause popup.
	/// </summary>
	void BackButton()
	{
		GameObject popup = PopupManager.Instance.GetPopup(PopupManager.PopupType.GamePause);
		if (null == popup)
		{
			if (_isStart == true)
			{
				OnPause();
			}
		}
		else
		{
			EndGamePause();
			PopupManager.Instance.Close(popup, Define.PopupAnimation.None);
		}
	}

	/// <summary>
	/// 전투 종료 처리할 때 챌린지 유니온 연동 함수
	/// </summary>
	/// <param name="playerObjectList"></param>
	/// <param name="isWin"></param>
	/// <returns></returns>
	bool CheckBattleResultUnionList(List<BattleGameObject> playerObjectList, bool isWin)
	{
		decimal returnValue = 0;

		int healerValue = 0;
		int otherValue = 0;
		
		for (int i=0; i<playerObjectList.Count; i++)
		{
			BattleGameObject go = playerObjectList[i];
			if (go._isDeath == true)
			{
				continue;
			}

			// 캐릭터 체크용
			BattleObject targetData = go._battleObj;
			if (targetData != null)
			{
				if (targetData._curHp <= 0)
				{
					go.death();
				}
				else
				{
					if (!targetData._isSummon)
					{
						returnValue += targetData._curHp;
					}
				}
			}

			// HealerOne
			if (targetData._characterData != null)
				{
				// Characters count as healers by their job icon name "jobicon-healer", and
				// monsters count as healers when their fight type is 5. Summons are still counted
				// here even though their HP is not.
				if (targetData._characterData.getDesignCharacterJob()._image.Equals("jobicon-healer"))
					{
					++healerValue;
				}
				else
				{
					++otherValue;
				}
			}
			
			if (targetData._monsterData != null)
			{
				if (targetData._monsterData.getDesignData()._fightType == 5)
				{
					++healerValue;
				}
				else
				{
					++otherValue;
				}
			}
		}

		// The remaining-HP goal counts only for a win with at most 1000 total HP left, for example
		// survivors with 400 and 550 HP, which sum to 950.
		if (returnValue <= 1000 && isWin == true)
		{
			UnionManager.Instance.SendProgress(DesignUnion.Condition.Battle_Remain_Hp, 0, 1, false);
		}

		// The healer goal needs exactly one healer and one other unit still alive.
		if (healerValue == 1 && otherValue == 1)
		{
			UnionManager.Instance.SendProgress(DesignUnion.Condition.Battle_Remain_Healer_One, 0, 1, false);
		}
		
		return true;
	}
}
#endregion
