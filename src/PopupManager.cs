/*
 * Opens, layers and closes the game's NGUI popup windows, and keeps at most one open popup per
 * PopupType in _list. A singleton is created lazily under the scene's "Root" object; it builds a
 * shared 1x1 background texture and preloads three animation clips. Show loads a prefab by name
 * from several resource folders and can wrap it in a parent that holds a full-screen collider and
 * a dimmed background. It gives the popup a panel depth above the popups already open, wires its
 * buttons and registers it by type. Close unregisters the popup at once and destroys it either
 * immediately or when a close animation ends, then schedules an unload of unused assets.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PopupManager : MonoBehaviour
{
	/// <summary>
	/// Keys for _list and the source of prefab names: GetPopupPrefab loads "Prefab_Popup_" plus the
	/// member name, so renaming a member changes which prefab is loaded. Max is what GetPopupType
	/// returns for an object that is not registered.
	/// </summary>
	public enum PopupType
	{
		None					  = 0,
		LicenceAgreement			= 1,
		NameInput					= 2,
		Option					   = 3,/* 옵션 */
		Search					   = 4, /* 탐색 */
		SearchDropInfo              = 5, /* 탐색 지도에 표시되는 마법구슬 정보 */
		SearchCharacter			 = 6, /* 탐색-용병 목록 */
		FastSearch				  = 7, /* 빠른 탐색 */
		SearchInfo				  = 8, /* 탐색 정보 표시 */
		SearchResult                = 9, /* 탐색 종료 */
		FindMonster                 = 10,
		SearchSpeedUp               = 11,
		SearchReport                = 12,
		CharacterInfo               = 13, /* 용병-상세정보 */
		CharacterUpgrade            = 14, /* 캐릭터 강화(올리기) */
		CharacterPromotion          = 15, /* 캐릭터 승급 */
		CharacterCombine            = 16, /* 캐릭터 합성 */
		CharacterGachaResult        = 17, /* 캐릭터 획득 */
		Character10GachaResult      = 18, /* 캐릭터 10연차 결과 */
		CharacterGet                = 19,
		CharacterGetFx              = 20,
		CharacterSell               = 21,
		CharacterSellConfirm        = 22,
		CharacterChooseGet          = 23,
		CharacterEnchantItem        = 24, /* 용병 장비 상세 */
		Monster                     = 25, /* 응삼이 */
		MonsterGet                  = 26,
		MonsterGet_Ads              = 27,
		MonsterChooseGet            = 28,
		Dungeon                     = 29, /* 던전 */
		DungeonManage               = 30, /* 던전 관리 */
		DungeonCharacter            = 31, /* 던전 용병 */
		DungeonMonster              = 32,
		DungeonOccupy               = 33, /* 던전 점령 */
		DungeonLevelUp              = 34, /* 던전 업그레이드 */
		DungeonDelete               = 35, /* 던전 소멸 */
		DungeonRemodel              = 36, /* 던전 개조 */
		DungeonVisitorInfo          = 37, /* 방문자 정보 */
		DungeonDestroy              = 38, /* 던전 파괴 */
		DungeonDestroyReward        = 39, /* 던전 전투 상세 / 토벌정보 */
		DungeonFortress				= 40, /* 요새 */
		DungeonFortressOccupy		= 41, /* 요새 점령 */
		TownLevelUp                 = 42, /* 건물건설 */
		Facility		            = 43, /* 시설 */
		Facility2		            = 44,
		Pub                         = 45,
		PubAllGet                   = 46,
		Report                      = 47,
		ItemDivide                  = 48,
		ItemEquip                   = 49,
		ItemInfo                    = 50,
		ItemSell                    = 51,
		ItemUpgrade                 = 52,
		ItemEnchant_MsgBox          = 53,
		ItemUpgrade_Select          = 54,
		ItemChooseGet               = 55,
		Battle                      = 56,
		BattleStart                 = 57,
		BattleResult                = 58,
		BattleResult_DamageMeter    = 59,
		BuySell						= 60, /* 구입/판매 선택 창 */
		Mail						= 61, /* 우편 */
		MailGet						= 62, /* 우편 아이템 얻기 */
		MailGetAll					= 63, /* 우편 아이템 모두 얻기 */
		Auction						= 64,
		AuctionGrade                = 65,
		AuctionFilter               = 66,
		AuctionEquipFilter          = 67,
		AuctionSell                 = 68,
		Rumor                       = 69,
		Pvp                         = 70,
		PvpGradeInfo                = 71,
		PvpRanking                  = 72,
		PvpReady                    = 73,
		PvpReward                   = 74,
		PvpSearching                = 75,
		PvpPartyChange              = 76,
		PvpRecord                   = 77,
		PvpRecordParty              = 78,
		PvpAuto                     = 79,
		LevelUp                     = 80,
		RankUp                      = 81,
		Shop                        = 82, /* 왕국상점 */
		ShopSpecial                 = 83, /* 보석상점 */
		ShopConfirm                 = 84, /* 구매확인 다이얼로그 */
		ShopPackageConfirm          = 85, /* 패키지상품 구매확인 다이얼로그 */
		ShopGatchaConfirm           = 86, /* 보석상점 가챠 구매확인 다이얼로그 */
		ShopMonthlyConfirm          = 87, /* 월간금액 초과구매 경고창 */
		QuickShopList               = 88, /* 싸게팔기 */
		ShopGatcha                  = 89, /* 보석상점 길드원가챠 */
		Guild						= 90, /* 길드 */
		GuildCreate                 = 91,
		GuildDetail                 = 92,
		GuildNation                 = 93,
		GuildNewMember              = 94,
		GuildSearch                 = 95,
		GuildRanking                = 96,
		GuildVote                   = 97,
		GuildBoss_BattleResult_DamageMeter  = 98,
		GuildBoss_CurrentReward             = 99,
		GuildBoss_Reward                    = 100,
		GuildBossHistory                    = 101,
		GuildBossKill_New              	    = 102,
		GuildBossRanking                    = 103,
		GuildRagePoint                      = 104,
		DungeonEvent_Attacked       = 105, /* 원소침공 (타인 보유 원소궁전을 보았을때) */
		DungeonEvent_Collapse       = 106, /* 원소붕괴 */
		DungeonEvent_Strike         = 107, /* 원소습격 */
		FX_DungeonEvent_Attacked    = 108,
		FX_DungeonEvent_Collapse    = 109,
		FX_DungeonEvent_Strike      = 110,
		FX_GeneralStore_Appear      = 111,
		FX_Industry_Complete        = 112,
		FX_Item_Crafting            = 113,
		FX_Scroll_Crafting          = 114,
		FX_Monster_Closeness        = 115,
		FX_CharacterEnchant         = 116,
		Fx_Expedition_Nametag       = 117,
		FX_ItemEnchant              = 118,
		FX_Special_Dungeon          = 119,
		FX_Fallen_Dungeon           = 120,
		FX_CharacterEnchant1        = 121,
		Industry                    = 122, /* 장인 (보조 장비 제작) */
		IndustryDetail              = 123, /* 장인 (보조 장비 제작) */
		IndustryReset               = 124, /* 장인 (보조 장비 제작) */
		GeneralStore                = 125, /* 잡화상점 */
		Expedition                  = 126,
		ExpeditionBattleResult      = 127,
		ExpeditionDungeon           = 128,
		ExpeditionDungeonList       = 129,
		Guide                       = 130,
		DevelopBattle               = 131,
		DevelopBattle8              = 132,
		Menu                        = 133, /* 우측 메뉴 */
		BookDungeon                 = 134, /* 도감 원소궁전(던전) */
		BookDungeonDrop             = 135, /* 도감 원소궁전 드롭몬스터 */
		BookDungeonLevelUp          = 136, /* 도감 원소궁전 레벨업 */
		BookItem                    = 137, /* 도감 아이템 */
		BookMonster                 = 138, /* 도감 몬스터 */
		BookMonsterDetail           = 139, /* 도감 몬스터 상세 */
		BookMonsterDrop             = 140, /* 도감 몬스터 드롭 */
		BookCharacter               = 141, /* 도감 캐릭터 */
		BookCharacterDetail         = 142, /* 도감 캐릭터 상세 */
		BookFortress                = 143, /* 요새 */
		PvpGetReward				= 144, /* pvp 보상 획득 */
		FacilityInfo                = 145, /* 시설 정보 */
		FacilityInfo_Special        = 146, /* 특수 시설 정보 */
		FacilityUpgrade             = 147, /* 시설 업그레이드 */
		FacilityShop                = 148, /* 시설 상점 */
		TownCharacter               = 149, /* 마을 동료 보기 */
		TownStatInfo                = 150, /* 마을 스탯 보기 */
		FX_FacilityUpgrade          = 151, /* 시설 업그레이드 연출 */
		FX_FacilityBuild_Complete   = 152,
		FX_FacilityDemolish         = 153,
		FX_SkillEnchant             = 154,
		CheckNet                    = 155, /* 네트워크 연결 체크 */
		Lock                        = 156,	/* 캐릭터 이동 불가능 */
		IncomeRanking               = 157,
		Friends                     = 158,
		FriendsFilter               = 159,
		Mission                     = 160,
		MissionBeginner             = 161,
		MissionDaily                = 162,
		MissionRewardGet            = 163,
		DeleteObjectConfirm         = 164,
		Enchant                     = 165,
		EnchantSkill                = 166,
		Supplier                    = 167,
		SupplierOccupy              = 168,
		SupplierCharacter           = 169,
		SupplierDefenseParty        = 170,
		SupplierFuel                = 171,
		SupplierFuelConfirm         = 172,
		SupplierBuff                = 173,
		SupplierGet                 = 174,
		SupplierManage              = 175,
		SupplierShieldShop          = 176,
		FX_SupplierDefense 			= 177,
		SupplierOld                 = 178,
		GamePause                   = 179,
		WebView                     = 180,	// 일반 웹뷰
		WebView_Start               = 181,	// 시작시 웹뷰
		TutorialRewardGet			= 182,
		PlatformLogin               = 183,
		DevelopTest                 = 184,
		DevelopTestInput            = 185,
		DevelopLordTestInput        = 186,
		DimensionFail               = 187,
		DimensionRewardGet          = 188,
		DimensionTower_AutoCount    = 189,
		DimensionTower_AutoEnd      = 190,
		DimensionTowerAuto          = 191,
		DimensionTower_SkipReward   = 192,
		DimensionTowerSeasonInfo    = 193,
		InteractionWait				= 194, /* 상호작용 중일때 연출 */
		DailyLoginEvent             = 195, /* 출석부 화면 */
		DailyLoginEventGetReward    = 196, /* 출석부 보상 화면 */
		Union                       = 197,
		UnionDetail                 = 198,
		UnionMake                   = 199,
		FX_UnionInvest_Complete     = 200,
		FX_UnionEstablish_Complete  = 201,
		FX_Search_Loading           = 202,
		DimensionCubeBattle         = 203,
		DimensionCubeReward         = 204,
		DimensionCubeDropInfo       = 205,
		CampShop                    = 206,
		CampCharacter               = 207,
		CampInfo                    = 208,
		CampUpgrade                 = 209,
		CampReport                  = 210,
		FX_CampConstruct            = 211,
		FX_CampUpgrade              = 212,
		FX_CampDemolish             = 213,
		BattleStatToolTip           = 214,
		Input                       = 215,
		LevelRanking                = 216,
		ExpeditionAgainWarning      = 217, /* 다시도전 경고창 */
		ExpeditionQuickWarning      = 218, /* 빠른전투 진행하지않고 다음으로 경고창 */
		ExpeditionReport            = 219,
		FX_QuickExpedition          = 220, /* 빠른전투 */
		ExpeditionQuickSetting      = 221, /* 빠른전투 버튼옵션 */
		UsePromotionItem            = 222,
		SimulatorInput              = 223,
		EventBox                    = 224,
		EventBoxReward              = 225,
		SearchReportOption          = 226,
		SearchReportGreeting        = 227,
		HonorVestiture              = 228,
		HonorVestiturePromotion     = 229,
		HonorVestitureStuffCharacter = 230,
		HonorVestitureStuffMonster  = 231,
		Fx_HonorVestiture           = 232,
		SearchReportSkipResult      = 233,
		MonsterReport               = 234,
		Fx_Battle_Skip01            = 235,
		Union_New                   = 236,
		Suppressor                  = 237,
		SuppressorCharacter         = 238,
		SuppressorFuel              = 239,
		SuppressorFuelRefund        = 240,
		FX_Suppressor_Demolish      = 241,
		SuppressorUpgrade           = 242,
		Alchemy                     = 243,
		AlchemyFuel                 = 244,
		AlchemySelectItem           = 245,
		AlchemyUpgrade              = 246,
		AlchemyWarning              = 247,
		GuestLogin				  = 248,
		WorldMap					   = 249,
		Fortress					= 250,
		FortressBattleReward		= 251,
		FortressGetMonster			= 252,
		LordInfo					= 253,
		LordLVUP					= 254,
		LordSkillEnchant			= 255,
		OtherWorldBattle			= 256,
		OtherWorldBattle_Boss		= 257,
		OtherWorldRegistration		= 258,
		OtherWorldRegistrationUpgrade= 259,
		OtherWorldReport			= 260,
		OtherWorldTradeCenter		= 261,
		OtherWorldTradeCenterUpgrade= 262,
		WatchHouse					= 263,
		WatchHouseCharacter			= 264,
		WatchHouseUpgrade			= 265,
		FX_Fortress_Neutralization	= 266,
		Sanctum						= 267,
		SanctumJoin                 = 268,
		SacntumCharacter              = 269,
		OtherWorldTown_Keibeon        = 270,
		OtherWorldTown_Winfred        = 271,
		OtherWorldTown_Kordo          = 272,
		GuildAgitEmblemChange         = 273,
		GuildAgitFacility             = 274,
		GuildAgitFacilityCharacter    = 275,
		GuildAgitFacilityConfirm      = 276,
		GuildAgitFacilityShop         = 277,
		GuildAgitLevelUp              = 278,
		GuildAgitOffice               = 279,
		GuildFacilityMaterialSupport  = 280,
		GuildFacilitySupportRanking   = 281,
		GuildAgitBuffList             = 282,
		GuildAgitFuel                 = 283,
		FacilityRewardGet             = 284,
		ShopAgit                      = 285,
		AccountMove                   = 286,
		AccountMoveInput              = 287,
		AccountMovePWInput            = 288,
		DimensionEntrance             = 289,
		BossEncounter                 = 290,
		DimensionProhibitionToolTip   = 291,
		EventSanctum                  = 292,
		EventSanctumJoin              = 293,
		EventSanctumCharacter         = 294,
		BookScenario                  = 295,
		BookScenarioDetail            = 296,
		ShopGatchaProbability         = 297,
		ShopProductProbability        = 298,
		InviteSanctum                 = 299,
		InviteSanctumOccupy           = 300,
		InviteSanctumList             = 301,
		DimensionFragmentInfo         = 302,
		DimensionFragmentBuffBuy      = 303,
		DimensionFragmentCost         = 304,
		HotTimeList                   = 305,
		Character10GachaResultPub     = 306,   /* 용병 10연차 (주점) */
		EventList                     = 307,
		Collection                    = 308, /* 이벤트 */
		CollectionGetReward           = 309, /* 이벤트 */
		TitleNameSetting              = 310, /* 칭호 장착 */
		TitleNameGetInfo              = 311, /* 칭호 정보 */
		Expedition2                   = 312,
		GuildBoss                     = 313,
		GuildBossRecord               = 314,
		GuildChat                     = 315,
		Max,
	}

	/// <summary>
	/// Depth given to a popup when nothing is open. GetNextPopupDepth steps 50 above the highest
	/// open popup, and ForcePopupDepth places fixed layers at offsets from this value.
	/// </summary>
	private const int BaseDepth = 5000;

	private static PopupManager _instance = null;
	public static PopupManager Instance
	{
		get
		{
			// Created on first access. This needs a GameObject named "Root" in the active scene.
			// The new child gets this component and is initialised before it is returned, so the
			// clips and background texture exist before any Show call.
			if (_instance == null)
			{
				GameObject popupRoot = NGUITools.AddChild(GameObject.Find("Root"));
				popupRoot.name = "PopupRoot";
				_instance = popupRoot.AddComponent<PopupManager>();
				_instance.InitPopupManager();
			}

			return _instance;
		}
	}

	/// <summary>
	/// One 1x1 Alpha8 texture shared by every dim background; each background widget tints it black
	/// and sets its own alpha.
	/// </summary>
	private Texture2D	_backgroundTexture	= null;

	/// <summary>
	/// Seconds left before a deferred CloseAllPopup; 0 means none is pending.
	/// </summary>
	float	_allCloseTime = 0;

	/// <summary>
	/// Prefabs already loaded, by popup type. Only successful loads are cached, so a type whose
	/// prefab was not found is searched again on the next Show.
	/// </summary>
	public Dictionary<PopupType, GameObject>	_prefabList = new Dictionary<PopupType, GameObject>();
	/// <summary>
	/// Guide prefabs, keyed by prefab name rather than by type, because many guides can share one
	/// prefab.
	/// </summary>
	public Dictionary<string, GameObject>		_guidePrefabList = new Dictionary<string, GameObject>();

	/// <summary>
	/// Indexed by the integer value of Define.PopupAnimation, 0 to 2. SetupPopupAnimation registers
	/// each clip under that enum name.
	/// </summary>
	AnimationClip[]								_animationList = null;

	/// <summary>
	/// Open popups by type. The value is the popup object itself, not its lock parent;
	/// CloseAnimationEnd reaches the parent through transform.parent.
	/// </summary>
	public Dictionary<PopupType, GameObject>	_list = new Dictionary<PopupType, GameObject>();

	/// <summary>
	/// Counts down the deferred close. For example, SetCloseAllPopup sets 0.5; at 60 fps that is
	/// about 30 frames of subtraction, and then CloseAllPopup runs once and the timer is reset to 0
	/// so it does not fire again.
	/// </summary>
	void Update()
	{
		if( _allCloseTime > 0 )
		{
			_allCloseTime -= Time.deltaTime;
			if( _allCloseTime <= 0 )
			{
				_allCloseTime = 0;
				CloseAllPopup();
			}
		}
	}

	/// <summary>
	/// Called only from the Instance getter, right after the component is added.
	/// </summary>
	void InitPopupManager()
	{
		_backgroundTexture = new Texture2D(1, 1, TextureFormat.Alpha8, false, false);
		
		PreLoadPopupAnimation();
	}

	void PreLoadPopupAnimation()
	{
		// Clip names are built from the first three Define.PopupAnimation members (cast from 0, 1,
		// 2), for example "Popup_" plus the name of value 0. A clip that fails to load stays null
		// and SetupPopupAnimation skips it.
		_animationList = new AnimationClip[3];
		for(int i = 0; i < 3; ++i)
		{
			_animationList[i] = ResManager.GetAnimationClip("Common/Animation/", "Popup_" + ((Define.PopupAnimation)i).ToString());
		}
	}

	/// <summary>
	/// Searches Popup/, then Common/, then OtherWorld/Popup/, then GuildAgit/Popup/, and caches the
	/// first hit. For example, PopupType.Mail looks for "Prefab_Popup_Mail" in that order. Returns
	/// null when no folder has it.
	/// </summary>
	GameObject GetPopupPrefab(PopupType popup)
	{
		string popupName = "Prefab_Popup_" + popup.ToString();
		GameObject resultObj = null;

		if (!_prefabList.TryGetValue(popup, out resultObj))
		{
			resultObj = ResManager.GetObject("Popup/", popupName);
			if (resultObj == null)
				resultObj = ResManager.GetObject("Common/", popupName);
			if (resultObj == null)
				resultObj = ResManager.GetObject("OtherWorld/Popup/", popupName);
			if (resultObj == null)
				resultObj = ResManager.GetObject("GuildAgit/Popup/", popupName);

			if (resultObj != null)
				_prefabList.Add(popup, resultObj);
		}

		return resultObj;
	}

	/// <summary>
	/// Uses the shared "Prefab_Popup_GuideText" unless the guide's type is Popup, in which case
	/// guide._popup names the prefab. Only the Popup/ folder is searched. Returns null when the
	/// guide has no design data or the prefab is not found, and nothing is cached in that case.
	/// </summary>
	GameObject GetGuidePopupPrefab(AttachPopupGuide attach)
	{
		string			popupName	= "Prefab_Popup_GuideText";

		DesignGuide guide	= attach.GetDesignGuide();
		if( guide == null )
			return null;
		if(guide._type == DesignGuide.GuideType.Popup)
		{
			popupName = guide._popup;
		}

		GameObject	resultObj = null;
		if(!_guidePrefabList.TryGetValue(popupName, out resultObj))
		{
			resultObj = ResManager.GetObject("Popup/", popupName);
			if( resultObj == null )
				return null;
			_guidePrefabList.Add(popupName, resultObj);
		}

		return resultObj;
	}

	/// <summary>
	/// Opens a popup of the given type with script T attached and returns that script. The order
	/// matters: the depth is fixed before anything is built, the popup panel's depth is set before
	/// SetupInteraction (which offsets child panels from it), and an older popup of the same type
	/// is closed only after the depth is taken. So re-showing a type opens above its predecessor:
	/// with only Mail open at 5000, showing Mail again gives 5050. A locked popup also gets a
	/// parent that blocks clicks underneath. Showing Search chains a second Show for
	/// InteractionWait.
	/// </summary>
	public T Show<T>(PopupType type, Define.PopupAnimation openAnimation = Define.PopupAnimation.Open, bool isLock = true)
		where T : PopupBase
	{
		GameObject		popupParent	= null;
		UIPanel			popupParentPanel = null;

		CheckAnotherPopup(type);

		// Depth강제설정
		int depth = ForcePopupDepth(type);
		// -1 means the type has no fixed layer, so it stacks 50 above the highest normal popup.
		if( depth == -1 )
			depth = GetNextPopupDepth();

		if( isLock )
		{
			// 팝업의 뒤 처리
			popupParent	= NGUITools.AddChild(gameObject);
			popupParent.name = "Popup_" + type.ToString() + "_Parent";
			
			BoxCollider	collider	= popupParent.AddComponent<BoxCollider>();
			// The collider covers 2560x1440 so taps outside the popup land on the parent instead
			// of the UI behind it.
			collider.size	= new Vector3(2560, 1440, 0);
			
			// Add Background
			UITexture background = NGUITools.AddWidget<UITexture>(popupParent, -10);
			background.gameObject.name	= "BackgroundAlpha";
			background.width = 1284;
			background.height = 724;
			background.mainTexture = _instance._backgroundTexture;
			background.type = UIBasicSprite.Type.Sliced;
			background.depth		= -10;
			background.color		= Color.black;
			// Lock popups keep the click-blocking collider but show no dimming. The background is
			// 1284x724 scaled by 2, which is about 2568x1448.
			background.alpha		= type==PopupManager.PopupType.Lock ? 0 : 0.85f;
			
			background.transform.localScale = new Vector3(2,2,1);

			if(type== PopupManager.PopupType.FX_CharacterEnchant1)
			{
				background.alpha = 0f;
			}
			
			// panel
			popupParentPanel = popupParent.GetComponent<UIPanel>();
			if (popupParentPanel == null)
				popupParentPanel = popupParent.AddComponent<UIPanel>();
			
			// One below the popup's own depth, so the dim layer draws directly beneath this popup
			// and above lower popups.
			popupParentPanel.depth = depth - 1;
		}
		else
		{
			popupParent	= gameObject;
		}
		
		// 팝업 프레팹을 찾아 기본 설정을 해준다.
		GameObject			prefab		= GetPopupPrefab(type);
		GameObject			popupObject	= NGUITools.AddChild(popupParent, prefab);
		popupObject.name				= type.ToString();
		// The "PopupLock" tag tells Close and CloseAnimationEnd to remove the BackgroundAlpha
		// sibling and the parent as well.
		popupObject.tag					= isLock ? "PopupLock" : "Untagged";
		UIPanel popupPanel				= popupObject.GetComponent<UIPanel>();
		
		// 팝업 패널 처리..
		T popupInstance	= popupObject.AddComponent<T>();
		popupPanel		= popupObject.GetComponent<UIPanel>();
		if (popupPanel == null)
			popupPanel		= popupObject.AddComponent<UIPanel>();
		
		popupPanel.depth	= depth;

		// 팝업 애니메이션, 상호작용 세팅.
		SetupPopupAnimation(popupObject);
		SetupInteraction(popupInstance, popupObject);

		// 효과음 볼륨 조정
		UpdateSoundVolume( popupObject );

		// 이미 같은 팝업이 있으면 지운다.
		if (_list.ContainsKey(type) )
			Close(_list[type], Define.PopupAnimation.None);

		// 팝업 리스트에 추가.
		_list.Add(type, popupObject);
		// Popups carrying IsEffectPopup skip the open animation here. They also skip the close
		// animation and the close sound in Close.
		bool bEffectPopup = popupObject.GetComponent<IsEffectPopup>() != null ? true : false;

		// 팝업 열기 애니메이션 플레이.
		if (openAnimation != Define.PopupAnimation.None && !bEffectPopup)
			popupInstance.OpenAnimation(openAnimation);
		else
			popupInstance.OpenOpenAnimationAnd();

		// open 팝업화면 로그
		if( type != PopupManager.PopupType.Lock )
		{
			try 
			{
				// Screen name is "scene - popupType", for example "<scene name> - Mail". Lock
				// popups are not logged, and any exception from analytics is swallowed so the
				// popup still opens.
				AnalyticsIntegration.Instance.LogScreen( string.Format("{0} - {1}", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, type.ToString()) );
			}
			catch{}
		}

		// 연동 대기 체크
		CheckIntergrationWait(type);

		ResManager.Instance.CancelUnloadUnusedAssets();
		
		return popupInstance;
	}

	/// <summary>
	/// Guide variant of Show. It always uses the next stacked depth and never a forced one, and it
	/// does not close FastSearch or log analytics. The result is always registered as
	/// PopupType.Guide, so opening a second guide replaces the first. Returns null when
	/// GetGuidePopupPrefab finds no prefab, and in that case nothing is created.
	/// </summary>
	public PopupGuide Show( AttachPopupGuide attach, bool isLock = true )
	{
		GameObject		popupParent	= null;
		UIPanel			popupParentPanel = null;

		GameObject		prefab	= GetGuidePopupPrefab(attach);
		if( prefab == null)
			return null;

		int depth = GetNextPopupDepth();

		if( isLock )
		{
			popupParent	= NGUITools.AddChild(gameObject);
			popupParent.name = "Popup_Guide_Parent";
			
			BoxCollider	collider	= popupParent.AddComponent<BoxCollider>();
			// Sized from Define's screen constants, unlike the fixed 2560x1440 in Show. The
			// background here is not scaled up.
			collider.size	= new Vector3(Define.SCREEN_WIDTH, Define.SCREEN_HEIGHT, 0);

			UITexture	background	= NGUITools.AddWidget<UITexture>(popupParent, -10);
			background.gameObject.name	= "BackgroundAlpha";
			background.width		= 1284;
			background.height		= 724;
			background.mainTexture	= _instance._backgroundTexture;
			background.type			= UIBasicSprite.Type.Sliced;
			background.depth		= -10;
			background.color		= Color.black;
			background.alpha		= 0.85f;

			popupParentPanel				= popupParent.GetComponent<UIPanel>();
			if( popupParentPanel == null )
				popupParentPanel 			= popupParent.AddComponent<UIPanel>();
			
			popupParentPanel.depth = depth - 1;
		}
		else
		{
			popupParent	= gameObject;
		}

		GameObject			popupObject	= NGUITools.AddChild( popupParent, prefab );
		popupObject.name				= "PopupGuide";
		popupObject.tag					= isLock ? "PopupLock" : "Untagged";

		PopupGuide			popup		= popupObject.AddComponent< PopupGuide >();
		popupParentPanel				= popupObject.GetComponent<UIPanel>();
		if( popupParentPanel == null )
			popupParentPanel 			= popupObject.AddComponent<UIPanel>();
		popupParentPanel.depth			= depth;

		// Scroll views, including inactive ones, are reset to their start position before the
		// guide content is filled in.
		UIScrollView[]	scrollViews		= popupObject.GetComponentsInChildren< UIScrollView >(true);
		for( int i = 0; i < scrollViews.Length; ++i )
		{
			scrollViews[i].ResetPosition();
		}

		SetupPopupAnimation( popupObject );
		SetupInteraction( popup, popupObject );

		UpdateSoundVolume( popupObject );
		
		// 이미 같은 팝업이 있으면 지운다.
		if( _list.ContainsKey(PopupType.Guide) )
			Close(	_list[ PopupType.Guide ], Define.PopupAnimation.None );

		_list.Add( PopupType.Guide, popupObject );

		// InitPopup runs after registration and setup, so the guide script sees its buttons
		// already wired.
		popup.InitPopup( attach );
		popup.OpenAnimation(Define.PopupAnimation.Open);

		return popup;
	}

	/// <summary>
	/// Defers CloseAllPopup by 0.5 seconds through Update. Calling it again before the timer ends
	/// restarts the countdown instead of queueing a second close.
	/// </summary>
	public void SetCloseAllPopup()
	{
		_allCloseTime = 0.5f;
	}

	public void CloseAllPopup()
	{
		// Closing removes entries from _list, so the loop walks a copy; removing from the
		// dictionary while enumerating it directly would throw.
		Dictionary<PopupType, GameObject> tempList = new Dictionary<PopupType, GameObject>();
		foreach (KeyValuePair<PopupType, GameObject> item in _list)
			tempList.Add(item.Key, item.Value);

		foreach (KeyValuePair<PopupType, GameObject> item in tempList)
		{
			if(item.Key == PopupType.WebView)
			{
				// Web views are closed through the PopupUniWebView component on the manager's own
				// GameObject rather than through Close. Removing their _list entry is left to that
				// component.
				var webview = gameObject.GetComponent<PopupUniWebView>();
				if(webview != null)
					webview.Close();
			}
			else if(item.Key == PopupType.WebView_Start)
			{
				var webview = gameObject.GetComponent<PopupUniWebViewStart>();
				if(webview != null)
					webview.Close();
			}
			else
			{
				Close(item.Value, Define.PopupAnimation.None);
			}
		}
	}

	/// <summary>
	/// Does nothing when no popup of that type is open, because GetPopup returns null.
	/// </summary>
	public void Close(PopupType popup, Define.PopupAnimation closeAnimation = Define.PopupAnimation.Close)
	{
		Close(GetPopup(popup), closeAnimation);
	}

	/// <summary>
	/// Spine objects are hidden first so they do not linger during the fade. With None, or for
	/// effect popups, the popup is destroyed at once. Otherwise particle systems are removed, the
	/// clip named after the enum value plays, and the dim background is removed immediately while
	/// the popup animates out. The _list entry is removed right away in both paths, so the type
	/// counts as closed, and can be shown again, while the close animation is still playing. An
	/// unregistered object maps to Max, so that Remove has no effect.
	/// </summary>
	public void Close(GameObject popup, Define.PopupAnimation closeAnimation = Define.PopupAnimation.Close)
	{
		if( null == popup )
			return;

		PopupType popupType = GetPopupType(popup);

		bool bEffectPopup = popup.GetComponent<IsEffectPopup>() != null ? true : false;
		ObjectSpine[] spineObjects = popup.GetComponentsInChildren<ObjectSpine>(true);
		foreach(ObjectSpine spineObject in spineObjects)
		{
			spineObject.gameObject.SetActive(false);
		}
		if (closeAnimation == Define.PopupAnimation.None || bEffectPopup)
		{
			CloseAnimationEnd(popup);
		}
		else
		{
			ImmediatelyDestroyEffect( popup );
			AnimationSequence sequenceScript = popup.AddComponent<AnimationSequence>();
			sequenceScript.PlaySequence(closeAnimation.ToString(), new AnimationSequence.AnimationSequenceDelegate(CloseAnimationEnd));

			if( popup.tag.Equals("PopupLock") )
			{
				Transform background = popup.transform.parent.Find("BackgroundAlpha");
				if( null != background )
					DestroyImmediate( background.gameObject );
			}
		}

		_list.Remove(popupType);

		if( !bEffectPopup )
			SoundManager.Instance.PlaySE( Sound.SE___UI_PopupClose );
	}

	/// <summary>
	/// Plays a close clip given by name instead of an enum value. Unlike the other overload, it
	/// always animates, even for effect popups, and leaves spine objects active.
	/// </summary>
	public void Close( GameObject popup, string closeAni )
	{
		if( null == popup )
			return;
		
		bool bEffectPopup = popup.GetComponent<IsEffectPopup>() != null ? true : false;

		ImmediatelyDestroyEffect( popup );
		PopupType popupType	= GetPopupType(popup);
		AnimationSequence sequenceScript = popup.AddComponent<AnimationSequence>();
		sequenceScript.PlaySequence( closeAni, new AnimationSequence.AnimationSequenceDelegate(CloseAnimationEnd));

		if( popup.tag.Equals("PopupLock") )
		{
			DestroyImmediate( popup.transform.parent.Find("BackgroundAlpha").gameObject );
		}

		_list.Remove(popupType);

		if( !bEffectPopup )
			SoundManager.Instance.PlaySE( Sound.SE___UI_PopupClose );
	}

	/// <summary>
	/// Runs immediately or as the AnimationSequence callback. For locked popups it destroys the
	/// parent, which takes the collider and background with it. The asset unload is scheduled 0.2 s
	/// later through Invoke by method name, so UnloadUnusedAssets must keep that name.
	/// </summary>
	private void CloseAnimationEnd(GameObject obj)
	{
		if (obj != null)
		{
			if (obj.tag.Equals("PopupLock"))
				Destroy(obj.transform.parent.gameObject);
			else
				Destroy(obj);
		}

		Invoke("UnloadUnusedAssets", 0.2f);
	}
	
	private void UnloadUnusedAssets()
	{
		ResManager.UnloadUnusedAssets();
	}
	
	/// <summary>
	/// Simulates a back action on the popup whose panel depth is highest. Forced layers count too,
	/// so a CheckNet popup at 200000 wins. Because maxDepth starts at 0, only popups with a
	/// positive depth are considered. It first presses an active button named "Back", then any
	/// button named "Close", by running the button's first onClick delegate. It returns false when
	/// nothing is open, no buttons are found, or neither name matches.
	/// </summary>
	public bool CloseTopPopup()
	{
		if( _list.Count == 0 )
			return false;

		int maxDepth = 0;
		GameObject topPopup = null;
		UIPanel panel = null;
		foreach( KeyValuePair<PopupManager.PopupType, GameObject> item in _list )
		{
			panel = item.Value.GetComponent<UIPanel>();
			if( maxDepth < panel.depth )
			{
				topPopup = item.Value;
				maxDepth = panel.depth;
			}
		}

		if( topPopup != null )
		{
			UIButton[] buttons = topPopup.GetComponentsInChildren<UIButton>();
			if( buttons.Length == 0 )
				return false;

			// 뒤로가기 버튼 체크
			foreach( UIButton button in buttons )
			{
				if( !button.gameObject.activeInHierarchy )
					continue;
				
				if( button.gameObject.name.Equals("Back") )
				{
					button.onClick[0].Execute();
					return true;
				}
			}

			// 알림창 처럼 닫기버튼 체크
			foreach( UIButton button in buttons ) 
			{
				if( button.gameObject.name.Equals("Close") )
				{
					button.onClick[0].Execute();
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Fixed layers, checked in order with the first match winning. CheckNet is 200000.
	/// ExpeditionBattleResult, GamePause and FastSearch are 4000, below normal popups. PvpAuto and
	/// DimensionTowerAuto are 7000, and DimensionTower_AutoEnd is 7001. GuestLogin is 290000, and
	/// WebView, WebView_Start and Lock are 300000. Any other type returns -1.
	/// </summary>
	public int ForcePopupDepth( PopupType type )
	{
		// Depth강제설정
		if( type == PopupType.CheckNet )
			return ( BaseDepth + 195000 );

		if( type == PopupType.ExpeditionBattleResult || type == PopupType.GamePause || type == PopupType.FastSearch )
			return ( BaseDepth - 1000 );

		if( type == PopupType.PvpAuto )
			return ( BaseDepth + 2000 );

		if( type == PopupType.DimensionTowerAuto )
			return ( BaseDepth + 2000 );

		if( type == PopupType.DimensionTower_AutoEnd )
			return ( BaseDepth + 2001 );


		if( type == PopupType.GuestLogin )
			return ( BaseDepth + 285000 );

		if( type == PopupType.WebView || type == PopupType.WebView_Start || type == PopupType.GuestLogin || type == PopupType.Lock )
			return ( BaseDepth + 295000 );
		
		return -1;
	}

	// 팝업 열고나서  체크할 것들..(준비중 팝업처럼)
	void	CheckIntergrationWait( PopupType type )
	{
		if(type == PopupType.Search){
			PopupInteractionWait popup = Instance.Show<PopupInteractionWait>( PopupType.InteractionWait, Define.PopupAnimation.None, false );
			popup.InitPopup( 0.5f );
		}
	}

	/// <summary>
	/// With nothing open it returns 5000. Otherwise it takes the highest depth among normal popups
	/// and adds 50. For example, with Mail at 5000 and Shop at 5050 it returns 5100. Popups at
	/// forced depths are skipped so they cannot push normal stacking up; if only those are open,
	/// maxDepth stays 4950 and the result is 5000.
	/// </summary>
	public int GetNextPopupDepth()
	{
		if (_list.Count == 0)
			return BaseDepth;


		int maxDepth = BaseDepth - 50;
		int forceDepth = 0;
		foreach (KeyValuePair<PopupType, GameObject> item in _list)
		{
			
			forceDepth = ForcePopupDepth( item.Key );
			if( forceDepth != -1 )
				continue;

			UIPanel panel = item.Value.GetComponent<UIPanel>();
			if (maxDepth < panel.depth)
				maxDepth = panel.depth;
		}

		return maxDepth + 50;
	}

	/// <summary> 특정 팝업을 건너 띄우고 다른 팝업이 열려있는 체크. </summary>
	public bool CheckOpenPopup(PopupType skipPopup = PopupType.None)
	{
		if (skipPopup != PopupType.None && _list.Count == 1)
		{
			return IsOpenPopup(skipPopup) ? false : true;
		}

		return _list.Count >= 1 ? true : false;
	}

	public bool IsOpenPopup(PopupType popup)
	{
		return GetPopup(popup) != null ? true : false;
	}

	public GameObject GetPopup(PopupType popup)
	{
		if (!_list.ContainsKey(popup))
			return null;
		
		return _list[popup];
	}

	/// <summary>
	/// Null when the type is not open or the open popup has no component of type T.
	/// </summary>
	public T GetPopupScript<T>(PopupType type)
		where T : PopupBase
	{
		GameObject popup = GetPopup(type);
		if (popup == null)
			return null;
		return popup.GetComponent<T>();
		
	}

	/// <summary>
	/// Reverse lookup by linear scan of _list. Returns Max for an object that is not registered,
	/// such as a lock parent or one that has already been closed.
	/// </summary>
	public PopupType GetPopupType(GameObject popup)
	{
		foreach (KeyValuePair<PopupType, GameObject> item in _list)
		{
			if (popup == item.Value)
				return item.Key;
		}

		return PopupType.Max;
	}

	/// <summary>
	/// Clips are added under their Define.PopupAnimation names, so that
	/// AnimationSequence.PlaySequence(closeAnimation.ToString()) in Close can find them.
	/// </summary>
	private void SetupPopupAnimation(GameObject popupObj)
	{
		if (popupObj.GetComponent<Animation>() == null)
			popupObj.AddComponent<Animation>();

		for (int i = 0; i < _animationList.Length; ++i)
		{
			if (_animationList[i] == null)
				continue;
			popupObj.GetComponent<Animation>().AddClip(_animationList[i], ((Define.PopupAnimation)i).ToString());
		}
	}

	/// <summary>
	/// Every button, including inactive ones, gets delegates appended in order: the popup's
	/// "GuideMessage" (for buttons with AttachPopupGuide) or "Message", then SceneDirector
	/// "ButtonLock" when multitouch and button lock are both on, then SceneDirector "ButtonMsg".
	/// Each delegate receives the button as its parameter. Methods are bound by string name, so
	/// renaming them on PopupBase or SceneDirector silently breaks the wiring.
	/// </summary>
	private void SetupInteraction(PopupBase popupBase, GameObject popupObj)
	{
		UIButton[] buttons = popupObj.GetComponentsInChildren<UIButton>(true);
		bool bButtonLock = SceneDirector.isButtonLock();
		
		EventDelegate del;
		AttachPopupGuide guide = null;

		foreach (UIButton button in buttons)
		{
			del = new EventDelegate();

			guide = button.GetComponent<AttachPopupGuide>();
			if (guide != null)
			{
				del.Set(popupBase, "GuideMessage");

				if (Global.Instance.GetInventory().IsRewardGuide(guide._id) == false)
				{
					DesignGuide message = guide.GetDesignGuide();

					// A reward type of 1 shows the gold icon; any other value shows the gem icon.
					// This decoration applies only while the guide's reward has not been
					// collected.
					if (message._rewardType == 1)
						button.normalSprite = "resourceicon-gold"; 
					else
						button.normalSprite = "resourceicon-gem"; 

					button.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);

					GameObject prefab = ResManager.GetObject("FxData/", "Prefab_Fx_GuideReward");
					GameObject popup = NGUITools.AddChild(button.gameObject, prefab);

					RenderQChanger[] renderQCahngers = popup.GetComponentsInChildren<RenderQChanger>(true);
					TargetRenderQChanger targetRenderQChanger = null;
					foreach (RenderQChanger value in renderQCahngers)
					{
						targetRenderQChanger = value.gameObject.AddComponent<TargetRenderQChanger>();
						// Each render-queue changer in the reward effect follows the button's
						// sprite, so the effect draws relative to that sprite.
						targetRenderQChanger.SetTarget(button.tweenTarget.GetComponent<UISprite>(), 1);
					}
				}
			}
			else
				del.Set(popupBase, "Message");

			del.parameters[0] = Util.MakeParameter(button, typeof(UIButton));
			button.onClick.Add(del);

			if (Input.multiTouchEnabled && bButtonLock )
			{
				del = new EventDelegate();
				del.Set( SceneDirector.Instance, "ButtonLock");
				del.parameters[0] = Util.MakeParameter(button, typeof(UIButton));
				button.onClick.Add(del);
			}

			del = new EventDelegate();
			del.Set(SceneDirector.Instance, "ButtonMsg");
			del.parameters[0] = Util.MakeParameter(button, typeof(UIButton));
			button.onClick.Add(del);
		}

		// depth 조정.
		int baseDepth = popupObj.GetComponent<UIPanel>().depth;
		UIPanel[] popupPanel = popupObj.GetComponentsInChildren<UIPanel>(true);
		foreach (UIPanel panel in popupPanel)
		{
			if (panel.gameObject == popupObj)
				continue;

			panel.depth = baseDepth + panel.depth;
		}

		SoundManager.Instance.UpdateButtonSound(popupObj);
	}

	/// <summary>
	/// Applies the current sound-effect volume to every AudioSource, including inactive ones, when
	/// the popup is built.
	/// </summary>
	void UpdateSoundVolume( GameObject popupObj )
	{
		AudioSource[] audios	= popupObj.GetComponentsInChildren< AudioSource >(true);
		foreach( AudioSource audio in audios )
		{
			audio.volume		= SoundManager.Instance.GetSEVolume();
		}
	}

	/// <summary>
	/// Removes the ParticleSystem components, not their GameObjects, on active children so effects
	/// stop before the close animation plays.
	/// </summary>
	void ImmediatelyDestroyEffect( GameObject popup )
	{
		ParticleSystem[] p = popup.GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem s in p)
			Destroy(s);
	}

	/// <summary>
	/// Refreshes the lists of the AlchemyFuel, Auction, ItemInfo and SupplierFuel popups, and only
	/// those that are currently open.
	/// </summary>
	public void updateCount()
	{
		PopupAlchemyFuel popupAF = this.GetPopupScript<PopupAlchemyFuel>( PopupType.AlchemyFuel );
		if( null != popupAF )
			popupAF.initList();

		PopupAuction popupA = this.GetPopupScript<PopupAuction>( PopupType.Auction );
		if( null != popupA )
			popupA.UpdateInformation( 0, null, 1 );

		PopupItemInfo popupII = this.GetPopupScript<PopupItemInfo>( PopupType.ItemInfo );
		if( null != popupII )
			popupII.initList();

		PopupSupplierFuel popupSF = this.GetPopupScript<PopupSupplierFuel>( PopupType.SupplierFuel );
		if( null != popupSF )
			popupSF.initList();
	}


	/// <summary> 타입에 다른 팝업을 종료한다. SearchChracter 에서 다르게 작동하는 문제로 임시 구현 </summary>
	private void CheckAnotherPopup(PopupType type)
	{
		if (type == PopupType.Lock)
			return;

		if (type != PopupType.FastSearch)
		{
			PopupFastSearch fastSearchPopup = GetPopupScript<PopupFastSearch>(PopupType.FastSearch);
			if (fastSearchPopup != null)
				fastSearchPopup.ClosePopup();
		}
	}
}
