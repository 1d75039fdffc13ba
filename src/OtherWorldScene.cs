/*
 * Runs the other-world map scene. InitScene builds the menu, the top bar, a trigger area and the
 * world prefab chosen by the current world id. EnterScene refreshes their indicators, queues
 * pending notices and schedules the tutorial check. CheckEffect collects pending notices from
 * Global.Instance._GameData into _effectList, and NextEffect drains them one per call: it
 * reschedules itself for notices that need no popup, and otherwise waits for an outside call such
 * as NextShowEffect or the tutorial callback. The opened-region id is read by both the OpenRegion
 * notice and the scenario check that runs once the queue is empty, and it is cleared only there.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class OtherWorldScene : SceneBase
{
	/// <summary>
	/// Kinds of pending notice. The numeric values do not set the display order; that comes from
	/// the order in which CheckEffect appends them.
	/// </summary>
	public enum ShowEffect
	{
		HonorChange = 0,
		FortressReward,
		NewEvent,
		OpenRegion,
		GetFortressMonster,
		OpenFortress,
		UnionQuickNotice,
		FortressNeutralization,
	};
	
	/// <summary>
	/// 트리거 박스 범위
	/// </summary>
	static public Bounds _worldTriggerBounds;
	
	/// <summary>
	/// Component added to the instantiated world prefab in InitScene. It stays null until then, so
	/// GetOtherWorldManager, the OpenRegion notice and the touch hints all depend on InitScene
	/// having run.
	/// </summary>
	private OtherWorldManager	_worldManager;
	
	public OtherWorldGlobalMenu 		_globalMenu;
	public OtherWorldGlobalTop			_globalTop;
	
	/// <summary>
	/// Table row for the current world, looked up by _otherWorldID in InitScene. It supplies the
	/// world prefab path, the offset for the tutorial group and the id used for the scenario
	/// lookup.
	/// </summary>
	private DesignOtherWorld 	_designOtherWorld = null;
	/// <summary>
	/// First-in, first-out queue of notices still to show: CheckEffect appends, and NextEffect
	/// handles index 0 and then removes it.
	/// </summary>
	public	List<ShowEffect>	_effectList = new List<ShowEffect>();
	
	/// <summary>
	/// Seconds accumulated per frame in Update; they are reset after 2, 7 and 11 seconds
	/// respectively.
	/// </summary>
	private	float	_updateTime;
	private	float	_updateTime7seconds;
	private	float	_updateTime11seconds;
	
	public override void InitScene()
	{	
		InitSceneStart();
		
		// A pending expedition change is consumed here: all three expedition flags are cleared, so
		// none of them is still set on this map.
		if (Global.Instance._GameData._expeditionInfo._isExpeditionChange)
		{
			Global.Instance._GameData._expeditionInfo._isExpeditionExit = false;
			Global.Instance._GameData._expeditionInfo._isExpeditionChange = false;
			Global.Instance._GameData._expeditionInfo._isExpedition = false;
		}
		// The flag is cleared before the popup is shown, so the level ranking opens only once per
		// request.
		if (Global.Instance._GameData._isOtherWorldFromLevelRanking) {
			Global.Instance._GameData._isOtherWorldFromLevelRanking = false;
			PopupLevelRanking pop = PopupManager.Instance.Show<PopupLevelRanking>(PopupManager.PopupType.LevelRanking);
			pop.InitPopup();
		}
		
		// This must run before the World step below, which takes its prefab folder and name from
		// this row.
		_designOtherWorld = TableManager.Instance.getOtherWorld(Global.Instance._GameData._otherWorldID);
		
		GameObject bundle;
		GameObject myObj;
		
		// GlobalMenu
		bundle = ResManager.GetObject("OtherWorld/", "Prefab_OtherWorldGlobalMenu");
		myObj = NGUITools.AddChild(_root, bundle);
		myObj.name = "GlobalMenu";
		_globalMenu = myObj.AddComponent<OtherWorldGlobalMenu>();
		
		// GlobalTop
		bundle = ResManager.GetObject("OtherWorld/", "Prefab_OtherWorldGlobalTop");
		myObj = NGUITools.AddChild(_root, bundle);
		myObj.name = "GlobalTop";
		_globalTop = myObj.AddComponent<OtherWorldGlobalTop>();
		
		// Area Trigger
		bundle = ResManager.GetObject("OtherWorld/", "Prefab_OtherWorldAreaTrigger");
		myObj = NGUITools.AddChild(_root, bundle);
		myObj.name = "AreaTrigger";
		BoxCollider box = myObj.GetComponent<BoxCollider>();
		// Collider bounds in world space, stored in the static field so they can be read without a
		// scene reference. The value stays until the next InitScene overwrites it.
		_worldTriggerBounds = box.bounds;
		
		// World
		bundle = ResManager.GetObject(_designOtherWorld._prefabFolder, _designOtherWorld._prefabName);
		myObj = NGUITools.AddChild(_root, bundle);
		myObj.name = "World";
		_worldManager = myObj.AddComponent<OtherWorldManager>();
		
		InitSceneEnd();
	}
	
	/// <summary>
	/// Every step of EnterScene runs each time the scene is entered. CheckEffect may therefore
	/// queue notices again if their sources are still set.
	/// </summary>
	public override void EnterScene()
	{		
		EnterSceneStart();
		
		SoundManager.Instance.PlayBGM(Sound.BGM___BG_Lobby);
		
		UpdateTopInfo();
		
		Global.Instance.GetInventory().CheckNewStorage();
		CheckNewIndustryPoint();
		CheckEffect();
		CheckNewUnion();
		
		// The flag is cleared before the request, so re-entering the scene does not send it twice.
		if (Global.Instance._isBossBattle) {
			Global.Instance._isBossBattle = false;
			WWWGetGuildId www = WebConnector.Instance.Add<WWWGetGuildId>();
			www.Req();
		}
		
		WebConnector.Instance.SendCalcSchedule();
		// Scheduled 0.1 s after entry, which is ahead of the first NextEffect that CheckEffect
		// sets for 0.3 s. Invoke finds the method by name, so renaming CheckTutorial breaks this
		// without a compile error.
		Invoke("CheckTutorial", 0.1f);
		
		EnterSceneEnd();
	}
	
	public override void ExitScene()
	{
		base.ExitScene();
	}
	
	public override bool AndroidBackButton()
	{
		// Clears the selected world first, then fires the first click handler of the menu's close
		// button. Returning true marks the key as handled. Transform.Find returns null when
		// Background or Close is missing, and the chained calls then throw.
		Global.Instance._GameData._otherWorldID = 0;
		
		UIButton uiButton = _globalMenu.transform.Find("Background").Find("Close").GetComponent<UIButton>();
		uiButton.onClick[0].Execute();
		return true;
	}
	
	void	Update()
	{
		// The increments come before the early return, so the timers keep growing while
		// Global.Instance._is53591 is set. Each one past its threshold is reset on the first frame
		// after the flag clears.
		_updateTime += Time.deltaTime;
		_updateTime7seconds += Time.deltaTime;
		_updateTime11seconds += Time.deltaTime;
		
		if (Global.Instance._is53591)
			return;
		
		if (_updateTime > 2.0f)
		{
			_updateTime = 0.0f;
		}
		if (_updateTime7seconds > 7.0f)
		{
			_updateTime7seconds = 0.0f;
		}
		if (_updateTime11seconds > 11.0f)
		{
			_updateTime11seconds = 0.0f;
		}
	}
	
	/// <summary>
	/// GlobalMenu ON/OFF
	/// </summary>
	public void	ShowGlobalMenu(bool isShow)
	{
		_globalMenu.gameObject.SetActive(isShow);
	}
	
	/// <summary>
	/// 창고 NEW
	/// </summary>
	public void	CheckNewStorage()
	{
		_globalMenu.checkNewStorage();
	}
	
	/// <summary>
	/// 공업력 NEW
	/// </summary>
	public void	CheckNewIndustryPoint()
	{
		_globalMenu.checkNewIndustryPoint();
		
	}
	
	/// <summary>
	/// union NEW
	/// </summary>
	public void	CheckNewUnion()
	{
		_globalMenu.UpdateUnionIconNew();
	}
	
	/// <summary>
	/// OtherWorld Top 갱신
	/// </summary>
	public void	UpdateTopInfo()
	{
		_globalTop.UpdateTop();
	}
	
	public OtherWorldManager	GetOtherWorldManager()
	{
		return _worldManager;
	}
	
	/// <summary>
	/// Effect 체크
	/// </summary>
	private void	CheckEffect()
	{
		// A queued top message is shown at once rather than through the queue, and it is zeroed so
		// it does not repeat on the next entry.
		if (Global.Instance._GameData._worldMapTopInstanceMsg > 0)
		{
			InstanceMsg.Instance.AddMsg(Global.Instance._GameData._worldMapTopInstanceMsg, InstanceMsg.Position.Top);
			Global.Instance._GameData._worldMapTopInstanceMsg = 0;
		}
		// This order is the order the notices show in: honour, fortress neutralized, fortress monster,
		// fortress reward, new event, union notice, region open, fortress open.
		if (Global.Instance._GameData._isHonorChange)
		{
			_effectList.Add(ShowEffect.HonorChange);
		}
		
		if (Global.Instance._GameData._fortressNeutralizationID > 0)
		{
			_effectList.Add(ShowEffect.FortressNeutralization);
		}
		
		if (Global.Instance._GameData._fortressGetMonsterList.Count > 0)
		{
			_effectList.Add(ShowEffect.GetFortressMonster);
		}
		
		if (Global.Instance._GameData._fortressRewardList.Count > 0)
		{
			_effectList.Add(ShowEffect.FortressReward);
		}
		
		// Only this source is cleared while queuing. The others are left for NextEffect or other
		// code, so calling CheckEffect twice before the queue drains would queue those notices
		// twice.
		if (Global.Instance._GameData._otherWorldIsNew)
		{
			Global.Instance._GameData._otherWorldIsNew = false;
			_effectList.Add(ShowEffect.NewEvent);
		}
		
		if (Global.Instance._GameData._unionNotiDataList.Count > 0)
		{
			_effectList.Add(ShowEffect.UnionQuickNotice);
		}
		
		if (Global.Instance._GameData._worldOpenRegionID > 0)
		{
			_effectList.Add(ShowEffect.OpenRegion);
		}
		
		if (Global.Instance._GameData._openfortressIdx > 0)
		{
			_effectList.Add (ShowEffect.OpenFortress);
		}
		
		// The first notice is handled 0.3 s later, which gives the scene time to settle before the
		// first popup.
		Invoke("NextEffect", 0.3f);
	}
	
	/// <summary>
	/// Entry point for code that holds no scene reference. It resumes the queue 0.1 s later if the
	/// current scene is an OtherWorldScene, and does nothing otherwise.
	/// </summary>
	public static void NextShowEffect()
	{
		OtherWorldScene sceneOtherWorld = SceneDirector.GetCurScene() as OtherWorldScene;
		if (sceneOtherWorld != null)
		{
			sceneOtherWorld.Invoke("NextEffect", 0.1f);
		}
	}
	
	/// <summary>
	/// Handles one queued notice per call. NewEvent, UnionQuickNotice, OpenRegion and OpenFortress
	/// schedule the next call themselves. The four popup cases do not, so the queue pauses on them
	/// until NextEffect is invoked again, for example through NextShowEffect.
	/// </summary>
	public void NextEffect()
	{				
		if (_effectList.Count == 0)
		{	
			// Once the queue is empty, an opened region gets one scenario pass. This world's
			// scenarios for that region are scanned in list order, skipping any whose last step is
			// missing or is not a monster battle, and the scan stops at the first one
			// CheckScenario accepts. For example, with ids A, B and C, if A fails the check and B
			// passes, C is never checked.
			if (Global.Instance._GameData._worldOpenRegionID > 0)
			{
				List<int> scenarioList = TableManager.Instance.getScenarioListFromWorldID((int)_designOtherWorld._id, Global.Instance._GameData._worldOpenRegionID);
				if (scenarioList != null)
				{
					DesignScenario designScenario = null;
					
					foreach (int scenarioId in scenarioList)
					{
						designScenario = TableManager.Instance.getScenarioLastStep(scenarioId);
						if (designScenario == null)
						{
							continue;
						}
						
						if (designScenario._type != DesignScenario.Type.MonsterBattle)
						{
							continue;
						}
						
						if (Scenario.CheckScenario(scenarioId, Global.Instance._GameData._worldOpenRegionID) == true)
						{
							break;
						}
					}
				}
				
				// Cleared here rather than in the OpenRegion case, because that case and the scan
				// above both read it. The id is dropped even when the list is null or no scenario
				// matched.
				Global.Instance._GameData._worldOpenRegionID = 0;
			}
			return;
		}
		
		ShowEffect effect = _effectList[0];
		switch(effect)
		{
		case ShowEffect.HonorChange:
			PopupRankUp rarkUp = PopupManager.Instance.Show<PopupRankUp>(PopupManager.PopupType.RankUp, Define.PopupAnimation.None, false);
			rarkUp.HonorChange(Global.Instance._GameData._isFirstHonorUp);
			// The first-honour flag is passed to the popup and then cleared, so only the first
			// honour change is shown as a first.
			Global.Instance._GameData._isFirstHonorUp = false;
			
			Global.Instance._GameData._isHonorChange = false;
			break;
		case ShowEffect.FortressNeutralization:
			PopupFXFortressNeutralization neutralization = PopupManager.Instance.Show<PopupFXFortressNeutralization>(PopupManager.PopupType.FX_Fortress_Neutralization, Define.PopupAnimation.Open, true);
			neutralization.InitPopup();
			break;
		case ShowEffect.GetFortressMonster:
			PopupFortressGetMonster monster = PopupManager.Instance.Show<PopupFortressGetMonster>(PopupManager.PopupType.FortressGetMonster, Define.PopupAnimation.Open, true);
			monster.InitPopup();
			break;
		case ShowEffect.FortressReward:
			PopupFortressBattleReward reward = PopupManager.Instance.Show<PopupFortressBattleReward>(PopupManager.PopupType.FortressBattleReward, Define.PopupAnimation.Open, true);
			reward.InitPopup();
			break;
		case ShowEffect.NewEvent:
			// Shows a fixed message id at the top for three seconds. There is no popup to wait
			// for, so the queue continues 0.2 s later.
			InstanceMsg.Instance.AddMsg(53686, InstanceMsg.Position.Top, 3.0f);
			Invoke("NextEffect", 0.2f);
			break;
		case ShowEffect.UnionQuickNotice:
			foreach(UnionQuickNoticeData data in Global.Instance._GameData._unionNotiDataList)
			{
				QuickNotice.AddUnion(data._type, data._unionId);
			}
			// Cleared after the loop, because removing from a list during foreach throws. Clearing
			// also keeps the same union notices from being queued on the next entry.
			Global.Instance._GameData._unionNotiDataList.Clear();
			Invoke("NextEffect", 0.1f);
			break;
		case ShowEffect.OpenRegion:
			// Reads the region id without clearing it; the empty-queue branch above still needs it
			// for the scenario pass.
			_worldManager.OpenRegionEffect(Global.Instance._GameData._worldOpenRegionID);
			Invoke("NextEffect", 0.2f);
			break;
		case ShowEffect.OpenFortress:
			PopupFortress popFortress = PopupManager.Instance.Show<PopupFortress>(PopupManager.PopupType.Fortress, Define.PopupAnimation.Open, true);
			popFortress.InitPopup(Global.Instance._GameData._openfortressIdx);
			// Zeroed after being passed to the popup, so a later CheckEffect does not queue the
			// same fortress again.
			Global.Instance._GameData._openfortressIdx = 0;
			Invoke("NextEffect", 0.2f);
			break;
		}
		
		// Runs after the switch. A NextEffect scheduled inside a case fires later, so the handled
		// entry is already gone by then.
		_effectList.RemoveAt(0);
	}
	
	/// <summary>
	/// 튜토리얼 체크
	/// </summary>
	public void	CheckTutorial()
	{
		// Enum arithmetic picks one group per world: with a world id of 2, the group is the value
		// two past OtherWorldTutorial.
		DesignTutorial.Group group = DesignTutorial.Group.OtherWorldTutorial + (int)_designOtherWorld._id;
		
		// A false result goes straight to the touch hints. EndEffectTutorial is passed to Tutorial
		// as the callback that takes a group.
		if (Tutorial.CheckTutorial(group, EndEffectTutorial) == false)
		{
			CheckTutorialTouch();
		}
	}
	
	private void	EndEffectTutorial(DesignTutorial.Group group)
	{
		// The strict bounds exclude both marker values. Touch hints follow only for per-world
		// groups, but the notice queue is resumed for any group.
		if (group > DesignTutorial.Group.OtherWorldTutorial &&
			group < DesignTutorial.Group.OtherWorldTutorial_END)
		{
			CheckTutorialTouch();
		}
		Invoke("NextEffect", 0.1f);
	}
	
	/// <summary>
	/// 마을 & 감시소 터치 체크
	/// </summary>
	public void	CheckTutorialTouch()
	{
		// The town hint takes priority. The watch-house hint turns on only once the town tutorial
		// is complete, and neither turns on when both are complete.
		if (Tutorial.IsTutorialComplete(DesignTutorial.Group.TouchOtherWorldTown) == false)
		{
			_worldManager.UpdateTownTouch(true);
		}
		else if (Tutorial.IsTutorialComplete(DesignTutorial.Group.TouchWatchHouse) == false)
		{
			_worldManager.UpdateWatchHouseTouch(true);
		}
	}
	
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
