/*
 * Builds and runs the tower screen. InitScene loads the root prefab and the two tooltips once.
 * EnterScene reads the current event and season rows from global game data, fills the top bar,
 * rebuilds the floor list and the event buttons, then starts a timed chain of effects. CheckEffect
 * queues those effects from global flags, and NextEffect shows one per call. SelectFloor fills the
 * right panel and stores the floor and advantage skill that Message and BattleStart later read.
 * Update refreshes the currency labels once per second after EnterScene sets _init.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class DimensionTowerScene : SceneBase
{
	/// <summary>
	/// Kinds of queued effects; CheckEffect always appends them in this order, so one visit shows
	/// honor change before the tower result and the result before the floor opening.
	/// </summary>
	public enum ShowEffect : int
	{
		HonorChange,
		TowerResult,
		OpenFloor,
	}

	public GameObject _dimensionTowerRoot = null;
	
	/// <summary>
	/// Pending effects; index 0 is the next one shown, and NextEffect removes it after handling it.
	/// </summary>
	public List<ShowEffect> _effectList = new List<ShowEffect>();

	private UILabel			_money = null;
	private UILabel			_ticket = null;
	private UILabel			_ticketTime = null;
	private GameObject 		_topInfoObj = null;
	
	private UIScrollView	_scrollView = null;
	private UIGrid			_grid = null;

	private Transform			_floorInfo = null;
	private UILabel				_floorInfoTime = null;
	private GameObject			_reward = null;
	private GameObject			_skipBtn = null;

	private SkillCardToolTip	_skillToolTip = null;
	private ItemCardToolTip		_itemToolTip = null;

	private DesignDimensionSeason	_designDimensionSeason = null;
	private DesignDimensionEvent	_designDimensionEvent = null;
	
	/// <summary>
	/// Floors keyed by their design stage number; filled by InitFloor and read by FirstSelectFloor,
	/// SelectFloor and OpenFloorEffect.
	/// </summary>
	private Dictionary<int, DimensionFloor> _floorList = new Dictionary<int, DimensionFloor>();
	
	/// <summary>
	/// Set only at the end of EnterScene, because the labels Update writes to are looked up there.
	/// </summary>
	private bool _init = false;
	/// <summary>
	/// Frame time accumulated since the last label refresh; compared against _refreshTime seconds.
	/// </summary>
	private float _time = 0f;
	private float _refreshTime = 1f;
	
	private DimensionFloor _selectFloor = null;
	
	/// <summary>
	/// Advantage skill id picked from the selected floor's fail count, 0 when there is none;
	/// BattleStart passes it on only when positive.
	/// </summary>
	private int _advantageSkill = 0;

	public override void InitScene()
	{
		InitSceneStart();

		GameObject uiObj = ResManager.GetObject("DimensionTower/","Prefab_DimensionTowerScene");
		_dimensionTowerRoot = NGUITools.AddChild(_root, uiObj);
		_dimensionTowerRoot.name = "DimensionTowerScene";
		_topInfoObj = _dimensionTowerRoot.transform.Find("TopInfo").gameObject;

		// Hooks the root's buttons to Message, which then tells them apart by their object names.
		SceneDirector.BuildButtonMessage(_dimensionTowerRoot, this, "Message");

		_skillToolTip = _dimensionTowerRoot.gameObject.AddComponent<SkillCardToolTip>();
		// The skill tooltip gets a fixed 20000 depth offset, while the item tooltip is offset by
		// the top bar panel's depth.
		_skillToolTip._panelDepth += 20000;

		_itemToolTip = _dimensionTowerRoot.AddComponent<ItemCardToolTip>();
		_itemToolTip._panelDepth += (_topInfoObj.transform.GetComponent<UIPanel>()).depth;
		
		_reward = _dimensionTowerRoot.transform.Find("RightInfo").Find("Reward").gameObject;
		_skipBtn = _dimensionTowerRoot.transform.Find("RightInfo").Find("SkipBtn").gameObject;
		
		InitSceneEnd();
	}

	public override void EnterScene()
	{
		EnterSceneStart();
		
		SoundManager.Instance.PlayBGM(Sound.BGM___BG_19_Combat_close_LOOP_Tower);

		// The event comes from the current event id and the season from the last level; the season
		// row may be null, and later code checks it before use.
		_designDimensionEvent = TableManager.Instance.GetDimensionEvent(Global.Instance._GameData._curDimensionEventID);
		_designDimensionSeason = TableManager.Instance.GetDimensionSeason(Global.Instance._GameData._dimensionLastLevel);

		UISprite ticket = _topInfoObj.transform.Find("Ticket").GetComponent<UISprite>();
		DesignItem designItem = _designDimensionEvent.GetNeedItem();
		ticket.atlas = ResManager.GetAtlas(designItem._roundFolder, designItem._roundAtlas);
		ticket.spriteName = designItem._roundImage;

		_money = _topInfoObj.transform.Find("Gold").Find("Count").GetComponent<UILabel>();
		_ticket = _topInfoObj.transform.Find("Ticket").Find("Count").GetComponent<UILabel>();
		_ticketTime = _topInfoObj.transform.Find("Ticket").Find("Time").GetComponent<UILabel>();

		_floorInfo = _dimensionTowerRoot.transform.Find("RightInfo");
		_floorInfoTime = _floorInfo.Find("TimeLabel").GetComponent<UILabel>();

		// The info button exists only for Season events, matching the InfoBtn branch in Message.
		_floorInfo.Find("InfoBtn").gameObject.SetActive(_designDimensionEvent._eventType == DesignDimensionEvent.EventType.Season);


		// Must run after the three labels above are found, since it writes to them directly.
		UpdateMoneyInfo();
		
		// Rebuilds the whole tower and schedules FirstSelectFloor to pick a floor after layout.
		InitFloor();
		
		GameObject towerBtn = ResManager.GetObject("Prefab/Object/","Prefab_DimensionTowerButton");
		UIGrid grid = _topInfoObj.transform.Find("TowerBtns").Find("Grid").GetComponent<UIGrid>();
		// Old buttons are removed first so that entering the scene again does not duplicate them.
		Util.RemoveChild(grid.transform, true);
		DimensionEventButton button = null;
		GameObject newTowerBtn = null;

		List<DesignDimensionEvent> designTableList = TableManager.Instance.GetDimensionEventList();
		foreach (DesignDimensionEvent designData in designTableList)
		{
			newTowerBtn = NGUITools.AddChild(grid.gameObject, towerBtn);
			newTowerBtn.name = designData._eventID.ToString();
			
			button = newTowerBtn.AddComponent<DimensionEventButton>();
			button.Init(designData);
		}

		grid.Reposition();


		UISprite sprite = _dimensionTowerRoot.transform.Find("Background").GetComponent<UISprite>();
		// Season events take the background from the season row and keep the prefab image if that
		// row is missing; other types use the event's own image.
		if (_designDimensionEvent._eventType == DesignDimensionEvent.EventType.Season)
		{
			if (_designDimensionSeason != null)
			{
				sprite.atlas = ResManager.GetAtlas(_designDimensionSeason._folder, _designDimensionSeason._atlas);
				sprite.spriteName = _designDimensionSeason._image;
			}
		}
		else
		{
			sprite.atlas = ResManager.GetAtlas(_designDimensionEvent._folder, _designDimensionEvent._atlas);
			sprite.spriteName = _designDimensionEvent._image;
		}
			
		// The 0.4 s delay lets the scene settle first; CheckEffect then waits another 0.2 s before
		// the first NextEffect.
		Invoke("CheckEffect", 0.4f);

		Tutorial.CheckTutorial(DesignTutorial.Group.DimensionTower_First, null);
		
		_init = true;
		
		// With auto play on, the auto popup is reopened here; NextEffect later sees it and, once
		// the queue is empty, triggers its next battle.
		if (Global.Instance._GameData._isAutoDimensionPlay)
		{
			PopupDimensionTowerAuto popup = PopupManager.Instance.Show<PopupDimensionTowerAuto>(PopupManager.PopupType.DimensionTowerAuto, Define.PopupAnimation.None, false);
			popup.InitPopup(PopupDimensionTowerAuto.Type.Normal);
		}

		
		EnterSceneEnd();
	}
	
	public void CheckEffect()
	{
		// Each flag is turned into a queued entry; the flags themselves are cleared later by the
		// effect handlers, except _isDimension, which is cleared here.
		if (Global.Instance._GameData._isHonorChange)
			_effectList.Add(ShowEffect.HonorChange);
		
		if (Global.Instance._GameData._isDimension)
		{
			PopupDimensionTowerAuto popupAuto = PopupManager.Instance.GetPopupScript<PopupDimensionTowerAuto>(PopupManager.PopupType.DimensionTowerAuto);
			// While auto play is running, rewards are cleared instead of shown as a result popup;
			// either way _isDimension is reset so the result appears only once.
			if (popupAuto != null)
				Global.Instance._GameData._dimensionRewardList.Clear();
			else
				_effectList.Add(ShowEffect.TowerResult);

			Global.Instance._GameData._isDimension = false;
		}		
		
		if (Global.Instance._GameData._openDimensionFloor > 0)
		{
			_effectList.Add(ShowEffect.OpenFloor);
		}

		Invoke("NextEffect", 0.2f);
	}
	
	/// <summary>
	/// Handles exactly one queued effect per call and schedules nothing itself; the chain continues
	/// only when NextShowEffect or another Invoke of NextEffect runs.
	/// </summary>
	public void NextEffect()
	{
		if (_effectList.Count == 0)
		{
			// An empty queue ends the chain; if the auto popup is open its GotoBattle runs 2 s
			// later.
			PopupDimensionTowerAuto popupAuto = PopupManager.Instance.GetPopupScript<PopupDimensionTowerAuto>(PopupManager.PopupType.DimensionTowerAuto);
			if (popupAuto != null)
				popupAuto.Invoke("GotoBattle", 2f);

			return;
		}
		
		ShowEffect effect = _effectList[0];
		if (effect == ShowEffect.HonorChange)
		{
			PopupRankUp honorChangePopup = PopupManager.Instance.Show<PopupRankUp>(PopupManager.PopupType.RankUp, Define.PopupAnimation.None, false);
			honorChangePopup.HonorChange(Global.Instance._GameData._isFirstHonorUp);
			// The first-up flag is passed to the popup before both flags are reset, so the same
			// rank change is not shown twice.
			Global.Instance._GameData._isFirstHonorUp = false;
			Global.Instance._GameData._isHonorChange = false;
		}
		else if (effect == ShowEffect.TowerResult)
		{
			ShowResult();
		}
		else if (effect == ShowEffect.OpenFloor)
		{
			OpenFloorEffect();
		}
		
		// Removal follows the handler, so the entry stays at index 0 while its popup is being
		// built.
		_effectList.RemoveAt(0);
	}
	
	/// <summary>
	/// Static so other code can resume the chain without a scene reference; does nothing when
	/// another scene is current.
	/// </summary>
	public static void NextShowEffect()
	{
		DimensionTowerScene scene = SceneDirector.GetCurScene() as DimensionTowerScene;
		if (scene != null)
			scene.Invoke("NextEffect", 0.1f);
	}
	
	/// <summary>
	/// An empty reward list means the run failed: a fail popup is shown, and the pending floor
	/// opening is cancelled, so a queued OpenFloor entry later returns early in OpenFloorEffect.
	/// </summary>
	public void ShowResult()
	{
		if (Global.Instance._GameData._dimensionRewardList.Count < 1)
		{
			Global.Instance._GameData._openDimensionFloor = 0;
			PopupDimensionFail fail = PopupManager.Instance.Show<PopupDimensionFail>(PopupManager.PopupType.DimensionFail, Define.PopupAnimation.Open, true);
			fail.InitPopup();
		}
		else
		{
			PopupDimensionRewardGet get = PopupManager.Instance.Show<PopupDimensionRewardGet>(PopupManager.PopupType.DimensionRewardGet, Define.PopupAnimation.Open, true);
			get.InitPopup(Global.Instance._GameData._dimensionFirstFloor);
		}

		// Both are reset after the popup is built, so the next result is not treated as a first
		// clear and holds no stale rewards.
		Global.Instance._GameData._dimensionFirstFloor = false;
		Global.Instance._GameData._dimensionRewardList.Clear();
	}

	private void InitFloor()
	{
		Transform effect = _dimensionTowerRoot.transform.Find("Effect");
		
		// All effect children are hidden, then one is shown by the event type's name plus
		// "_effect", for example "Season_effect" for a Season event.
		Util.ActiveChild(effect, false);
		effect.Find(_designDimensionEvent._eventType.ToString() + "_effect").gameObject.SetActive(true);
		
		_scrollView = _dimensionTowerRoot.transform.Find("Tower").Find("ScrollView").GetComponent<UIScrollView>();
		_grid = _scrollView.transform.Find("Grid").GetComponent<UIGrid>();
		Util.RemoveChild(_grid.transform, true);
		_floorList.Clear();

		GameObject decoTopPrefab = null;
		GameObject decoBottomPrefab = null;

		// Event and FallenEvent use numbered decoration prefabs; every other type uses the plain
		// ones.
		if (_designDimensionEvent._eventType == DesignDimensionEvent.EventType.Event)
		{
			decoTopPrefab = ResManager.GetObject("DimensionTower/","Prefab_TowerDeco_1");
			decoBottomPrefab = ResManager.GetObject("DimensionTower/","Prefab_Tower_End_1");
		}
		else if (_designDimensionEvent._eventType == DesignDimensionEvent.EventType.FallenEvent)
		{
			decoTopPrefab = ResManager.GetObject("DimensionTower/","Prefab_TowerDeco_2");
			decoBottomPrefab = ResManager.GetObject("DimensionTower/","Prefab_Tower_End_2");
		}
		else
		{
			decoTopPrefab = ResManager.GetObject("DimensionTower/","Prefab_TowerDeco");
			decoBottomPrefab = ResManager.GetObject("DimensionTower/","Prefab_Tower_End");
		}
		
		GameObject placePrefab = ResManager.GetObject("DimensionTower/","Prefab_TowerSet");
		
		GameObject newObj = null;
		DimensionFloor dFloor = null;
		
		UISprite decoImg = null;
		
		// Grid children end up as DecoTop, then one object per floor in dictionary order, then
		// DecoBottom; Reposition lays them out in that child order.
		Dictionary<short, DesignDimension> list = TableManager.Instance.GetDimensionList(Global.Instance._GameData._curDimensionEventID, Global.Instance._GameData._dimensionLastLevel);
		newObj = NGUITools.AddChild(_grid.gameObject, decoTopPrefab);
		newObj.name = "DecoTop";
		// Only FallenEvent replaces the top decoration's sprite with the event's own top image;
		// the bottom gets the same treatment further down.
		if (_designDimensionEvent._eventType == DesignDimensionEvent.EventType.FallenEvent)
		{
			decoImg = newObj.transform.Find ("Background").GetComponent<UISprite> ();
			decoImg.spriteName = _designDimensionEvent._topImage;
		}

		UISprite dungeonTopSprite = _topInfoObj.transform.Find("Background").GetComponent<UISprite>();
		// Every render-queue changer in the top decoration, inactive ones included, is pointed at
		// the top bar background with -1.
		TargetRenderQChanger[] scripts = newObj.GetComponentsInChildren<TargetRenderQChanger>(true);
		for (int i = 0; i < scripts.Length; i++) {
			scripts [i].SetTarget (dungeonTopSprite, -1);
		}

		foreach(DesignDimension _d in list.Values)
		{
			newObj = NGUITools.AddChild(_grid.gameObject, placePrefab);
			newObj.name = "Floor" + _d._stage;
			
			dFloor = newObj.AddComponent<DimensionFloor>();
			dFloor.InitFloor(_d, _itemToolTip);

			// Add throws if two rows share a stage, since floors are keyed by stage.
			_floorList.Add(_d._stage, dFloor);
		}

		newObj = NGUITools.AddChild(_grid.gameObject, decoBottomPrefab);
		newObj.name = "DecoBottom";
		if (_designDimensionEvent._eventType == DesignDimensionEvent.EventType.FallenEvent)
		{
			decoImg = newObj.transform.Find ("Background").GetComponent<UISprite> ();
			decoImg.spriteName = _designDimensionEvent._bottomImage;
		}
		
		_grid.Reposition();
		_scrollView.ResetPosition();
		
		// Delayed 0.1 s so the grid and scroll view are positioned before a floor is selected.
		Invoke("FirstSelectFloor", 0.1f);
	}

	/// <summary>
	/// Picks the stored floor, or when it is 0 the one after the highest cleared, clamped to the
	/// floor count. Example: 5 cleared of 30 gives 6; 30 cleared gives 31, clamped to 30. The clamp
	/// compares with the count, so lookup by stage finds it only when stages run from 1 without
	/// gaps; otherwise nothing is selected.
	/// </summary>
	private void FirstSelectFloor()
	{
		DimensionFloor floor = null;

		if (Global.Instance._GameData._lastDimensionFloor == 0)
			Global.Instance._GameData._lastDimensionFloor = Global.Instance._GameData._dimensionLastFloor + 1;

		if (Global.Instance._GameData._lastDimensionFloor > _floorList.Count)
			Global.Instance._GameData._lastDimensionFloor = _floorList.Count;

		if(_floorList.TryGetValue(Global.Instance._GameData._lastDimensionFloor, out floor))
		{
			SelectFloor(floor);
		}
	}

	void Update()
	{
		if (!_init)
			return;
		
		_time += Time.deltaTime;
		// Subtracting keeps the overshoot, so 1.03 s gives 0.03 s toward the next refresh instead
		// of dropping it.
		if (_time > _refreshTime)
		{
			UpdateMoneyInfo();

			_time -= _refreshTime;
		}
	}
	
	/// <summary>
	/// Gold gets thousands separators. Below the ticket maximum only the max part carries the NGUI
	/// color tag and the time label shows the remaining refill time as mm:ss from its Minutes and
	/// Seconds parts; at or above max the whole count is colored and the time label shows a table
	/// string.
	/// </summary>
	public void UpdateMoneyInfo()
	{
		_money.text = String.Format("{0:N0}", Global.Instance._GameData._gold);
		
		int ap = Global.Instance._GameData._dimensionAP;
		int apMax = Global.Instance._GameData._dimensionAPMax;

		if (ap < apMax)
		{
			_ticket.text = String.Format("{0} [519BFFFF]/ {1}", ap, apMax);
			_ticketTime.text = String.Format("{0:00}:{1:00}", Global.Instance._GameData._dimensionAPRemainTime.Minutes, Global.Instance._GameData._dimensionAPRemainTime.Seconds);
		}
		else
		{
			_ticket.text = String.Format("[519BFFFF] {0} / {1}", ap, apMax);
			_ticketTime.text = TableManager.String(64317);
		}
	}

	/// <summary>
	/// Writes a floor time text supplied from outside; ignored until EnterScene has found the
	/// label.
	/// </summary>
	public void UpdateFloorTime(string value)
	{
		if (_floorInfoTime != null)
			_floorInfoTime.text = value;
	}

	/// <summary>
	/// Rebuilds the right panel from scratch on each call, clearing cards and spines left by the
	/// previous selection.
	/// </summary>
	public void SelectFloor(DimensionFloor dimensionFloor)
	{
		_selectFloor = dimensionFloor;

		foreach(DimensionFloor item in _floorList.Values)
		{
			// Marks only the chosen floor as selected and clears every other one.
			item.Select(item == dimensionFloor ? true : false);
		}

		Transform trans = null;
		UILabel label = null;
		
		label = _floorInfo.Find("FloorLabel").GetComponent<UILabel>();
		// The title names the season only for a Season event with a season row, otherwise the
		// event; both pass the floor's stage.
		if (_designDimensionEvent._eventType == DesignDimensionEvent.EventType.Season && _designDimensionSeason != null)
		{
			label.text = String.Format(TableManager.String(64306), 
			                           TableManager.String(_designDimensionSeason._name),
			                           dimensionFloor._designDimension._stage);
		}
		else
		{
			label.text = String.Format(TableManager.String(64306), 
			                           TableManager.String(_designDimensionEvent._name),
			                           dimensionFloor._designDimension._stage);
		}

		UIGrid grid = _floorInfo.Find("IconPosition").GetComponent<UIGrid>();
		_designDimensionEvent.SetConditionIcon(grid);

		trans = _floorInfo.Find("MonsterInfo");
		
		UIGrid buffGrid = trans.Find("BuffGrid").GetComponent<UIGrid>();
		Util.RemoveChild(buffGrid.transform, true);
		
		GameObject skillCardPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_SkillCard");
		GameObject newCard = null;

		// Defense skills whose level-1 row is missing are skipped; the grid is hidden when no card
		// was added.
		foreach (int skillId in _selectFloor._designDimension._defenseSkillID)
		{
			DesignSkill dSkill = TableManager.Instance.GetLevel1Skill(skillId);
			if (dSkill == null)
				continue;
			
			newCard = NGUITools.AddChild(buffGrid.gameObject, skillCardPrefab);
			SkillCard card = newCard.GetComponent<SkillCard>();
			card.setCard(dSkill, BaseCard.CardType.Skill_Normal, false, _skillToolTip);
		}
		
		if (buffGrid.transform.childCount < 1)
		{
			buffGrid.gameObject.SetActive(false);
		}
		else
		{
			buffGrid.gameObject.SetActive(true);
			buffGrid.Reposition();
		}
		
		label = trans.Find("Desc").GetComponent<UILabel>();
		if (dimensionFloor._designDimension._desc > 0)
			label.text = TableManager.String(dimensionFloor._designDimension._desc);
		else
			label.text = string.Empty;

		grid = trans.Find("SpinePosition").GetComponent<UIGrid>();
		Util.RemoveChild(grid.transform, true);
		
		UISprite backImage = _floorInfo.Find("Background").Find("BG2").GetComponent<UISprite>();
		GameObject prefab = ResManager.GetObject("SpineData/", "Prefab_ObjectSpine");
		DesignMonster dMonster = null;
		ObjectSpine objectSpine = null;
		// Monsters with no table row are skipped; a lone monster is drawn at half scale.
		for (int i = 0; i < dimensionFloor._designDimension._monsterList.Count; i++)
		{
			dMonster = TableManager.Instance.GetMonster(dimensionFloor._designDimension._monsterList[i]);
			if (dMonster == null)
				continue;
			
			objectSpine = NGUITools.AddChild(grid.gameObject, prefab).GetComponent<ObjectSpine>();
			objectSpine.Init(dMonster._spineFolder, dMonster._spineData, ObjectSpine.Animation.idle, backImage);
			
			objectSpine.gameObject.AddComponent<PopupDungeonMonsterSpine>();

			if (dimensionFloor._designDimension._monsterList.Count == 1)
				objectSpine.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
		}
		
		grid.Reposition();
		
		// The fail count comes from the per-floor record and stays 0 when the stage has none; it
		// selects the advantage skill, and 0 means none.
		short falingCount = 0;
		
		GetDimensionFloorListPramOutPutData fData = new GetDimensionFloorListPramOutPutData();
		if (Global.Instance._GameData._dimensionFloorList.TryGetValue(dimensionFloor._designDimension._stage, out fData))
			falingCount = fData._fail;
		
		trans = _floorInfo.Find("FailInfo");
		
		label = trans.Find("Count").GetComponent<UILabel>();
		label.text = falingCount.ToString();
		
		label = trans.Find("FailSkillDesc").GetComponent<UILabel>();
		_advantageSkill = TableManager.Instance.GetDimensionAdvantageSkill(falingCount);
		if (_advantageSkill > 0)
		{
			DesignSkill skill = TableManager.Instance.GetSkill(_advantageSkill, 1);
			label.text = skill.FunctionDescription();
		}
		else
		{
			label.text = string.Empty;
		}
		
		trans = _reward.transform.Find("ItemCard");
		Util.RemoveChild(trans, true);
		
		int rewardType = dimensionFloor._designDimension._firstRewardType;
		long rewardValue = dimensionFloor._designDimension._firstRewardValue;
		// A floor counts as reached when the highest cleared floor is at or above its stage.
		// Example: with 5 cleared, stage 5 shows the repeat reward, clear mark and skip button,
		// while stage 6 shows the first-clear reward.
		bool isReached = Global.Instance._GameData._dimensionLastFloor >= dimensionFloor._designDimension._stage ? true : false;
		
		if (isReached)
		{
			rewardType = dimensionFloor._designDimension._rewardType;
			rewardValue = dimensionFloor._designDimension._rewardValue;
		}
		
		// A reward type of 0 leaves the item slot empty while the reward panel is still shown.
		if (rewardType > 0)
		{
			GameObject itemPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
			GameObject newItem = NGUITools.AddChild(trans.gameObject, itemPrefab);

			ItemCard item = newItem.GetComponent<ItemCard>();
			Item _item = new Item();
			_item._designId = rewardType;
			_item._count = rewardValue;
			_item._isCondition = true;
			item.setCard(_item, BaseCard.CardType.Item_Normal, false, _itemToolTip);
		}
		
		label = _reward.transform.Find("Label").GetComponent<UILabel>();
		if (isReached)
		{
			label.text = TableManager.String(64315);
		}
		else
		{
			label.text = TableManager.String(64310);
		}
		
		_floorInfo.Find("Clear").gameObject.SetActive(isReached);
		_skipBtn.SetActive(isReached);
		_reward.SetActive(true);
	}
	
	/// <summary>
	/// Plays the opening effect on the pending stage if it exists, then clears the value even when
	/// no such floor was found.
	/// </summary>
	public void OpenFloorEffect()
	{
		if (Global.Instance._GameData._openDimensionFloor == 0)
			return;
		
		DimensionFloor dFloor = null;
		
		if (_floorList.TryGetValue(Global.Instance._GameData._openDimensionFloor, out dFloor))
		{
			dFloor.OpenEffect();
		}
		
		Global.Instance._GameData._openDimensionFloor = 0;
	}

	/// <summary>
	/// Close resets the stored floor and event id, so the next visit falls back to the default
	/// floor choice in FirstSelectFloor.
	/// </summary>
	void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("Close"))
		{
			Global.Instance._GameData._lastDimensionFloor = 0;
			Global.Instance._GameData._curDimensionEventID = 0;

			SceneDirector.ChangeScene("World", SceneDirector.LoadingType.Fade);
		}
		else if (btn.gameObject.name.Equals("StartBtn"))
		{
			if (null == _selectFloor)
				return;
			
			// 배틀 준비
			BattleStart();
		}
		else if (btn.gameObject.name.Equals("SkipBtn"))
		{
			if (null == _selectFloor)
				return;

			// 티켓이 부족 합니다
			if (Global.Instance._GameData._dimensionAP < 1)
			{
				InstanceMsg.Instance.AddMsg(53694, InstanceMsg.Position.Top, 1f);
				return;
			}

			PopupDimensionTowerAutoCount popup = PopupManager.Instance.Show<PopupDimensionTowerAutoCount>(PopupManager.PopupType.DimensionTower_AutoCount, Define.PopupAnimation.Open, true);
			popup.InitPopup(_selectFloor._designDimension._id, PopupDimensionTowerAutoCount.Type.Skip);
		}
		else if (btn.gameObject.name.Equals("InfoBtn"))
		{
			PopupDimensionTowerSeasonInfo popup = PopupManager.Instance.Show<PopupDimensionTowerSeasonInfo>(PopupManager.PopupType.DimensionTowerSeasonInfo, Define.PopupAnimation.Open, true);
			popup.InitPopup();
		}
		
	}
	

	
	// 배틀 시작
	private void BattleStart()
	{
		// The monster list is copied for the popup; the advantage skill is wrapped in a list only
		// when positive, otherwise null is passed.
		PopupBattle popup = PopupManager.Instance.Show<PopupBattle>(PopupManager.PopupType.Battle, Define.PopupAnimation.Open, true);
		
		List<int> monsterList = new List<int>();
		monsterList.AddRange(_selectFloor._designDimension._monsterList);
		
		if (0 < _advantageSkill)
		{
			List<int> advantageSkillList = new List<int>();
			advantageSkillList.Add(_advantageSkill);

			popup.InitPopup(_selectFloor._designDimension._id, monsterList, Battle.BattleType.Battle_DimensionTower, 0, 0, advantageSkillList, _selectFloor._designDimension._defenseSkillID);
		}
		else
			popup.InitPopup(_selectFloor._designDimension._id, monsterList, Battle.BattleType.Battle_DimensionTower, 0, 0, null, _selectFloor._designDimension._defenseSkillID);
	}
	
	/// <summary>
	/// Runs the Close button's first click handler, the same path as tapping Close, and returns
	/// true to consume the back press.
	/// </summary>
	public override bool AndroidBackButton()
	{
		UIButton btn = _topInfoObj.transform.Find("Close").GetComponent<UIButton>();
		btn.onClick[0].Execute();
		
		return true;
	}

	/// <summary>
	/// Returns true and shows a message when the event row is missing or its end date has passed;
	/// now is UTC plus nine hours, so end dates are compared in that offset. Example: 14:00 UTC is
	/// 23:00 here and counts as past an end of 22:00.
	/// </summary>
	public bool CheckEndEventTower()
	{
		if (_designDimensionEvent == null)
		{
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 53695, new MsgBox.PopupMessage(OnEndEventTower));
			return true;
		}

		DateTime now = DateTime.UtcNow.AddHours(9);
		if (now > _designDimensionEvent._endDate)
		{
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 53695, new MsgBox.PopupMessage(OnEndEventTower));
			return true;
		}

		return false;
	}

	public DesignDimensionEvent.EventType GetTypeEventTower()
	{
		return _designDimensionEvent._eventType;
	}

	/// <summary>
	/// Switches to the season event's id and reloads this scene before closing the message box.
	/// </summary>
	public void OnEndEventTower(GameObject popupObj, UIButton btn)
	{
		Global.Instance._GameData._lastDimensionFloor = 0;
		Global.Instance._GameData._curDimensionEventID = TableManager.Instance.FindGetDimensionEventSeason();

		SceneDirector.ChangeScene("DimensionTower", SceneDirector.LoadingType.Fade);

		
		MsgBox.Instance.Close(popupObj);
	}

	/// <summary>
	/// These overrides only forward to the base class.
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
