/*
 * Runs the main world-screen HUD. Awake looks up the child objects it needs by fixed hierarchy
 * paths. It then sets lock states and badges from config values and the player's honor row, and,
 * when no expedition is in progress, runs the Update* refreshers once. Update throttles itself to
 * whole-second steps of game time: it refreshes the frequent badges, recomputes the dungeon
 * warning flag every 600 seconds and the collection badge every 10 seconds. Every button under the
 * object goes to Message, which acts on the pressed GameObject's name, while mission icons go to
 * MissionMessage. The expedition mode swap is guarded by _showFxExpeditionChange, and the mode
 * flag is only written when its Spine animation completes.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Public Update* and check* methods let other code refresh single badges after data changes. They
/// read shared state from Global.Instance._GameData and table values from TableManager each time
/// rather than keeping their own copies.
/// </summary>
public class GlobalMenu : MonoBehaviour {
	/// <summary>
	/// Parent of the pop-out sub-menus. ToggleMenu and HideToggleMenu look up its children by the
	/// same name as the main button that was pressed.
	/// </summary>
	private Transform _subMenus;

	private Transform _formSuddenEvent;
	private Transform _formGeneralStore;

	/// <summary>
	/// Follow-up tutorial hints that only CheckFastSearchAfterTutorial turns on or off.
	/// </summary>
	private GameObject _fastSearchTutorial2;
	private GameObject _expeditionTutorial2;

	// 새로운 보스레이드 info
	private GameObject _newBossReward;
	/// <summary>
	/// Sub-menu copy of the new-boss reward badge, set together with _newBossReward in
	/// UpdateBossIcon.
	/// </summary>
	private GameObject _subNewBossReward;

	// Mission Icon
	private Transform _missionIconRoot;

	/// <summary>
	/// Free-gacha badge on the Shop button, driven by UpdateCharacterGachaFree.
	/// </summary>
	private GameObject _characterGachaFree;

	/// <summary>
	/// Debug schedule readout; Awake shows its parent only in the editor, and UpdateSchedule writes
	/// to it only there.
	/// </summary>
	private UILabel _scheduleLabel;

	/// <summary>
	/// Whole seconds of Time.time at the last Update pass. -1 means no pass yet, so the first frame
	/// always runs.
	/// </summary>
	private int prevSeconds = -1;

	// google info
	private GoogleInfo _googleInfo;

	// Search Report
	private GameObject _searchReport;
	private UILabel _searchReportCount;

	/// <summary>
	/// Same whole-second scheme as prevSeconds, used for the 600-second dungeon state recompute.
	/// </summary>
	private int prevCalcDungeonStateSeconds = -1;
	/// <summary>
	/// Same scheme for the 10-second collection badge refresh.
	/// </summary>
	private int prevUpdateCollection = -1;
	/// <summary>
	/// Active dungeon event count seen by the previous checkSuddenDungeon call. Starting at -1
	/// makes the first call refresh town state even when the count is 0.
	/// </summary>
	private int prevActiveDungeonEventCount = -1;

	// 원정 Btn
	private GameObject _btnExpedition;
	private GameObject _btnQuickExpedition;
	private GameObject _btnExpeditionChange;
	/// <summary>
	/// True from ShowFxExpeditionChange until EndFxExpeditionChange. While set, Message ignores the
	/// Expedition, QuickExpedition and ExpeditionChange presses.
	/// </summary>
	private bool _showFxExpeditionChange = false;
	/// <summary>
	/// Spine effect of the running mode swap; EndFxExpeditionChange destroys it and clears this
	/// field.
	/// </summary>
	private Spine.Unity.SkeletonAnimation _fxExpeditionChange = null;
	/// <summary>
	/// Container created on the first swap and reused for the secondary swap effects on later
	/// swaps.
	/// </summary>
	private GameObject _fxExpeditionChange1Root = null;

	private GameObject _QuickExpeditionEventMenu;
	private GameObject _ExpeditionEventMenu;

	private GameObject _dungeonNoGoodMenu;
	private GameObject _dungeonNoGoodSubMenu;

	private GameObject _boxEventMenu;
	/// <summary>
	/// Server-time snapshot (UTC plus nine hours) taken once in Awake. UpdateBoxEvent and the
	/// BoxEvent popup both use this fixed moment, not the current time.
	/// </summary>
	private System.DateTime _checkBoxEventTime;

	private GameObject _monsterReport;

	private GameObject _agitNotice;
	private GameObject _agitSubNotice;

	// new
	private GameObject _menuNew;

	/// <summary>
	/// Stays false until Awake has looked up every cached reference. UpdateCollection checks it
	/// because _menuNew is only assigned near the end of Awake.
	/// </summary>
	private bool isInit = false;

	private void Awake() {
		isInit = false;

		// Sends button presses under this object to Message. Mission icons created later in
		// InitMissionInfo get their own routing to MissionMessage.
		SceneDirector.BuildButtonMessage(gameObject, this, "Message");

		Transform background = transform.Find("Background");
		Transform bottomBackground = background.Find("Background");
		UISprite underbarLeft = bottomBackground.Find("Backbar1").GetComponent<UISprite>();
		underbarLeft.atlas = ResManager.GetAtlas("World/Atlas/", "Prefab_MainUI");
		UISprite underbarRight = bottomBackground.Find("Backbar2").GetComponent<UISprite>();
		underbarRight.atlas = ResManager.GetAtlas("World/Atlas/", "Prefab_MainUI");

		// A DESCENT config of 1 selects the alternate underbar sprites and, further down, allows
		// the banner; any other integer selects the normal sprites. int.Parse throws if the value
		// is not an integer.
		bool descent = (int.Parse(TableManager.GameConfig("DESCENT")) == 1) ? true : false;
		if (descent) {
			underbarLeft.spriteName = "underbar-left";
			underbarRight.spriteName = "underbar-right";
		} else {
			underbarLeft.spriteName = "underbar-normal-left";
			underbarRight.spriteName = "underbar-normal-right";
		}

		_subMenus = background.Find("SubMenus");
		_formSuddenEvent = background.Find("SuddenEvent");
		_formGeneralStore = background.Find("Seller");

		// The development test button is visible only when running in the editor.
		Transform test = transform.Find("DevelopTest");
		test.gameObject.SetActive(UnityEngine.Application.isEditor);

		_scheduleLabel = background.Find("Schedule").Find("Label").GetComponent<UILabel>();
		_scheduleLabel.transform.parent.gameObject.SetActive(UnityEngine.Application.isEditor);

		Transform menus = background.Find("Menus");

		Transform guild = menus.Find("Guild");
		_newBossReward = guild.Find("NewBoss").gameObject;

		Transform subGuild = _subMenus.Find("Guild").Find("GuildMenu");
		_subNewBossReward = subGuild.Find("NewBoss").gameObject;

		_missionIconRoot = background.Find("Mission");

		Transform shop = menus.Find("Shop");
		_characterGachaFree = shop.Find("Free").gameObject;

		Transform google = background.Find("Google");
		// GoogleInfo is added as a component here at runtime; its init call is made later, after
		// the object has been activated.
		_googleInfo = google.gameObject.AddComponent<GoogleInfo>();
		GameObject googlePopUpMenu = _googleInfo.transform.Find("Menu").gameObject;

		Transform fastSerachTutorial2 = background.Find("FastSearch").Find("Tutorial2");
		_fastSearchTutorial2 = fastSerachTutorial2.gameObject;

		Transform expeditionTutorial2 = background.Find("Expedition").Find("Tutorial2");
		_expeditionTutorial2 = expeditionTutorial2.gameObject;

		// PvP is enabled when the player's honor row index is at least the MENUOPEN_PVP value,
		// compared directly. For example, config 3 and a player at index 2 give a disabled button
		// whose Lock label names honor row 3.
		int honorOpenLevel = int.Parse(TableManager.Instance.GetGameConfig("MENUOPEN_PVP"));
		DesignHonor myHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);

		UIButton pvp = background.Find("Pvp").GetComponent<UIButton>();
		pvp.isEnabled = (myHonor._index >= honorOpenLevel) ? true : false;
		GameObject pvpLockInfo = pvp.transform.Find("Lock").gameObject;
		if (myHonor._index < honorOpenLevel) {
			DesignHonor pvpOpenHonor = TableManager.Instance.GetDesignHonor(honorOpenLevel);
			pvpLockInfo.SetActive(true);
			UILabel pvpOpenHonorLabel = pvpLockInfo.transform.Find("Label").GetComponent<UILabel>();
			pvpOpenHonorLabel.text = string.Format(TableManager.String(50011), TableManager.String(pvpOpenHonor._name) + " " + TableManager.String(pvpOpenHonor._subName));
		} else {
			pvpLockInfo.SetActive(false);
		}

		_searchReport = background.Find("SearchReport").gameObject;
		_searchReportCount = _searchReport.transform.Find("LimitCount").GetComponent<UILabel>();

		_monsterReport = background.Find("MonsterReport").gameObject;

		// The object is activated before init so that GoogleInfo starts from an active state.
		_googleInfo.gameObject.SetActive(true);
		_googleInfo.init(googlePopUpMenu);

		// Builds the mission icons before the expedition check below, so they exist even during an
		// expedition.
		InitMissionInfo();

		// 원정 버튼
		_btnExpedition = background.Find("Expedition").gameObject;
		_btnQuickExpedition = background.Find("QuickExpedition").gameObject;
		_btnExpeditionChange = background.Find("ExpeditionChange").gameObject;
		_QuickExpeditionEventMenu = background.Find("QuickExpedition").Find("Event").gameObject;
		_ExpeditionEventMenu = background.Find("Expedition").Find("Event").gameObject;

		_dungeonNoGoodMenu = background.Find("Menus").Find("Domain").Find("NoGood").gameObject;
		_dungeonNoGoodSubMenu = background.Find("SubMenus").Find("Domain").Find("Dungeon").Find("NoGood").gameObject;

		_boxEventMenu = background.Find("BoxEvent").gameObject;
		// Uses the same nine-hour offset from UTC as every other server-time calculation in this
		// class.
		_checkBoxEventTime = System.DateTime.UtcNow.AddHours(9);

		// Friends.
		GameObject gomenu_friends = background.Find("Menus").Find("Friends").gameObject;
		// The Friends button shows only when BUTTON_FRIEND is exactly the string "1".
		bool isUsingFriends = (TableManager.Instance.GetGameConfig("BUTTON_FRIEND") == "1") ? true : false;
		gomenu_friends.SetActive(isUsingFriends);
		UpdateNoLeader();
		UpdateNewFriends();

		// Copies the camp-report option into game data; an option value of 1 makes
		// UpdateSearchReport leave completed camps out of its count.
		Global.Instance._GameData._isCheckCampReport = (Option.GetOption(Option.OptionType.CheckCampReport, 0) == 1) ? true : false;

		// Help
		int guideopenLevel = int.Parse(TableManager.Instance.GetGameConfig("BUTTON_GUIDELEVEL"));
		GameObject goHelp = background.Find("Help").gameObject;
		if(guideopenLevel > 0) {
			goHelp.SetActive((guideopenLevel >= myHonor._index) ? true : false);
		} else {
			goHelp.SetActive(false);
		}

		// Banner
		GameObject goBanner = background.Find("Banner").gameObject;
		// The banner appears only where Help ended up hidden and DESCENT is 1. activeInHierarchy
		// is also false when an ancestor is inactive.
		if(false == goHelp.activeInHierarchy && descent) {
			goBanner.SetActive(true);
			goBanner.AddComponent<Banner>();
		}

		_agitNotice = background.Find("Menus").Find("Guild").Find("AgitNotice").gameObject;
		_agitSubNotice = background.Find("SubMenus").Find("Guild").Find("Agit").Find("AgitNotice").gameObject;

		// New
		_menuNew = background.Find("Menus").Find("Menu").Find("New").gameObject;

		// Set before the refreshers below, so that UpdateCollection passes its isInit check on
		// this first run.
		isInit = true;

		// During an expedition these refreshers are skipped, and their badges keep whatever active
		// state they already have.
		if (Global.Instance._GameData._expeditionInfo._isExpedition == false) {
			UpdateSearchReport();
			UpdateMonsterReport();
			UpdateLoginEvent();
			UpdateExpeditionQuick();
			UpdateBoxEvent();
			UpdateAgitNotice();
			UpdateBossIcon();
			UpdateEventEssenceRequest();
			UpdateExpeditionEvent();
			UpdateCollection();
		}
	}

	private void Update() {
		// Proceeds only when the whole-second part of Time.time has advanced by at least 1. Passes
		// at 12.9 and 13.1 see seconds 12 and 13 and both run, while 13.1 and 13.8 share second 13
		// and the second one returns.
		if (prevSeconds == -1 || (int)System.Math.Truncate(Time.time) - prevSeconds >= 1) {
			prevSeconds = (int)System.Math.Truncate(Time.time);
		} else {
			return ;
		}

		// The per-second badge refreshers run only outside an expedition.
		if (Global.Instance._GameData._expeditionInfo._isExpedition == false) {
			UpdateCharacterGachaFree();
			UpdateSchedule();
			UpdateSearchReportCount();
			UpdateMonsterReport();
		}
		// The dungeon state is recomputed at most every 600 whole seconds. UpdateDungeonState
		// below still runs every pass from the cached flag, so an outside call to CalcDungeonState
		// shows within a second.
		if (prevCalcDungeonStateSeconds == -1 || (int)System.Math.Truncate(Time.time) - prevCalcDungeonStateSeconds >= 600) {
			prevCalcDungeonStateSeconds = (int)System.Math.Truncate(Time.time);
			CalcDungeonState();
		}

		UpdateDungeonState();

		// The timestamp advances even during an expedition, so after one ends the collection badge
		// can wait up to 10 seconds for its next refresh.
		if (prevUpdateCollection == -1 || (int)System.Math.Truncate(Time.time) - prevUpdateCollection >= 10)
		{
			prevUpdateCollection = (int)System.Math.Truncate(Time.time);
			if (Global.Instance._GameData._expeditionInfo._isExpedition == false) {
				UpdateCollection();
			}
		}
	}

	/// <summary>
	/// Shows the New badge on the Menu button while CollectionFunc reports a reward.
	/// </summary>
	public void UpdateCollection()
	{
		if (!isInit) return;
		_menuNew.SetActive(CollectionFunc.isRewardExists());
	}

	/// <summary>
	/// Editor-only debug text: the Scheduler's year, cycle, month and turn counters, its pivot and
	/// last change times, and the time elapsed since that change on the UTC-plus-nine clock.
	/// </summary>
	private void UpdateSchedule() {
		if (UnityEngine.Application.isEditor == false)
			return;

		if (null == _scheduleLabel)
			return;

		System.DateTime currentServerTime = System.DateTime.UtcNow.AddHours(9);
		System.TimeSpan sp = currentServerTime - Scheduler.Instance._data._lastChangeTime;
		_scheduleLabel.text = string.Format("{0}y {1}c {2}m {3}t = {4}tt, {5}, {6}, {7}", Scheduler.Instance._data._year, Scheduler.Instance._data._cycle, Scheduler.Instance._data._month, Scheduler.Instance._data._turn, Scheduler.Instance._data._totalTurn, Scheduler._turnPivotTime, Scheduler.Instance._data._lastChangeTime, sp);
	}

	/// <summary>
	/// The sub-menu is found by the button's name; a name with no matching child returns without
	/// doing anything.
	/// </summary>
	private void ToggleMenu(string menu) {
		Transform sub = _subMenus.Find(menu);
		if (sub == null)
			return ;

		GlobalSubMenu submenu = sub.GetComponent<GlobalSubMenu>();
		submenu.ToggleMenu();
	}

	private void HideToggleMenu(string menu) {
		Transform sub = _subMenus.Find(menu);
		if (sub == null)
			return ;

		GlobalSubMenu submenu = sub.GetComponent<GlobalSubMenu>();
		submenu.HideMenu();
	}

	/// <summary>
	/// Acts on the pressed button's GameObject name, so renaming a button in the hierarchy unbinds
	/// it. A name that matches no branch does nothing.
	/// </summary>
	private void Message(UIButton btn) {
		// Each of the four sub-menu buttons hides the other three before toggling its own, so
		// opening one here closes the rest.
		if (btn.gameObject.name.Equals("Domain")) {
			HideToggleMenu("Control");
			HideToggleMenu("Guild");
			HideToggleMenu("Shop");
			ToggleMenu(btn.gameObject.name);
		} else if (btn.gameObject.name.Equals("Control")) {
			HideToggleMenu("Domain");
			HideToggleMenu("Guild");
			HideToggleMenu("Shop");
			ToggleMenu(btn.gameObject.name);

			// The Industry lock is recomputed on each press. If MENUOPEN_INDUSTRY names no honor
			// row, the lock is hidden. Otherwise it shows while the player's index is below that
			// row's index, and the Industry label shows only when the lock does not.
			Transform findSubMenu = _subMenus.Find(btn.gameObject.name);
			if (findSubMenu != null) {
				Transform lockInfo = findSubMenu.Find("Industry").Find("Lock");
				DesignHonor myHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
				int honorOpenLevel = int.Parse(TableManager.Instance.GetGameConfig("MENUOPEN_INDUSTRY"));
				DesignHonor openHonor = TableManager.Instance.GetDesignHonor(honorOpenLevel);
				if (openHonor == null) {
					lockInfo.gameObject.SetActive(false);
				} else {
					UILabel lockHonorLabel = lockInfo.Find("Label").GetComponent<UILabel>();
					lockHonorLabel.text = string.Format(TableManager.String(50046), string.Format("{0} {1}", TableManager.String(openHonor._name), TableManager.String(openHonor._subName)));
					lockInfo.gameObject.SetActive((myHonor._index < openHonor._index));
				}
				findSubMenu.Find("Industry").Find("Label").gameObject.SetActive(!lockInfo.gameObject.activeSelf);

				CheckOpenMenuUnion(findSubMenu);
			}
		} else if (btn.gameObject.name.Equals("Pvp")) {
			PopupPvp popupPvp = PopupManager.Instance.Show<PopupPvp>(PopupManager.PopupType.Pvp, Define.PopupAnimation.Open, true);
			popupPvp.InitPopup();
		} else if (btn.gameObject.name.Equals("Guild")) {
			HideToggleMenu("Domain");
			HideToggleMenu("Control");
			HideToggleMenu("Shop");
			ToggleMenu(btn.gameObject.name);

			// The Agit entry is enabled and white only when the player belongs to a guild
			// (_guildId above 0); otherwise it is disabled and grey.
			Transform findSubMenu = _subMenus.Find(btn.gameObject.name);
			if (findSubMenu != null) {
				UIButton findSubMenu_Agit = findSubMenu.Find("Agit").GetComponent<UIButton>();
				UILabel findAgitLabel_Agit = findSubMenu_Agit.transform.Find("Label").GetComponent<UILabel>();
				if (0 < Global.Instance._GameData._guildId) {
					findSubMenu_Agit.isEnabled = true;
					findAgitLabel_Agit.color = Color.white;
				} else {
					findSubMenu_Agit.isEnabled = false;
					findAgitLabel_Agit.color = Color.gray;
				}
			}
		} else if (btn.gameObject.name.Equals("Auction")) {
			PopupAuction popupAuction = PopupManager.Instance.Show<PopupAuction>(PopupManager.PopupType.Auction, Define.PopupAnimation.Open, true);
			popupAuction.InitPopup(PopupAuction.eTab.sell);
		} else if (btn.gameObject.name.Equals("Shop")) {
			HideToggleMenu("Control");
			HideToggleMenu("Domain");
			HideToggleMenu("Guild");
			ToggleMenu(btn.gameObject.name);
		} else if (btn.gameObject.name.Equals("Menu")) {
			PopupMenu popupMenu = PopupManager.Instance.Show<PopupMenu>(PopupManager.PopupType.Menu, Define.PopupAnimation.Open, false);
			popupMenu.InitPopup();
		} else if (btn.gameObject.name.Equals("Friends")) {
			PopupFriends popupFriends = PopupManager.Instance.Show<PopupFriends>(PopupManager.PopupType.Friends, Define.PopupAnimation.Open, true);
			popupFriends.InitPopup(PopupFriends.Tab.TabFriendsList);
		} else if (btn.gameObject.name.Equals("FastSearch")) {
			PopupFastSearch popupFastSearch = PopupManager.Instance.Show<PopupFastSearch>(PopupManager.PopupType.FastSearch, Define.PopupAnimation.None, false);
			popupFastSearch.InitPopup();
		} else if (btn.gameObject.name.Equals("Rumor")) {
			// The button is handed to the request along with the open type.
			WWWGetRumor wwwRumor = WebConnector.Instance.Add<WWWGetRumor>();
			wwwRumor._reqButton = btn;
			wwwRumor.Req(GetRumorParamInput.eType.eOpen);
		} else if (btn.gameObject.name.Equals("Expedition")) {

			// Normal mode opens the expedition popup only when no mode swap is animating and quick
			// mode is off.
			if (!_showFxExpeditionChange && !Global.Instance._GameData._isQuickExpedition) {
				PopupExpedition popupExpedition = PopupManager.Instance.Show<PopupExpedition>(PopupManager.PopupType.Expedition, Define.PopupAnimation.Open, true);
				popupExpedition.InitPopup();
			}
		} else if (btn.gameObject.name.Equals("QuickExpedition")) {

			if (!_showFxExpeditionChange && Global.Instance._GameData._isQuickExpedition) {
				// An option value of 1 skips the warning and starts the quick expedition directly.
				// Any other value, including the default 0, shows the warning popup first.
				bool popupWarning = (Option.GetOption(Option.OptionType.ExpeditionQuickWarning, 0) == 1) ? false : true;

				if (popupWarning) {
					PopupExpeditionQuickWarning popupQuickExpdition = PopupManager.Instance.Show<PopupExpeditionQuickWarning>(PopupManager.PopupType.ExpeditionQuickWarning, Define.PopupAnimation.Open, true);
					popupQuickExpdition.InitPopup();
				}
				else {
					OnExpeditionQuick(btn);
				}
			}

		} else if (btn.gameObject.name.Equals("ExpeditionChange")) {

			if (!_showFxExpeditionChange) {
				// Until the ExpeditionQuick tutorial is complete, a press runs that tutorial, and
				// EndTutorial then hides its hint, instead of swapping modes.
				if (!Tutorial.IsTutorialComplete(DesignTutorial.Group.ExpeditionQuick)) {
					Tutorial.CheckTutorial(DesignTutorial.Group.ExpeditionQuick, EndTutorial);
				}
				else {
					// Asks for the opposite mode. _isQuickExpedition itself changes only in
					// EndFxExpeditionChange.
					ShowFxExpeditionChange(!Global.Instance._GameData._isQuickExpedition);
				}
			}

		} else if(btn.gameObject.name.Equals("Setting")) {

			PopupExpeditionQuickSetting popupQuickExpeditionSetting = PopupManager.Instance.Show<PopupExpeditionQuickSetting>(PopupManager.PopupType.ExpeditionQuickSetting, Define.PopupAnimation.Open, true);
			popupQuickExpeditionSetting.InitPopup();

		} else if (btn.gameObject.name.Equals("Search")) {
			PopupSearch popupSearch = PopupManager.Instance.Show<PopupSearch>(PopupManager.PopupType.Search, Define.PopupAnimation.Open, true);
			popupSearch.InitPopup(-1);
		} else if (btn.gameObject.name.Equals("Town")) {
			SceneDirector.ChangeScene("Town", SceneDirector.LoadingType.Fade);
		} else if (btn.gameObject.name.Equals("Dungeon")) {
			PopupDungeonManage popupDungeon = PopupManager.Instance.Show<PopupDungeonManage>(PopupManager.PopupType.DungeonManage, Define.PopupAnimation.Open, true);
			popupDungeon.InitPopup();
		} else if (btn.gameObject.name.Equals("Supplier")) {
			PopupSupplierManage popupSupplier = PopupManager.Instance.Show<PopupSupplierManage>(PopupManager.PopupType.SupplierManage, Define.PopupAnimation.Open, true);
			popupSupplier.InitPopup();
		} else if (btn.gameObject.name.Equals("Inventory")) {
			PopupCharacterInfo popupInventory = PopupManager.Instance.Show<PopupCharacterInfo>(PopupManager.PopupType.CharacterInfo, Define.PopupAnimation.Open, true);
			popupInventory.InitPopup(false);
		} else if (btn.gameObject.name.Equals("Monster")) {
			PopupMonster popupMonster = PopupManager.Instance.Show<PopupMonster>(PopupManager.PopupType.Monster, Define.PopupAnimation.Open, true);
			popupMonster.InitPopup();
		} else if (btn.gameObject.name.Equals("Item")) {
			PopupItemInfo popupInventory = PopupManager.Instance.Show<PopupItemInfo>(PopupManager.PopupType.ItemInfo, Define.PopupAnimation.Open, true);
			popupInventory.InitPopup(false);
		} else if (btn.gameObject.name.Equals("Industry")) {
			DesignHonor myHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
			int honorOpenLevel = int.Parse(TableManager.Instance.GetGameConfig("MENUOPEN_INDUSTRY"));
			DesignHonor openHonor = TableManager.Instance.GetDesignHonor(honorOpenLevel);
			// The Industry and Union popups open only when the player's honor index reaches the
			// index of the honor row named by the config, or when the config names no row. Below
			// it, a press does nothing.
			if(openHonor == null || myHonor._index >= openHonor._index) {
				PopupIndustry popupIndustry = PopupManager.Instance.Show<PopupIndustry>(PopupManager.PopupType.Industry, Define.PopupAnimation.Open, true);
				popupIndustry.InitPopup();
			}
		} else if (btn.gameObject.name.Equals("Union")) {
			DesignHonor myHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
			int honorOpenLevel = int.Parse(TableManager.Instance.GetGameConfig("MENUOPEN_UNION"));
			DesignHonor openHonor = TableManager.Instance.GetDesignHonor(honorOpenLevel);
			if (openHonor == null || myHonor._index >= openHonor._index) {
				PopupUnion_New popupUnion = PopupManager.Instance.Show<PopupUnion_New>(PopupManager.PopupType.Union_New, Define.PopupAnimation.Open, true);
				popupUnion.InitPopup();
			}
		} else if (btn.gameObject.name.Equals("Mail")) {
			PopupMail popupMail = PopupManager.Instance.Show<PopupMail>(PopupManager.PopupType.Mail, Define.PopupAnimation.Open, true);
			popupMail.InitPopup();
		} else if (btn.gameObject.name.Equals("SuddenEvent")) {
			// Refreshes the sudden-event badge before opening the dungeon popup.
			checkSuddenDungeon();
			PopupDungeonManage popupDungeonManage = PopupManager.Instance.Show<PopupDungeonManage>(PopupManager.PopupType.DungeonManage, Define.PopupAnimation.Open, true);
			popupDungeonManage.InitPopup();
		} else if (btn.gameObject.name.Equals("Seller")) {
			// Refreshes the store badge and its remaining-time label before opening the popup.
			checkGeneralStore();
			PopupGeneralStore popupGeneralStore = PopupManager.Instance.Show<PopupGeneralStore>(PopupManager.PopupType.GeneralStore, Define.PopupAnimation.Open, true);
			popupGeneralStore.InitPopup();
		} else if (btn.gameObject.name.Equals("SearchReport")) {
			// Checks run in this order: a full inventory shows a message; an unfinished
			// SearchReport tutorial runs the tutorial; zero or fewer explore points offers a shop
			// jump through GotoShopEtc. Only otherwise is the report data cleared and the popup
			// opened.
			if (Global.Instance._GameData.isItemFull(0)) {
				InstanceMsg.Instance.AddMsg(TableManager.String(51506), InstanceMsg.Position.Top);
			} else if (!Tutorial.IsTutorialComplete(DesignTutorial.Group.SearchReport)) {
				Tutorial.CheckTutorial(DesignTutorial.Group.SearchReport, EndTutorial);
			} else {
				if (Global.Instance._GameData._exploreActionPoint <= 0) {
					// The message is filled with the Minutes component of the remaining recharge
					// TimeSpan (1h05m gives 5) and the EXPLORE_GETREPORT value after union
					// adjustment.
					int exploreRemainTime = int.Parse(TableManager.GameConfig("EXPLORE_GETREPORT"));
					exploreRemainTime = UnionManager.CalcUnionValue(exploreRemainTime, DesignUnionLevel.FunctionType.SearchReport_Ticket_Time);
					MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, string.Format(TableManager.String(51508), Global.Instance._GameData._exploreActionPointRemainTime.Minutes, exploreRemainTime), GotoShopEtc);
				} else {
					Global.Instance._searchReportDataManager.Clear();
					PopupSearchReport popupSearchReport = PopupManager.Instance.Show<PopupSearchReport>(PopupManager.PopupType.SearchReport, Define.PopupAnimation.Open, true);
					popupSearchReport.InitPopup();
				}
			}
		} else if (btn.gameObject.name.Equals("DailyLoginEvent")) {

			PopupDailyLoginEvent popupDailyLoginEvent = PopupManager.Instance.Show<PopupDailyLoginEvent>(PopupManager.PopupType.DailyLoginEvent, Define.PopupAnimation.Open, true);
			popupDailyLoginEvent.InitPopup();
		} else if (btn.gameObject.name.Equals("DevelopTest")) {
			PopupDevelopTest popupDevelopTest = PopupManager.Instance.Show<PopupDevelopTest>(PopupManager.PopupType.DevelopTest, Define.PopupAnimation.Open, true);
			popupDevelopTest.InitPopup();
		} else if (btn.gameObject.name.Equals("BoxEvent")) {
			PopupEventBox popupEventBox = PopupManager.Instance.Show<PopupEventBox>(PopupManager.PopupType.EventBox, Define.PopupAnimation.Open, true);
			popupEventBox.InitPopup(_checkBoxEventTime);
		} else if (btn.gameObject.name.Equals("MonsterReport")) {
			PopupMonsterReport popupMonsterReport = PopupManager.Instance.Show<PopupMonsterReport>(PopupManager.PopupType.MonsterReport, Define.PopupAnimation.Open, true);
			popupMonsterReport.InitPopup();
		} else if(btn.gameObject.name.Equals("Help")) {
			string linkGuide = TableManager.Instance.GetGameConfig("LINK_GUIDE");
			PopupUniWebView popup = PopupManager.Instance.Show<PopupUniWebView>(PopupManager.PopupType.WebView, Define.PopupAnimation.None, true);
			popup.InitPopup(linkGuide, null);
		} else if(btn.gameObject.name.Equals("GuildMenu")) {
			WWWGetGuildId www = WebConnector.Instance.Add<WWWGetGuildId>();
			www._inputParam._isOpenGuild = true;
			www._reqButton = btn;
			www.Req();
		} else if(btn.gameObject.name.Equals("Agit")) {
			// Points the agit at the player's own guild before loading its scene.
			Global.Instance._GameData._agit._curGuildID = Global.Instance._GameData._guildId;
			SceneDirector.ChangeScene("GuildAgit", SceneDirector.LoadingType.Normal);
		} else if(btn.gameObject.name.Equals("Normal")) {
			SceneDirector.ChangeScene("Shop", SceneDirector.LoadingType.FadeEffect);
		} else if(btn.gameObject.name.Equals("Special")) {
			// An empty special-shop event list shows a message and keeps the current scene.
			List<DesignShopEventList> specialOpenList = TableManager.Instance.GetShopEventList();
			if(specialOpenList.Count <= 0) {
				InstanceMsg.Instance.AddMsg(59153, InstanceMsg.Position.Top);
				return ;
			}
			SceneDirector.ChangeScene("ShopSpecial", SceneDirector.LoadingType.FadeEffect);
		} else if(btn.gameObject.name.Equals("InviteSacntum")) {
			PopupInviteSanctumList popupIvn = PopupManager.Instance.Show<PopupInviteSanctumList>(PopupManager.PopupType.InviteSanctumList, Define.PopupAnimation.Open, true);
			popupIvn.InitPopup();
		} else if (btn.gameObject.name.Equals("Gatcha")) {
			// Sets flags for the Shop scene to use, with gacha id 0, before loading it.
			Global.Instance._GameData._isGotoGatcha = true;
			Global.Instance._GameData._gachaId = 0;
			SceneDirector.ChangeScene("Shop", SceneDirector.LoadingType.Fade);
		}
	}

	/// <summary>
	/// Refuses with a message when action points are below EXPLOREWORLD_NEEDTICKET or the inventory
	/// is full. Otherwise it shows a wait popup and sends the request; EventFxExpedition is what
	/// closes that wait popup. The button is passed to the request only when one is given.
	/// </summary>
	public void OnExpeditionQuick(UIButton btn = null) {

		// Convert.ToInt32 throws if the config value is not numeric.
		if (Global.Instance._GameData._actionPoint < System.Convert.ToInt32(TableManager.Instance.GetGameConfig("EXPLOREWORLD_NEEDTICKET"))) {
			InstanceMsg.Instance.AddMsg(62201);
			return;
		}

		if (Global.Instance._GameData.isItemFull()) {
			InstanceMsg.Instance.AddMsg(53562);
			return;
		}

		PopupManager.Instance.Show<PopupInteractionWait>(PopupManager.PopupType.InteractionWait, Define.PopupAnimation.None, false);
		WWWExpeditionQuick o = WebConnector.Instance.Add<WWWExpeditionQuick>();
		if (null != btn) {
			o._reqButton = btn;
		}
		o.Req();
	}

	/// <summary>
	/// Callback for the two-button message box: only a button named "Yes" opens the quick shop list
	/// 6, and the box is closed in every case.
	/// </summary>
	public void GotoShopEtc(GameObject popupObj, UIButton btn) {
		if (btn.name.Equals("Yes")) {
			PopupQuickShopList.QuickShop(6);
		}
		MsgBox.Instance.Close(popupObj);
	}

	/// <summary>
	/// During an expedition only the change button is hidden; the other two expedition buttons are
	/// left as they are.
	/// </summary>
	public void UpdateExpeditionQuick() {

		if (Global.Instance._GameData._expeditionInfo._isExpedition) {
			_btnExpeditionChange.SetActive(false);
			return ;
		}

		// The change button appears at or above the MENUOPEN_QUICKVISIT honor index, with its
		// tutorial hint until that tutorial completes. Exactly one of the normal and quick buttons
		// is then shown, according to _isQuickExpedition.
		int honorOpenLevel = int.Parse(TableManager.Instance.GetGameConfig("MENUOPEN_QUICKVISIT"));
		DesignHonor myHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
		if (myHonor._index >= honorOpenLevel) {
			_btnExpeditionChange.SetActive(true);
			_btnExpeditionChange.transform.Find("Tutorial").gameObject.SetActive(!Tutorial.IsTutorialComplete(DesignTutorial.Group.ExpeditionQuick));
		} else {
			_btnExpeditionChange.SetActive(false);
		}

		_btnExpedition.SetActive(!Global.Instance._GameData._isQuickExpedition);
		_btnQuickExpedition.SetActive(Global.Instance._GameData._isQuickExpedition);
	}

	/// <summary>
	/// True plays the "In" animation and false plays "Out"; EndFxExpeditionChange maps those names
	/// back to the mode flag. A second call is a no-op until the first effect ends.
	/// </summary>
	public void ShowFxExpeditionChange(bool IsExpeditionQuick) {
		if (_showFxExpeditionChange)
			return ;

		_showFxExpeditionChange = true;

		UISprite bottomBG = transform.Find("Background").Find("Background").GetComponent<UISprite>();

		GameObject prefab = ResManager.GetObject("FxData/QuickExpedition/", "Prefab_FX_QuickExpedition_Change");
		GameObject obj = NGUITools.AddChild(transform.Find("Background").gameObject, prefab);
		obj.name = "FX_QuickExpedition_Change";
		obj.transform.localPosition = new Vector3(430f, 35.4f, 0);
		_fxExpeditionChange = obj.GetComponent<Spine.Unity.SkeletonAnimation>();
		// The Complete handler is attached before the animation is set, so that completion of this
		// track is caught.
		_fxExpeditionChange.state.Complete += EndFxExpeditionChange;
		_fxExpeditionChange.state.ClearTracks();
		_fxExpeditionChange.state.SetAnimation(0, (IsExpeditionQuick) ? "In" : "Out", false);
		// Sets the effect's render order relative to the bottom background sprite. The secondary
		// effect's renderers below are given 3 instead of 2.
		TargetRenderQChanger changer = obj.GetComponent<TargetRenderQChanger>();
		changer.SetTarget(bottomBG, 2);

		// Both expedition buttons stay hidden until EndFxExpeditionChange restores one of them.
		_btnExpedition.SetActive(false);
		_btnQuickExpedition.SetActive(false);

		// The container is created only on the first swap and reused after that.
		if (null == _fxExpeditionChange1Root) {
			_fxExpeditionChange1Root = NGUITools.AddChild(transform.Find("Background").gameObject);
			_fxExpeditionChange1Root.name = "Root_FX_QuickExpedition_Change1";
		}

		GameObject objectPrefab1 = ResManager.GetObject("FxData/QuickExpedition/", "Prefab_FX_QuickExpedition_Change1");
		GameObject _objMakeFX1 = NGUITools.AddChild(_fxExpeditionChange1Root, objectPrefab1);
		_objMakeFX1.name = "FX_QuickExpedition_Change1";
		_objMakeFX1.transform.localPosition = new Vector3(430f, 35.4f, 0);
		// The secondary effect is not kept in a field; an AnimationSequence playing "FxDestroy" is
		// attached to it instead.
		AnimationSequence com1 = _objMakeFX1.AddComponent<AnimationSequence>();
		com1.PlaySequence("FxDestroy");

		TargetRenderQChanger[] changer1 = _objMakeFX1.GetComponentsInChildren<TargetRenderQChanger>();
		for (int i = 0; i < changer1.Length; ++i) {
			changer1[i].SetTarget(bottomBG, 3);
		}
	}

	/// <summary>
	/// Spine Complete handler, ignored when no swap is in progress. An animation name other than
	/// "In" or "Out" leaves the mode unchanged but still restores the buttons and removes the
	/// effect.
	/// </summary>
	public void EndFxExpeditionChange(Spine.TrackEntry trackEntry) {
		if (!_showFxExpeditionChange)
			return ;

		if (trackEntry.Animation.Name.Equals("In")) {
			Global.Instance._GameData._isQuickExpedition = true;
		} else if (trackEntry.Animation.Name.Equals("Out")) {
			Global.Instance._GameData._isQuickExpedition = false;
		}

		_btnExpedition.SetActive(!Global.Instance._GameData._isQuickExpedition);
		_btnQuickExpedition.SetActive(Global.Instance._GameData._isQuickExpedition);
		DestroyImmediate(_fxExpeditionChange.gameObject);
		_fxExpeditionChange = null;
		_showFxExpeditionChange = false;
	}

	/// <summary>
	/// Turn count held from ShowFxExpedition until the effect's "effect" event hands it to the
	/// report popup and resets it to 0.
	/// </summary>
	private int _expeditionQuickAddTurn = 0;
	private Spine.Unity.SkeletonAnimation _fxExpedition = null;
	/// <summary>
	/// Plays the quick-expedition result effect under this object's parent. The report popup opens
	/// from the animation's "effect" event, not when the effect starts, and the effect object is
	/// destroyed on completion.
	/// </summary>
	public void ShowFxExpedition(int addTurn) {
		_expeditionQuickAddTurn = addTurn;

		GameObject prefab = ResManager.GetObject("FxData/QuickExpedition/", "Prefab_FX_QuickExpedition");
		GameObject obj = NGUITools.AddChild(transform.parent.gameObject, prefab);
		obj.name = "FX_QuickExpedition";
		_fxExpedition = obj.GetComponent<Spine.Unity.SkeletonAnimation>();
		_fxExpedition.state.Complete += EndFxExpedition;
		_fxExpedition.state.Event += EventFxExpedition;
		_fxExpedition.state.ClearTracks();
		_fxExpedition.state.SetAnimation(0, "in", false);
	}

	public void EndFxExpedition(Spine.TrackEntry trackEntry) {
		DestroyImmediate(_fxExpedition.gameObject);
		_fxExpedition = null;
	}

	public void EventFxExpedition(Spine.TrackEntry trackEntry, Spine.Event e) {
		// The "effect" event closes the wait and warning popups and opens the report with the
		// stored turns; "Sound_Key" only plays the sound effect.
		if (e.Data.Name.Equals("effect")) {
			PopupManager.Instance.Close(PopupManager.PopupType.InteractionWait, Define.PopupAnimation.Close);
			PopupManager.Instance.Close(PopupManager.PopupType.ExpeditionQuickWarning, Define.PopupAnimation.Close);
			PopupExpeditionReport popupExpeditionReport = PopupManager.Instance.Show<PopupExpeditionReport>(PopupManager.PopupType.ExpeditionReport, Define.PopupAnimation.Open, true);
			popupExpeditionReport.InitPopup(_expeditionQuickAddTurn);
			_expeditionQuickAddTurn = 0;
		} else if (e.Data.Name.Equals("Sound_Key")) {
			SoundManager.Instance.PlaySE(Sound.SE___QuickExpedition);
		}
	}


	/// <summary>
	/// Callback passed to Tutorial.CheckTutorial; it hides the on-screen hint for whichever group
	/// finished.
	/// </summary>
	private void EndTutorial(DesignTutorial.Group group) {
		if (group == DesignTutorial.Group.SearchReport) {
			_searchReport.transform.Find("Tutorial").gameObject.SetActive(false);
		} else if (group == DesignTutorial.Group.ExpeditionQuick) {
			_btnExpeditionChange.transform.Find("Tutorial").gameObject.SetActive(false);
		}
	}

	private void MissionMessage(UIButton btn) {
		// InitMissionInfo names each icon with its mission group id, so the name is parsed back
		// here; a non-numeric name would throw.
		int missionGroupIdx = int.Parse(btn.gameObject.name);
		GameObject notice = btn.transform.Find("Notice").gameObject;
		// Pressing an icon while its notice shows hides it and records in Option both a seen flag
		// and the current user id, which InitMissionInfo compares when it next builds the icons.
		if(notice.activeInHierarchy) {
			notice.SetActive(false);
			Option.SetOption(Option.OptionType.BeginnerMission, 1);
			Option.SetOption(Option.OptionType.BeginnerMissionUserID, Global.Instance._GameData._userId);
		}

		DesignMissionGroup missionGroup = TableManager.Instance.GetMissionGroup(missionGroupIdx);
		PopupMission popupMission = null;
		// Beginner and Daily groups get their own popup types; every other type uses the generic
		// Mission popup.
		PopupManager.PopupType popupType = PopupManager.PopupType.Mission;
		if(DesignMissionGroup.MissionType.Beginner == missionGroup._type) {
			popupType = PopupManager.PopupType.MissionBeginner;
		} else if(DesignMissionGroup.MissionType.Daily == missionGroup._type) {
			popupType = PopupManager.PopupType.MissionDaily;
		}
		popupMission = PopupManager.Instance.Show<PopupMission>(popupType, Define.PopupAnimation.Open, true);
		popupMission.InitPopup(missionGroupIdx);
	}

	/// <summary>
	/// The Mail New badge lights when any of the three storages' current last index is greater than
	/// the one saved in PlayerPrefs under a key ending in the user id. A missing key reads as "0"
	/// and negatives clamp to 0, so nothing saved and a current index of 4 lights it. This method
	/// only reads the saved values.
	/// </summary>
	public void checkNewStorage() {
		long curNomralIdx, curAuctionIdx, curMasterIdx;
		Global.Instance.GetInventory().getCurrentStorageLastIdx(out curNomralIdx, out curAuctionIdx, out curMasterIdx);

		long nomralIdx = System.Math.Max(0L, System.Convert.ToInt64(PlayerPrefs.GetString("nomralStorageLastIdx" + Global.Instance._GameData._userId.ToString()).Length > 0 ? PlayerPrefs.GetString("nomralStorageLastIdx" + Global.Instance._GameData._userId.ToString()) : "0"));
		long auctionIdx = System.Math.Max(0L, System.Convert.ToInt64(PlayerPrefs.GetString("auctionStorageLastIdx" + Global.Instance._GameData._userId.ToString()).Length > 0 ? PlayerPrefs.GetString("auctionStorageLastIdx" + Global.Instance._GameData._userId.ToString()) : "0"));
		long masterIdx = System.Math.Max(0L, System.Convert.ToInt64(PlayerPrefs.GetString("masterStorageLastIdx" + Global.Instance._GameData._userId.ToString()).Length > 0 ? PlayerPrefs.GetString("masterStorageLastIdx" + Global.Instance._GameData._userId.ToString()) : "0"));

		bool bNew = (curNomralIdx > nomralIdx || curAuctionIdx > auctionIdx || curMasterIdx > masterIdx) ? true : false;
		transform.Find("Background").Find("Menus").Find("Mail").Find("New").gameObject.SetActive(bNew);
	}

	/// <summary>
	/// The same flag drives both the Control button badge and the Industry entry badge.
	/// </summary>
	public void checkNewIndustryPoint() {
		transform.Find("Background").Find("Menus").Find("Control").Find("New").gameObject.SetActive(Global.Instance._GameData._newIndustryPoint);
		transform.Find("Background").Find("SubMenus").Find("Control").Find("Industry").Find("New").gameObject.SetActive(Global.Instance._GameData._newIndustryPoint);
	}

	/// <summary>
	/// The Rumor button shows exactly when a rumor schedule is present.
	/// </summary>
	public void checkRumor() {
		GameObject rumor = transform.Find("Background").Find("Rumor").gameObject;
		if(Global.Instance._GameData._curRumor._rumorSchedule == null) {
			rumor.SetActive(false);
		} else {
			rumor.SetActive(true);
		}
	}

	/// <summary>
	/// Counts dungeon events whose dungeon is in the inventory and whose isEventTime(false) is
	/// true. It shows that count on the sudden-event badge and asks WorldManager to refresh each
	/// affected world. Town state is refreshed only when the count changes.
	/// </summary>
	public void checkSuddenDungeon() {
		List<DungeonEvent> list = new List<DungeonEvent>();
		foreach(DungeonEvent de in Global.Instance._GameData._inventory._dicDungeonEvent.Values) {
			Dungeon dungeon = Global.Instance.GetInventory().GetDungeon(de._dungeonIdx);
			if(dungeon == null)
				continue;

			if(!de.isEventTime(false))
				continue;

			list.Add(de);
		}

		UILabel label = _formSuddenEvent.transform.Find("Label").GetComponent<UILabel>();
		// The label is written only for a positive count.
		if(list.Count > 0) {
			_formSuddenEvent.gameObject.SetActive(Global.Instance._GameData._inventory._dicDungeonEvent.Count > 0);
			label.text = string.Format("{0}", list.Count);
		}

		WorldScene scene = SceneDirector.GetCurScene() as WorldScene;
		if (null != scene) {
			WorldManager mgr = scene.GetWorldManager();
			if (null != mgr) {
				foreach (DungeonEvent data in list) {
					Dungeon dungeon = Global.Instance.GetInventory().GetDungeon(data._dungeonIdx);
					if(dungeon == null)
						continue;
					mgr.UpdateWorldState(dungeon._worldId);
				}
			}
		}

		// Final visibility depends only on there being at least one active event.
		_formSuddenEvent.gameObject.SetActive((list.Count > 0));

		// The first call always refreshes town state, because the stored count starts at -1.
		if (prevActiveDungeonEventCount != list.Count) {
			prevActiveDungeonEventCount = list.Count;
			if (null != scene) {
				WorldManager mgr = scene.GetWorldManager();
				mgr.UpdateTownState();
			}
		}
	}

	/// <summary>
	/// The label uses the remaining span's Hours component when it is above 0, and otherwise its
	/// Minutes clamped at 0. For example, 2h30m shows 2 with one string and 0h45m shows 45 with the
	/// other.
	/// </summary>
	public void checkGeneralStore() {
		GeneralStore gs = Global.Instance._GameData._inventory._generalStore;
		_formGeneralStore.gameObject.SetActive(gs.isEventTime());

		if(_formGeneralStore.gameObject.activeInHierarchy) {
			UILabel label = _formGeneralStore.Find("Label").GetComponent<UILabel>();
			if(gs.getSpanTime().Hours > 0) {
				label.text = string.Format(TableManager.String(62007), gs.getSpanTime().Hours);
			} else {
				label.text = string.Format(TableManager.String(62008), Mathf.Max(0, gs.getSpanTime().Minutes));
			}
		}
	}

	/// <summary>
	/// A group is skipped when it is daily and the player's honor index is below
	/// DAILY_MISSION_HONOR, or when it is not daily and all its rewards are taken. It is also
	/// skipped when its required group (if above 0) is not fully rewarded, or when server time is
	/// outside its start and end. Icons follow the dictionary's enumeration order.
	/// </summary>
	public void InitMissionInfo() {
		Util.RemoveChild(_missionIconRoot, true);

		System.DateTime currentServerTime = System.DateTime.UtcNow.AddHours(9);
		int honorOpenLevel = int.Parse(TableManager.Instance.GetGameConfig("DAILY_MISSION_HONOR"));
		DesignHonor myHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);

		GameObject objPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_MissionIcon");

		GameObject obj = null;
		int listpos = 0;
		UILabel label = null;
		UISprite sprite = null;

		Dictionary<int, DesignMissionGroup> lstMissionGroup = TableManager.Instance.GetMissionGroupList();
		foreach(DesignMissionGroup group in lstMissionGroup.Values) {
			if(DesignMissionGroup.MissionType.Daily == group._type && myHonor._index < honorOpenLevel)
				continue;

			if(DesignMissionGroup.MissionType.Daily != group._type && Global.Instance.GetInventory().CheckAllMissionGroupReward(group._id))
				continue;

			if(0 < group._needMissionComplete && !Global.Instance.GetInventory().CheckAllMissionGroupReward(group._needMissionComplete))
				continue;

			if(group._startTime > currentServerTime || group._endTime < currentServerTime)
				continue;

			obj = NGUITools.AddChild(_missionIconRoot.gameObject, objPrefab);
			obj.name = group._id.ToString();

			// There are four fixed slots, and the break below stops at four icons so listpos never
			// goes past them.
			if(0 == listpos) {
				obj.transform.localPosition = new Vector3(35.0f, 185.0f, 0);
			} else if(1 == listpos) {
				obj.transform.localPosition = new Vector3(106.0f, 193.0f, 0);
			} else if(2 == listpos) {
				obj.transform.localPosition = new Vector3(166.0f, 228.0f, 0);
			} else if(3 == listpos) {
				obj.transform.localPosition = new Vector3(207.0f, 292.0f, 0);
			}

			label = obj.transform.Find("Name").GetComponent<UILabel>();
			label.text = TableManager.String(group._name);

			sprite = obj.GetComponent<UISprite>();
			sprite.atlas = ResManager.GetAtlas(group._buttonFolder, group._buttonAtlas);
			sprite.spriteName = group._buttonImage;

			// The beginner notice shows unless the seen flag is 1 and was saved for the current
			// user. A flag of 1 saved for user 100 still shows the notice to user 200.
			if(group._type == DesignMissionGroup.MissionType.Beginner) {
				int UID = Option.GetOption(Option.OptionType.BeginnerMissionUserID, 0);
				bool bNotice = (Option.GetOption(Option.OptionType.BeginnerMission, 0) == 1) ? true : false;
				if(bNotice && UID != Global.Instance._GameData._userId) {
					bNotice = false;
				}
				if(!bNotice) {
					obj.transform.Find("Notice").gameObject.SetActive(true);
				}
			}

			++listpos;
			if(4 <= listpos)
				break;
		}

		// Routing is set after the icons are created so that each new icon sends its presses to
		// MissionMessage.
		SceneDirector.BuildButtonMessage(_missionIconRoot.gameObject, this, "MissionMessage");

		UpdateMissionIconNew();
	}

	/// <summary>
	/// Each icon child's name is parsed back to its group id, and its New badge follows
	/// CheckMissionGroupReward for that group.
	/// </summary>
	public void UpdateMissionIconNew() {
		int missionGroupIdx = 0;
		Transform child = null;
		for (int i = 0; i < _missionIconRoot.transform.childCount; i++) {
			child = _missionIconRoot.transform.GetChild(i);
			missionGroupIdx = int.Parse(child.name);
			child.Find("New").gameObject.SetActive(Global.Instance.GetInventory().CheckMissionGroupReward(missionGroupIdx));
		}
	}

	/// <summary>
	/// Returns without touching any badge while the union is locked. The Control New badge is also
	/// written by checkNewIndustryPoint, so whichever of the two runs last decides it.
	/// </summary>
	public void UpdateUnionIconNew() {
		int honorOpenLevel = int.Parse(TableManager.Instance.GetGameConfig("MENUOPEN_UNION"));
		DesignHonor openHonor = TableManager.Instance.GetDesignHonor(honorOpenLevel);
		DesignHonor myHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
		if (openHonor != null && myHonor._index < openHonor._index)
			return ;

		Transform findSubMenu = _subMenus.Find("Control");
		Transform findUnion = findSubMenu.Find("Union");

		transform.Find("Background").Find("Menus").Find("Control").Find("New").gameObject.SetActive(Global.Instance._GameData._isEstablishUnion);
		findUnion.Find("New").gameObject.SetActive(Global.Instance._GameData._isEstablishUnion);
	}

	/// <summary>
	/// The NoLeader badge shows when the player has no leader object.
	/// </summary>
	public void UpdateNoLeader() {
		transform.Find("Background").Find("Menus").Find("Friends").Find("NoLeader").gameObject.SetActive((null == Global.Instance._GameData.GetMyLeaderObject));
	}

	public void UpdateNewFriends() {
		transform.Find("Background").Find("Menus").Find("Friends").Find("New").gameObject.SetActive(Global.Instance._friendsManager.isNewFriends(false));
	}

	/// <summary>
	/// Shown only outside an expedition, at or above the MENUOPEN_EXPLOREREPORT honor index, and
	/// with at least one report. For example, 2 completed searches and 1 completed camp show 3, or
	/// 2 when camp reports are checked.
	/// </summary>
	public void UpdateSearchReport() {
		if (null == _searchReport)
			return ;

		if (Global.Instance._GameData._expeditionInfo._isExpedition) {
			_searchReport.SetActive(false);
			return ;
		}

		int honorOpenLevel = int.Parse(TableManager.Instance.GetGameConfig("MENUOPEN_EXPLOREREPORT"));
		DesignHonor myHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
		if (myHonor._index >= honorOpenLevel) {
			int reportCount = Global.Instance.GetInventory().GetSearchCompleteWorldList().Count;
			if (Global.Instance._GameData._isCheckCampReport == false) {
				reportCount += Global.Instance.GetInventory().GetCompleteWorldCampList().Count;
			}
			if(reportCount > 0) {
				_searchReport.SetActive(true);
				UILabel count = _searchReport.transform.Find("ReportCount").GetComponent<UILabel>();
				count.text = reportCount.ToString();

				// Called after SetActive(true) because UpdateSearchReportCount skips a button that
				// is not active.
				UpdateSearchReportCount();

				_searchReport.transform.Find("Tutorial").gameObject.SetActive(!Tutorial.IsTutorialComplete(DesignTutorial.Group.SearchReport));
			} else {
				_searchReport.SetActive(false);
			}
		} else {
			_searchReport.SetActive(false);
		}
	}

	/// <summary>
	/// Shows the explore action points in white, or red at zero or below. Skipped while the button
	/// is not active in the hierarchy.
	/// </summary>
	private void UpdateSearchReportCount() {
		if (null == _searchReport)
			return;

		if (!_searchReport.activeInHierarchy)
			return;

		_searchReportCount.text = Global.Instance._GameData._exploreActionPoint.ToString();
		if (Global.Instance._GameData._exploreActionPoint <= 0) {
			_searchReportCount.color = Color.red;
		} else {
			_searchReportCount.color = Color.white;
		}
	}

	/// <summary>
	/// Hidden during an expedition or without a guild (_guildId 0 or less). Otherwise both notices
	/// follow _facilityDeactiveExist.
	/// </summary>
	public void UpdateAgitNotice() {
		if (null == _agitNotice)
			return ;

		if (Global.Instance._GameData._expeditionInfo._isExpedition) {
			_agitNotice.SetActive(false);
			_agitSubNotice.SetActive(false);
			return ;
		}

		if (0 >= Global.Instance._GameData._guildId) {
			_agitNotice.SetActive(false);
			_agitSubNotice.SetActive(false);
			return ;
		}

		_agitNotice.SetActive(Global.Instance._GameData._agit._facilityDeactiveExist);
		_agitSubNotice.SetActive(Global.Instance._GameData._agit._facilityDeactiveExist);
	}

	public void UpdateFastSearchTutorial() {
		bool clearFastSearchTutorial = Tutorial.IsTutorialComplete(DesignTutorial.Group.FastSearch);

		transform.Find("Background").Find("FastSearch").Find("Tutorial").gameObject.SetActive(!clearFastSearchTutorial);
	}

	/// <summary>
	/// Picks the follow-up hint once the FastSearch tutorial is done, and only for honor index 10
	/// or below. Before that tutorial completes, and above index 10, both hints are hidden.
	/// </summary>
	public void CheckFastSearchAfterTutorial() {
		bool clearFastSearchTutorial = Tutorial.IsTutorialComplete(DesignTutorial.Group.FastSearch);
		if (!clearFastSearchTutorial) {
			_fastSearchTutorial2.SetActive(false);
			_expeditionTutorial2.SetActive(false);
			return ;
		}

		DesignHonor honor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
		if (null == honor)
			return ;

		if (honor._index <= 10) {
			List<BaseObject> list = new List<BaseObject>();
			list.AddRange(Global.Instance.GetInventory().getCharacterList(Inventory.CharacterListSort.Search));
			// Runs backwards so that removing items during the loop does not skip any. This drops
			// deployed and exploring characters.
			for (int i = list.Count - 1; i >= 0; i --) {
				BaseObject obj = list[i];

				if (Global.Instance._GameData._inventory.isCharacterDeploy(obj._idx, 0, 0, 0, 0, true)) {
					list.Remove(obj);
					continue;
				}

				if (Global.Instance._GameData._inventory.isCharacterExplore(obj._idx)) {
					list.Remove(obj);
					continue;
				}
			}
			// Loops over a copy so that removal is allowed; only characters whose job type is 2
			// remain.
			foreach (BaseObject obj in new List<BaseObject> (list)) {
				DesignCharacter design = TableManager.Instance.GetDesignCharacter(obj._designId);
				DesignCharacterJob job = TableManager.Instance.GetDesignCharacterJob(design._job);
				if (job._type != 2) {
					list.Remove(obj);
				}
			}

			int viewCharCount = list.Count;
			int viewCampCount = Global.Instance.GetInventory().GetSearchWorldCount();
			int maxCampCount = Global.Instance.GetInventory().GetMaxSearchWorldCount();

			int availMapCount = 0;

			// Outside a WorldScene neither hint is changed.
			WorldScene scene = SceneDirector.GetCurScene() as WorldScene;
			if (null != scene) {
				World world = null;
				DesignWorld design = null;

				List<int> compWorldList = scene.GetWorldManager().GetCompWorldList();
				foreach (int worldIdx in compWorldList) {
					// World 1 is never counted. An owned world counts only when no character is
					// assigned to it; an unowned one counts when it can be searched and is not
					// monster-defense.
					if (worldIdx == 1)
						continue;

					world = Global.Instance.GetInventory().GetWorld(worldIdx);
					design = TableManager.Instance.GetWorld(worldIdx);

					if (null != world) {
						if (0 < world._charIdx)
							continue;

						++ availMapCount;
					} else if (Global.Instance.GetInventory().PossibleSearchWorld(worldIdx)) {
						if (design.IsMonsterDefense())
							continue;

						++ availMapCount;
					}
				}

				// With idle characters, exactly one hint shows. Fast search shows when a map is
				// free and camps are below the maximum; otherwise the expedition hint shows. For
				// example, 2 characters, 3 free maps and 4 of 5 camps show fast search. With no
				// idle characters, only the expedition hint shows.
				if (0 < viewCharCount) {
					if (0 < availMapCount && viewCampCount < maxCampCount) {
						_fastSearchTutorial2.SetActive(true);
					} else {
						_fastSearchTutorial2.SetActive(false);
					}

					if (0 == availMapCount || viewCampCount >= maxCampCount) {
						_expeditionTutorial2.SetActive(true);
					} else {
						_expeditionTutorial2.SetActive(false);
					}
				} else {
					_fastSearchTutorial2.SetActive(false);
					_expeditionTutorial2.SetActive(true);
				}
			}
		} else {
			_fastSearchTutorial2.SetActive(false);
			_expeditionTutorial2.SetActive(false);
		}
	}

	/// <summary>
	/// The badge lights when any free gacha group with a nonzero cooldown has no recorded purchase,
	/// or was last bought at least the union-adjusted cooldown seconds ago. For example, a cooldown
	/// of 3600 and a purchase 3700 seconds ago lights it.
	/// </summary>
	private void UpdateCharacterGachaFree() {

		bool gachaFree = false;
		System.DateTime currentServerTime = System.DateTime.UtcNow.AddHours (9);

		List<GachaGroup> list = Global.Instance._gachaManager.GetFreeGachaList();
		if (null != list) {
			GetGachaCharacterFreeTimeParamOutputData buyTime = null;
			foreach (GachaGroup data in list) {
				if (data._freeSaleCoolTime == 0)
					continue;

				buyTime = Global.Instance.GetInventory().GetCharacterGachaFreeTime (data._idx);

				if (null == buyTime) {
					gachaFree = true;
					break;
				}

				// The stored purchase time is milliseconds added to 1970-01-01. It is compared
				// with the UTC-plus-nine clock used elsewhere in this class.
				System.DateTime buyDateTime = new System.DateTime (1970, 1, 1).AddMilliseconds (buyTime._buyTime);
				System.TimeSpan sp = currentServerTime - buyDateTime;

				int freeCooltime = data._freeSaleCoolTime;
				freeCooltime = UnionManager.CalcUnionValue(freeCooltime, DesignUnionLevel.FunctionType.Free_Gacha_Time, 0);

				if (sp.TotalSeconds >= freeCooltime) {
					gachaFree = true;
					break;
				}
			}
		}

		_characterGachaFree.SetActive (gachaFree);
	}

	/// <summary>
	/// Forwards to GoogleInfo only when it exists and is active in the hierarchy.
	/// </summary>
	public void refreshPlatformUI()
	{
		if(null == _googleInfo)
			return ;

		if(false == _googleInfo.gameObject.activeInHierarchy)
			return ;

		_googleInfo.refreshUI();
	}

	/// <summary>
	/// Same guard as refreshPlatformUI before the response is handed on.
	/// </summary>
	public void IntergrationAck(IntergrationParamOutput response) {
		if (null == _googleInfo)
			return ;

		if(false == _googleInfo.gameObject.activeInHierarchy)
			return ;

		_googleInfo.IntergrationAck(response);
	}

	/// <summary>
	/// Closes every popup and plays the ranking-open effect on the Pvp button. EndPVPOpen runs once
	/// that sequence ends.
	/// </summary>
	public void ShowPVPOpen() {
		PopupManager.Instance.SetCloseAllPopup();
		GameObject prefab = ResManager.GetObject("FxData/", "Prefab_FX_RankingOpen");
		GameObject obj = NGUITools.AddChild(transform.Find("Background").Find("Pvp").gameObject, prefab);
		obj.name = "PVPOpenEffect";
		AnimationSequence effect = obj.AddComponent<AnimationSequence>();
		effect.PlaySequence("Ani_FX_RankingOpen", EndPVPOpen);
	}

	/// <summary>
	/// If CheckTutorial returns false, the next queued effect starts at once. Otherwise it starts
	/// from EndEffectTutorial after the tutorial.
	/// </summary>
	private void EndPVPOpen(GameObject obj) {
		if (!Tutorial.CheckTutorial(DesignTutorial.Group.PVP_Open, EndEffectTutorial)) {
			WorldScene.NextShowEffect();
		}
	}

	private void EndEffectTutorial(DesignTutorial.Group group) {
		WorldScene.NextShowEffect();
	}

	public void UpdateLoginEvent() {
		if (Global.Instance._GameData._expeditionInfo._isExpedition)
			return ;

		// The button is hidden when no login event row matches the inventory's id, or when the
		// event is complete; otherwise it shows with the event's name.
		DesignLoginEvent curEvent = TableManager.Instance.GetLoginEvent(Global.Instance.GetInventory()._loginEventID);

		GameObject dailyLoginEvent = transform.Find("Background").Find("DailyLoginEvent").gameObject;

		if (curEvent == null) {

			dailyLoginEvent.SetActive(false);

		} else {

			if (Global.Instance.GetInventory().CheckLoginEventComplete() == true) {
				dailyLoginEvent.SetActive(false);
				// Returning here skips UpdateLoginEventNew, so the badge inside the hidden button
				// keeps its state.
				return;
			}

			dailyLoginEvent.SetActive(true);
			UILabel label = dailyLoginEvent.transform.Find("Name").GetComponent<UILabel>();
			label.text = TableManager.String(curEvent._buttonName);
		}

		UpdateLoginEventNew();
	}

	public void UpdateLoginEventNew() {
		if (Global.Instance._GameData._expeditionInfo._isExpedition)
			return;

		GameObject _new = transform.Find("Background").Find("DailyLoginEvent").Find("New").gameObject;

		_new.SetActive(Global.Instance.GetInventory().CheckLoginEventReward());
	}

	/// <summary>
	/// Uses the same lock rule as the Industry entry, with MENUOPEN_UNION and an extra static
	/// label.
	/// </summary>
	private void CheckOpenMenuUnion(Transform findSubMenu) {
		Transform lockInfo = findSubMenu.Find("Union").Find("Lock");
		int honorOpenLevel = int.Parse(TableManager.Instance.GetGameConfig("MENUOPEN_UNION"));
		DesignHonor openHonor = TableManager.Instance.GetDesignHonor(honorOpenLevel);
		DesignHonor myHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
		if (openHonor == null) {
			lockInfo.gameObject.SetActive(false);
		} else {
			UILabel lockHonorLabel = lockInfo.Find("Label").GetComponent<UILabel>();
			lockHonorLabel.text = string.Format(TableManager.String(50046), string.Format("{0} {1}", TableManager.String(openHonor._name), TableManager.String(openHonor._subName)));
			UILabel lockHonorStaticLabel = lockInfo.Find("StaticLabel").GetComponent<UILabel>();
			lockHonorStaticLabel.text = string.Format(TableManager.String(50038));
			lockInfo.gameObject.SetActive((myHonor._index < openHonor._index));
		}
		findSubMenu.Find("Union").Find("Label").gameObject.SetActive(!lockInfo.gameObject.activeSelf);
	}


	/// <summary>
	/// Public flag written by CalcDungeonState and read on every Update pass by UpdateDungeonState.
	/// </summary>
	public bool isDungeonStateNoGood = false;
	/// <summary>
	/// True when any dungeon's state row index is not 5. An empty dungeon list leaves it false.
	/// </summary>
	public void CalcDungeonState() {
		isDungeonStateNoGood = false;
		List<Dungeon> dungeons = Global.Instance.GetInventory().getDungeonList();
		foreach(Dungeon dungeon in dungeons) {
			DesignDungeonState curState = dungeon.GetDungeonState ();
			if(curState._index != 5) {
				isDungeonStateNoGood = true;
			}
		}
	}
	/// <summary>
	/// Both the main-menu and sub-menu warning badges follow the cached flag.
	/// </summary>
	public void UpdateDungeonState() {
		if (null == _dungeonNoGoodMenu || null == _dungeonNoGoodSubMenu)
			return ;
		if(isDungeonStateNoGood) {
			_dungeonNoGoodMenu.SetActive(true);
			_dungeonNoGoodSubMenu.SetActive(true);
		} else {
			_dungeonNoGoodMenu.SetActive(false);
			_dungeonNoGoodSubMenu.SetActive(false);
		}
	}

	/// <summary>
	/// The event badge on both expedition buttons shows when any of three expedition buffs has a
	/// positive value for the player's honor points. The checks stop at the first positive one.
	/// </summary>
	public void UpdateExpeditionEvent() {
		bool visibleEvent = false;

		if (!visibleEvent) {
			EventBuffUserValue userValue = new EventBuffUserValue() { _honorPoint = Global.Instance._GameData._honorPoint };
			visibleEvent = Global.Instance._eventBuffManager.GetBuffValue(EventBuff.type.down_expedition_gold_price, userValue) > 0 ? true : false;
		}
		if (!visibleEvent) {
			EventBuffUserValue userValue = new EventBuffUserValue() { _honorPoint = Global.Instance._GameData._honorPoint };
			visibleEvent = Global.Instance._eventBuffManager.GetBuffValue(EventBuff.type.up_expedition_reward_amount, userValue) > 0 ? true : false;
		}
		if (!visibleEvent) {
			EventBuffUserValue userValue = new EventBuffUserValue() { _honorPoint = Global.Instance._GameData._honorPoint };
			visibleEvent = Global.Instance._eventBuffManager.GetBuffValue(EventBuff.type.up_expedition_turn_amount, userValue) > 0 ? true : false;
		}

		_QuickExpeditionEventMenu.gameObject.SetActive(visibleEvent);
		_ExpeditionEventMenu.gameObject.SetActive(visibleEvent);
	}

	/// <summary>
	/// Uses the snapshot time from Awake, so the check does not move with the clock while this
	/// object exists.
	/// </summary>
	public void UpdateBoxEvent() {
		if (Global.Instance._GameData._expeditionInfo._isExpedition) {
			_boxEventMenu.SetActive(false);
			return ;
		}

		bool enableEvent = TableManager.Instance.isExistBoxEvent(_checkBoxEventTime);
		_boxEventMenu.SetActive(enableEvent);
	}

	/// <summary>
	/// Hidden during an expedition, or while the sudden-event badge itself is active. Otherwise it
	/// counts worlds with a found non-boss monster that still has time remaining.
	/// </summary>
	public void UpdateMonsterReport() {
		if (null == _monsterReport)
			return ;

		if (Global.Instance._GameData._expeditionInfo._isExpedition) {
			_monsterReport.SetActive(false);
			return ;
		}

		if (null != _formSuddenEvent && _formSuddenEvent.gameObject.activeSelf) {
			_monsterReport.SetActive(false);
			return;
		}

		int curFindCount = 0;
		List<World> lstWorld = Global.Instance.GetInventory().GetWorldList();
		// A world counts only when its boss index is 0 or less, its monster id is nonzero and time
		// remains. For example, worlds with 30 s left, 0 s left, and a found boss give a count of
		// 1.
		foreach (World world in lstWorld) {
			if (0 < world._findBossMonsterIdx)
				continue;
			if (0 == world._findMonsterId)
				continue;
			if (0 < world._findMonsterRemain.TotalSeconds) {
				++ curFindCount;
			}
		}

		if (0 == curFindCount) {
			_monsterReport.SetActive(false);
			return ;
		}

		if (0 < curFindCount) {
			_monsterReport.SetActive(true);
			UILabel count = _monsterReport.transform.Find("Label").GetComponent<UILabel>();
			count.text = string.Format("{0}", curFindCount);
		}
	}

	/// <summary>
	/// Exactly one guild icon shows: search for boss state 1, boss for state 2, and normal for any
	/// other state or when the player has no guild. Both reward badges follow _isNewBossReward.
	/// </summary>
	public void UpdateBossIcon() {
		GameObject normalIcon = transform.Find("Background").Find("Menus").Find("Guild").Find("NormalIcon").gameObject;
		GameObject searchIcon = transform.Find("Background").Find("Menus").Find("Guild").Find("SearchIcon").gameObject;
		GameObject bossIcon = transform.Find("Background").Find("Menus").Find("Guild").Find("BossIcon").gameObject;
		normalIcon.SetActive(false);
		searchIcon.SetActive(false);
		bossIcon.SetActive(false);
		if (0 < Global.Instance._GameData._guildId) {
			if(Global.Instance._GameData._newBossSchedule._state == 1) {
				searchIcon.SetActive(true);
			} else if(Global.Instance._GameData._newBossSchedule._state == 2) {
				bossIcon.SetActive(true);
			} else {
				normalIcon.SetActive(true);
			}
		} else {
			normalIcon.SetActive(true);
		}
		_newBossReward.SetActive(Global.Instance._GameData._isNewBossReward);
		_subNewBossReward.SetActive(Global.Instance._GameData._isNewBossReward);
	}

	public void UpdateEventEssenceRequest() {
		GameObject obj = transform.Find("Background").Find("InviteSacntum").gameObject;
		// The button shows only when INVITE_SANCTUM_ON parses to a nonzero integer.
		bool ivnSanctumOn = (int.Parse(TableManager.GameConfig("INVITE_SANCTUM_ON")) != 0) ? true : false;
		if(!ivnSanctumOn) {
			obj.SetActive(false);
			return ;
		}
		obj.SetActive(true);

		GameObject new_rewardTime = obj.transform.Find("New").gameObject;
		GameObject new_rewardEssence = obj.transform.Find("Reward").gameObject;
		if(Global.Instance._GameData._eventEssenceInviteRequestList.Count > 0) {
			bool new_TimeFlag = false;
			bool new_EssenceFlag = false;
			bool nowBlock = false;
			System.DateTime currentServerTime = System.DateTime.UtcNow.AddHours(9);
			foreach(EventEssenceRequestData requestData in Global.Instance._GameData._eventEssenceInviteRequestList.Values) {
				// A request is ignored when its block time has passed and it has no other user (id
				// 0 or less).
				if(currentServerTime > requestData._blockTime &&
				   requestData._otherUserId <= 0) {
					continue;
				}
				
				// Once any request is still inside its block time, nowBlock stays true for the
				// rest of the loop. Later requests then skip the time-flag branch and go to the
				// essence check.
				if(currentServerTime <= requestData._blockTime) {
					nowBlock = true;
				}
				// An unaccepted request outside any block raises the time badge. Otherwise the
				// essence badge rises when this user's entry in the matching essence data has
				// _getEssence above 0.
				if(!requestData._isAccept && !nowBlock) {
					new_TimeFlag = true;
				} else {
					NewEssenceData essenceData = Global.Instance._GameData.FindEventEssenceInviteRequestData(requestData._eseenceIdx);
					if(null != essenceData) {
						NewEssenceUser essenceUser = essenceData.GetEventEssenceUser(Global.Instance._GameData._userId);
						if(null != essenceUser && essenceUser._getEssence > 0) {
							new_EssenceFlag = true;
						}
					}
				}
				// Stops early once both badges are known to be on.
				if(new_TimeFlag && new_EssenceFlag) {
					break;
				}
			}

			new_rewardTime.SetActive(new_TimeFlag);
			new_rewardEssence.SetActive(new_EssenceFlag);
		} else {
			new_rewardTime.SetActive(false);
			new_rewardEssence.SetActive(false);
		}
	}
}
