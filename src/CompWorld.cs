/*
 * Drives one selectable area of a world map: a Unity component that lazily builds overlay widgets
 * from shared prefabs and keeps them in step with the player's inventory and design tables. The
 * overlays are the name or lock info, a dungeon or fortress icon, exploration progress, a found
 * monster, an essence supplier, a camp, a suppressor, an event sanctum and a scenario reward.
 * Visibility follows TriggerEnter and TriggerExit, which count this area's colliders inside the
 * map's trigger bounds; the first enter calls InitArea, and most refresh methods do nothing until
 * then or while hidden. Update re-polls every frame, with a one-second throttle on timers and
 * progress and longer throttles on server recalculation requests. WorldMessage,
 * EventEssenceMessage and SelectSuppressor turn button presses, matched by object name or tag,
 * into popups or web requests.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CompWorld : MonoBehaviour
{
	/// <summary>
	/// Prefab templates are static, so every area shares one copy; the first Awake loads them all,
	/// using a null _prefabWorldInfo as the "not yet loaded" signal.
	/// </summary>
	public static GameObject _prefabWorldInfo = null;
	public static GameObject _prefabWorldDungeon = null;
	public static GameObject _prefabWorldFortress = null;
	public static GameObject _prefabWorldEssence = null;
    public static GameObject _prefabWorldEtc = null;
    public static GameObject _prefabWorldCamp = null;
	public static GameObject _prefabWorldEventEssence = null;
	
	/// <summary>
	/// Length of one scheduler turn in seconds, read once from game config in the first Awake.
	/// Int32.Parse throws if that config value is not an integer. It converts turn counts into
	/// seconds for the search progress bar, so 3 turns at 60 gives 180.
	/// </summary>
	public static int _scheduleTurnTime;
	
	/// <summary>
	/// World ID 1 is handled differently throughout: its info, essence and camp overlays are
	/// parented straight to this object instead of the EtcPosition or DungeonPosition anchors, and
	/// it gets no select button and no dungeon icon.
	/// </summary>
	public int _worldID;
	/// <summary>
	/// Runtime record for this area, re-fetched from the inventory by several methods. It is null
	/// while the inventory has no entry for _worldID, which sends UpdateState to its
	/// monster-defense branch and WorldMessage to its else branch.
	/// </summary>
	public World _world;
	private DesignWorld _designWorld;
	private UISprite _worldSprite;
	
	private GameObject _infoRoot;
	private GameObject _dungeonRoot;
	private GameObject _etcRoot;
	/// <summary>
	/// Number of BoxColliders under the "Colliders" child, counted in InitIntersects; TriggerEnter
	/// never lets the visible count rise above it.
	/// </summary>
	private int _colliderCount;
	/// <summary>
	/// How many of this area's colliders are currently inside the trigger; the area sprite and
	/// overlays are shown while this is at least 1.
	/// </summary>
	public int _curShowColliderCount;

	private UILabel _dungeonLimitTime;
	private UILabel _monsterLimitTime;
	private UILabel _searchMonsterLimitTime;
	private UILabel _searchMonsterTurn;
	
	private GameObject _searchMonster;
	private UISlider _searchProgress;
	private UISlider _searchMonsterProgress;
	
	private GameObject _searchSpineObject;
	
	private GameObject _essenceRoot;
	private GameObject _essenceSwitch;
	private GameObject _essenceGate;
	private GameObject _essenceNo;
	private GameObject _essenceGet;
	private GameObject _essenceNoFuel;
	private GameObject _essenceOther;
	private GameObject _essenceWin;
	private UILabel _essenceWinLabel;
	private GameObject _essenceLose;
	private GameObject _essenceNew;
	private GameObject _essenceShiled;
	private UILabel _essenceShiledLabel;
	private GameObject _essenceGetPos;
	private GameObject _essenceGetFx;

	private GameObject _campRoot;

	private GameObject _suppressorRoot;
	
	private GameObject _eventEssenceRoot;
	
	/// <summary>
	/// Set only by InitArea; most refresh methods return at once while it is false, so nothing
	/// touches the lazily created roots before they exist.
	/// </summary>
	private bool _initialize = false;

    /// <summary>
    /// Three-valued search state chosen by UpdateWorldInfo: 1 when the world record is open, 0 when
    /// the inventory says it can be searched, otherwise -1. UpdateState uses it to pick the sprite
    /// tint and the New or Lock marker.
    /// </summary>
    public int _isPossibleSearchWorld = -1;

	/// <summary>
	/// Highlight tint for fast search. UpdateState skips recoloring while the sprite already has
	/// this exact color, so the highlight survives refreshes; SelectFastSearch sets the same
	/// component values.
	/// </summary>
	private Color _fastSearchColor = new Color(0.0666666701f, 0.8980392f, 0.41568628f);
	/// <summary>
	/// Color saved by SelectFastSearch(true) and put back by SelectFastSearch(false).
	/// </summary>
	private Color _beforeColor = Color.white;
	
	/// <summary>
	/// Three separate throttles hold the whole seconds of Time.time when their step last ran, with
	/// -1 meaning it has never run: once per second for Update's timers, every 20 seconds for camp
	/// requests, every 4 seconds for essence requests.
	/// </summary>
	int prevSeconds = -1;
	int prevCampCheckSeconds = -1;
	int prevSeconds_EssenceGet = -1;
	
	/// <summary>
	/// Earliest moment, on the same shifted clock as the server times, at which UpdateEventEssence
	/// may allow another recalculation request for the event sanctum.
	/// </summary>
	DateTime _nextUpdateTime = new DateTime();

	/// <summary>
	/// True after a WWWCalcEventEssence request is sent, so UpdateEventEssence, which runs every
	/// frame, does not send one per frame; it is cleared again only when the one-minute timer
	/// expires with production still unfinished.
	/// </summary>
	bool isInitLoadEventEssence = false;
	
	/// <summary>
	/// Loads the shared prefabs and turn length once, caches this object's UISprite, and adds the
	/// select button. The sprite gets depth 0 so the select button created next, at depth 1, draws
	/// above it.
	/// </summary>
	void Awake()
	{
        if (null == _prefabWorldInfo)
        {
            _prefabWorldInfo = ResManager.GetObject("World/", "Prefab_AreaName");
            _prefabWorldDungeon = ResManager.GetObject("World/", "Prefab_AreaDungeon");
            _prefabWorldFortress = ResManager.GetObject("World/", "Prefab_AreaFortress");
            _prefabWorldEssence = ResManager.GetObject("World/", "Prefab_AreaSupplier");
            _prefabWorldEtc = ResManager.GetObject("World/", "Prefab_AreaEtc");
            _prefabWorldCamp = ResManager.GetObject("World/", "Prefab_AreaCamp");
			_prefabWorldEventEssence = ResManager.GetObject("World/", "Prefab_AreaSanctumCard2");
			_scheduleTurnTime = Int32.Parse(TableManager.Instance.GetGameConfig("SCHEDULE_TURNTIME"));
		}
		
		// A UISprite must sit on the same object; IsShow reads its enabled flag as the visibility
		// state of the whole area.
		_worldSprite = gameObject.GetComponent<UISprite>();
		_worldSprite.depth = 0;

        InitAreaSelectButton();
	}
	
	/// <summary>
	/// Nothing runs before InitArea or while hidden. The essence, spine, camp and event-sanctum
	/// steps run every frame and apply their own throttles; everything after the time check runs at
	/// most once per whole second.
	/// </summary>
	void Update()
	{
		if (_initialize == false)
			return;
		
		if (!IsShow())
			return;
		
		UpdateEssence();
		
		UpdateSearchSpinObj();
		
		RequestUpdateCampState();

		UpdateEventEssence();
		
		// Truncation makes the step fire when the whole-second value changes by at least 1: with
		// prevSeconds 12, a Time.time of 12.9 gives 12 - 12 = 0 and returns, while 13.0 gives 1
		// and proceeds.
		if (prevSeconds != -1 && (int)Math.Truncate(UnityEngine.Time.time) - prevSeconds < 1)
			return;
		
		prevSeconds = (int)Math.Truncate(UnityEngine.Time.time);

		if (null != _world)
		{
			DesignDungeon designDungeon = null;
			// A dungeon found during search takes priority over one the player owns;
			// InitDungeonIcon keeps the current icon when the type matches and rebuilds it
			// otherwise.
			if (0 < _world._findDungeonId || 0 < _world._dungeonIdx)
			{
				if (0 < _world._findDungeonId)
				{
					designDungeon = TableManager.Instance.GetDungeon(_world._findDungeonId);
				}
				else if (0 < _world._dungeonIdx)
				{
					Dungeon dungeon = Global.Instance._GameData._inventory.GetDungeon(_world._dungeonIdx);
					if (null != dungeon)
						designDungeon = dungeon.GetDesignDungeon();
				}
				
				InitDungeonIcon(designDungeon);
			}
			
			TimeSpan remainTime = _world._findDungeonRemain;
			
			// While a found dungeon still has time and no expedition is running, a hidden timer
			// label means the icon has not been laid out yet, so a full UpdateState builds it;
			// otherwise only the text changes. The format uses the Hours and Minutes components,
			// so 1:05:30 shows "01:05".
			if (!Global.Instance._GameData._expeditionInfo._isExpedition && 0 < _world._findDungeonId && 0.0 < remainTime.TotalMilliseconds)
			{
				if (!_dungeonLimitTime.gameObject.activeSelf)
					UpdateState();
				else
					_dungeonLimitTime.text = string.Format("{0:00}:{1:00}", remainTime.Hours, remainTime.Minutes);
			}
			else
			{
				// Once the found dungeon's time runs out, a timer label that is still visible
				// triggers UpdateState, which hides it and redraws the owned-dungeon state.
				if (null != _dungeonLimitTime && _dungeonLimitTime.gameObject.activeSelf)
					UpdateState();
			}

			// Refreshes the found-monster timer each second and may itself call UpdateState.
			UpdateMonsterState();
			// Smooth progress between turns: remaining seconds are leftTurn times the turn length
			// minus the seconds since the scheduler last changed turn, with that elapsed value
			// clamped to one turn. Example: turn 60, 3 left, 5 max gives 180 of 300; 25 seconds
			// elapsed leaves 155, so the bar shows 155/300, about 0.52.
			if(!Global.Instance._GameData._expeditionInfo._isExpedition && 0 < _world._charIdx)
			{
				int leftTurn = GetLeftTurn();
				int leftCount = leftTurn * _scheduleTurnTime;
				int maxCount = GetMaxTurn() * _scheduleTurnTime;
				
				// The nine-hour shift is applied to UtcNow everywhere in this class before
				// comparing with times held in game data, here the scheduler's last change time.
				DateTime nowTime = DateTime.UtcNow.AddHours(9f);
				DateTime lastTime = Scheduler.Instance._data._lastChangeTime;
				
				TimeSpan timeSpan = nowTime - lastTime;
				int elapse = (int)Math.Truncate(timeSpan.TotalSeconds);
				elapse = Math.Min(elapse, _scheduleTurnTime);
				elapse = Math.Max(elapse, 0);
				
				int remainCount = leftCount - elapse;
				remainCount = Math.Max(remainCount, 0);
				
				// Which bar is driven depends on whether the combined monster-and-search panel is
				// active, a choice made by UpdateFindedMonsterState.
				if(_searchMonster.activeSelf)
				{
					_searchMonsterProgress.value = (remainCount / (float)maxCount);
				}
				else
				{
					_searchProgress.value = (remainCount / (float)maxCount);
				}
			}
		}
	}
	
	public bool IsInitialize()
	{
		return _initialize;
	}
	
	/// <summary>
	/// Builds the Info and Etc overlays, caches the Etc widgets the timers and progress bars write
	/// to, and registers WorldMessage as the button handler for this object. _initialize must be
	/// set before UpdateWorldInfo and UpdateEssenceState run, since UpdateState and
	/// UpdateEssenceState return at once while it is false. TriggerEnter calls this the first time
	/// the area becomes visible.
	/// </summary>
	public void InitArea()
	{
		//이름 정보
		_infoRoot = NGUITools.AddChild(gameObject, _prefabWorldInfo);
		_infoRoot.name = "Info";
		
		//기타 정보
		if (1 != _worldID)
        {
			// Other worlds anchor the Etc overlay at their "EtcPosition" child, which must exist
			// in the area object.
			_etcRoot = NGUITools.AddChild(transform.Find("EtcPosition").gameObject, _prefabWorldEtc);
		}
        else
        {
			_etcRoot = NGUITools.AddChild(gameObject, _prefabWorldEtc);
		}
		_etcRoot.name = "Etc";
		
		// These child paths must exist in the Etc prefab; Find returns null otherwise, and the
		// following calls would throw.
		_searchMonster = _etcRoot.transform.Find("Monster&Search").gameObject;
		_monsterLimitTime = _etcRoot.transform.Find("Monster").Find("LimitTime").GetComponent<UILabel>();
		_searchMonsterLimitTime = _searchMonster.transform.Find("Monster").Find("LimitTime").GetComponent<UILabel>();
		_searchMonsterTurn = _searchMonster.transform.Find("Searching").Find("Turn").GetComponent<UILabel>();
		_searchProgress = _etcRoot.transform.Find("SearchCharacter").Find("Searching").Find("Progress").GetComponent<UISlider>();
		_searchMonsterProgress = _searchMonster.transform.Find("Searching").Find("Progress").GetComponent<UISlider>();
		
		SceneDirector.BuildButtonMessage(gameObject, this, "WorldMessage");

        _initialize = true;

        UpdateWorldInfo();
        UpdateEssenceState();
    }
	
	/// <summary>
	/// Counts this area's colliders and reports whether any of them overlaps the world trigger
	/// bounds. With no overlap it zeroes the visible count and calls TriggerExit, which clamps the
	/// count back to 0 and hides the area. An area with no colliders always returns false.
	/// </summary>
	public bool InitIntersects()
	{
		BoxCollider[] buildingCollider = transform.Find("Colliders").GetComponentsInChildren<BoxCollider>();
		_colliderCount = buildingCollider.Length;
		bool isSide = false;
		foreach(var collider in buildingCollider)
		{
			if (false == WorldScene._worldTriggerBounds.Intersects(collider.bounds))
				continue;
			
			isSide = true;
			break;
		}
		
		if(!isSide)
		{
			_curShowColliderCount = 0;
			TriggerExit();
		}
		return isSide;
	}

    /// <summary>
    /// Adds a clickable "SelectArea" button by cloning the FastPoint child and copying its local
    /// transform. WorldMessage recognizes it by tag and opens the search popup. Every button color
    /// is plain white, so pressing or hovering gives no tint change. The clone's BoxCollider is
    /// taken from FastPoint, so FastPoint needs one.
    /// </summary>
    void InitAreaSelectButton()
    {
        if (1 == _worldID)
        {
            return;
        }

        Transform fastPoint = transform.Find("FastPoint");

        GameObject selectAreaObj = NGUITools.AddChild(gameObject, fastPoint.gameObject);
        selectAreaObj.name = "SelectArea";
        selectAreaObj.tag = "SelectArea";

        UISprite selectSprite = selectAreaObj.AddComponent<UISprite>();
        selectSprite.atlas = ResManager.GetAtlas("Common/", "Prefab_Common");
        selectSprite.spriteName = "colordots-black";

        selectSprite.SetDimensions(50, 50);
        selectSprite.color = Util.GetColor(255f, 255f, 255f, 1f);
        selectSprite.depth = 1;

        selectAreaObj.transform.localPosition = fastPoint.localPosition;
        selectAreaObj.transform.localRotation = fastPoint.localRotation;
        selectAreaObj.transform.localScale = fastPoint.localScale;

        BoxCollider collider = selectAreaObj.GetComponent<BoxCollider>();
        collider.isTrigger = false;
        // Keeps the collider's x and y but places its center at z = -10 in local space.
        collider.center = new Vector3(collider.center.x, collider.center.y, -10.0f);

        UIButton button = selectAreaObj.AddComponent<UIButton>();
        button.defaultColor = Util.GetColor(255f, 255f, 255f, 1f);
        button.pressed = Util.GetColor(255f, 255f, 255f, 1f);
        button.hover = Util.GetColor(255f, 255f, 255f, 1f);
        button.disabledColor = Util.GetColor(255f, 255f, 255f, 1f);
        button.tweenTarget = selectAreaObj;

        selectAreaObj.AddComponent<DragScrollItem>();
    }

    /// <summary>
    /// Re-reads the world and design records and derives _isPossibleSearchWorld from them before a
    /// full UpdateState. Open worlds give 1; closed or missing ones give 0 if the inventory reports
    /// them searchable, otherwise -1.
    /// </summary>
    public void UpdateWorldInfo()
    {
        _world = Global.Instance.GetInventory().GetWorld(_worldID);
        _designWorld = TableManager.Instance.GetWorld(_worldID);

		if (null != _world && (byte)World.eState.open == _world._state)
		{
			_isPossibleSearchWorld = 1;
		}
		else
		{
			if (Global.Instance.GetInventory().PossibleSearchWorld(_worldID))
			{
				_isPossibleSearchWorld = 0;
			}
			else
			{
				_isPossibleSearchWorld = -1;
			}
		}
		
		UpdateState();
	}
	
	/// <summary>
	/// Ensures _dungeonRoot matches the dungeon type: Normal and Special share the "Dungeon"
	/// prefab, Fortress uses its own. A root whose name already matches is kept as it is; a
	/// mismatched one is destroyed and rebuilt. A null design dungeon leaves everything unchanged.
	/// </summary>
	void InitDungeonIcon(DesignDungeon designDungeon)
	{
		if (null == designDungeon)
			return;
		
		if (null != _dungeonRoot)
		{
			if (designDungeon._type == DesignDungeon.Type.Normal || designDungeon._type == DesignDungeon.Type.Special)
			{
				if (_dungeonRoot.name.Equals("Dungeon"))
					return;
				
				// The reference is cleared at once because Destroy only takes effect at the end of
				// the frame, and the code below checks the field to build a fresh root.
				Destroy(_dungeonRoot);
				_dungeonRoot = null;
			}
			else if (designDungeon._type == DesignDungeon.Type.Fortress)
			{
				if (_dungeonRoot.name.Equals("Fortress"))
					return;
				
				Destroy(_dungeonRoot);
				_dungeonRoot = null;
			}
		}
		
		// World 1 never gets a dungeon icon, although a mismatched old root has already been
		// removed above.
		if(1 == _worldID)
            return;

        if (designDungeon._type == DesignDungeon.Type.Normal || designDungeon._type == DesignDungeon.Type.Special)
		{
			_dungeonRoot = NGUITools.AddChild(transform.Find("DungeonPosition").gameObject, _prefabWorldDungeon);
			_dungeonRoot.name = "Dungeon";
		}
		else if (designDungeon._type == DesignDungeon.Type.Fortress)
		{
			_dungeonRoot = NGUITools.AddChild(transform.Find("DungeonPosition").gameObject, _prefabWorldFortress);
			_dungeonRoot.name = "Fortress";
		}

		// The inner icon starts hidden; UpdateState turns it on once it knows whether a found or
		// owned dungeon applies. The timer label is rebound to the new prefab because the old one
		// went away with the previous root.
		UISprite dungeon = _dungeonRoot.transform.Find("Dungeon").GetComponent<UISprite>();
		dungeon.gameObject.SetActive(false);
		_dungeonLimitTime = _dungeonRoot.transform.Find("Dungeon").Find("LimitTime").GetComponent<UILabel>();

		SceneDirector.BuildButtonMessage(_dungeonRoot, this, "WorldMessage");
	}

    /// <summary>
    /// Builds the supplier overlay once, caching each state marker the refresh code toggles. The
    /// GetEssence sprite shows the material of this supplier's production type, and the gate comes
    /// from the production's own UpdateIcon. It needs _world._findEssenceIdx to point at an
    /// inventory essence with production data; UpdateEssenceState checks both before calling.
    /// </summary>
    void InitEssenceIcon()
    {
        if (null != _essenceRoot)
            return;

        if (1 != _worldID)
        {
            _essenceRoot = NGUITools.AddChild(transform.Find("DungeonPosition").gameObject, _prefabWorldEssence);
            _essenceRoot.name = "Essence";
		}
        else
        {
            _essenceRoot = NGUITools.AddChild(gameObject, _prefabWorldEssence);
            _essenceRoot.name = "Essence";
		}
		
        Transform supplier = _essenceRoot.transform.Find("Supplier");
        _essenceSwitch = supplier.gameObject;
        _essenceNo = supplier.Find("NoEssence").gameObject;
        _essenceGet = supplier.Find("GetEssence").gameObject;
        _essenceNoFuel = supplier.Find("NoFuel").gameObject;
        _essenceOther = supplier.Find("Others").gameObject;
        _essenceWin = supplier.Find("Win").gameObject;
		_essenceWinLabel = supplier.Find("Win").Find("Label").GetComponent<UILabel>();
		_essenceLose = supplier.Find("Lose").gameObject;
		_essenceNew = supplier.Find("New").gameObject;
		_essenceShiled = supplier.Find("Shield").gameObject;
		_essenceShiledLabel = supplier.Find("Shield").Find("Label").GetComponent<UILabel>();
		_essenceGetPos = supplier.Find("RewardPosition").gameObject;
		// This is the prefab template itself; AddEssenceGetFx instantiates it for each collection
		// effect.
		_essenceGetFx = ResManager.GetObject("Prefab/Object/", "Prefab_SupplierEssenceGet");
		
        Essence essence = Global.Instance.GetInventory().GetEssence(_world._findEssenceIdx);
        DesignEssenceProduction designEssenceProduction = TableManager.Instance.getEssenceProduction(essence._essenceId);
        DesignEssenceProductionType designEssenceProductionType = TableManager.Instance.GetDesignEssenceProductionType(designEssenceProduction._type);
		
        UISprite getEssenceSprite = _essenceGet.GetComponent<UISprite>();
        getEssenceSprite.atlas = ResManager.GetAtlas(designEssenceProductionType._material_folder, designEssenceProductionType._material_atlas);
        getEssenceSprite.spriteName = designEssenceProductionType._material_image;
		
		_essenceGate = designEssenceProduction.UpdateIcon(_essenceSwitch.transform);
		
		SceneDirector.BuildButtonMessage(_essenceRoot, this, "WorldMessage");
	}
	
	/// <summary>
	/// Refreshes the supplier overlay from the current essence. Each failed lookup hides the root
	/// and stops, except a missing supplier index, which destroys it. Markers are then set in
	/// order, and later rules override earlier ones: New and Lose each hide Other, and No hides
	/// Other, Win, Lose and New. The shield shows only when no marker at all is visible.
	/// </summary>
	public void UpdateEssenceState()
	{
		if (_initialize == false)
			return;
		
		if (!IsShow())
			return;
		
		// Expeditions never show suppliers, but the root is only hidden, so it reappears on the
		// next refresh after the expedition.
		if (Global.Instance._GameData._expeditionInfo._isExpedition)
		{
            if(null != _essenceRoot && _essenceRoot.activeSelf)
                _essenceRoot.SetActive(false);

			return;
		}
        
        Inventory inventory = Global.Instance.GetInventory();
		World curWorld = inventory.GetWorld(_worldID);
		
		if (null == curWorld)
		{
            if (null != _essenceRoot && _essenceRoot.activeSelf)
                _essenceRoot.SetActive(false);

			return;
		}
		
		_world = curWorld;
		
		// An index below 1 means no supplier. The root is destroyed rather than hidden because
		// InitEssenceIcon only builds when the root is null, so a later supplier of another
		// production type gets fresh icons.
		if (1 > _world._findEssenceIdx)
		{
            if(null != _essenceRoot)
            {
                Util.SafeDestroy(ref _essenceRoot);
            }
			return;
		}
		
		Essence tempEssence = inventory.GetEssence(_world._findEssenceIdx);

		if (null == tempEssence)
		{
            if (null != _essenceRoot && _essenceRoot.activeSelf)
                _essenceRoot.SetActive(false);

			return;
		}

        DesignEssenceProduction designEssenceProduction = TableManager.Instance.getEssenceProduction(tempEssence._essenceId);

		if (null == designEssenceProduction)
		{
            if (null != _essenceRoot && _essenceRoot.activeSelf)
                _essenceRoot.SetActive(false);

			return;
		}

		InitEssenceIcon();

        if (!_essenceRoot.activeSelf)
        {
            _essenceRoot.SetActive(true);
        }

		_essenceSwitch.SetActive(true);

		DateTime nowTime = DateTime.UtcNow.AddHours(9f);
		TimeSpan remainTime = new TimeSpan();
		
		// A supplier owned by someone else shows Other and clears the owner-only markers: no fuel,
		// the win count and the collect marker.
		if (tempEssence._owner._userId != Global.Instance._GameData._userId)
		{
            if (!_essenceOther.activeSelf)
                _essenceOther.SetActive(true);

            if (_essenceNoFuel.activeSelf)
                _essenceNoFuel.SetActive(false);

			_essenceWinLabel.text = string.Empty;

            if (_essenceWin.activeSelf)
                _essenceWin.SetActive(false);

            if (_essenceGet.activeSelf)
                _essenceGet.SetActive(false);
        }

        else
        {
            if (_essenceOther.activeSelf)
                _essenceOther.SetActive(false);

            // Below 1 material set for the manager means no fuel.
            if (1 > tempEssence._owner._manager._setMaterial)
            {
                if (!_essenceNoFuel.activeSelf)
                    _essenceNoFuel.SetActive(true);
            }
            else if (_essenceNoFuel.activeSelf)
                _essenceNoFuel.SetActive(false);

            // The defence count both fills the Win label and decides whether Win shows; with 3 it
            // reads "3".
            if (0 < tempEssence._owner._getDefence)
            {
				_essenceWinLabel.text = string.Format("{0}", tempEssence._owner._getDefence);
                if (!_essenceWin.activeSelf)
                    _essenceWin.SetActive(true);
            }
            else
            {
				_essenceWinLabel.text = string.Empty;
                if (_essenceWin.activeSelf)
                    _essenceWin.SetActive(false);
            }

			// Collect shows only when the character in manager slot 1 is in the inventory and
			// there is produced essence to take.
			Character character = inventory.GetCharacterData(tempEssence._owner._manager._mngSlot1);
			if (null != character)
			{
                if (0 < tempEssence._owner._manager._getEssence)
                {
                    if (!_essenceGet.activeSelf)
                        _essenceGet.SetActive(true);
                }
                else if (_essenceGet.activeSelf)
                    _essenceGet.SetActive(false);
            }
            else if (_essenceGet.activeSelf)
                _essenceGet.SetActive(false);
        }

		// New marks a supplier whose last recorded owner for this world is neither the player nor
		// the current owner.
		if(_world._findEssenceLastOwner != Global.Instance._GameData._userId && _world._findEssenceLastOwner != tempEssence._owner._userId)
		{
			if (!_essenceNew.activeSelf)
			{
				_essenceNew.SetActive(true);
			}
			
			if (_essenceOther.activeSelf)
			{
				_essenceOther.SetActive(false);
			}
		}
		else
		{
			if (_essenceNew.activeSelf)
			{
				_essenceNew.SetActive(false);
			}
		}

        // Set only when Lose changes from hidden to shown, so QuickNotice fires once per change
        // rather than every refresh; it is cleared again if the No branch below hides Lose.
        bool nCheckBonus = false;
		if (tempEssence._owner._userId == Global.Instance._GameData._userId && tempEssence._owner._getOffense > 0)
		{
			if (!_essenceLose.activeSelf)
            {
				_essenceLose.SetActive(true);
                nCheckBonus = true;
            }

			if (_essenceOther.activeSelf)
			{
				_essenceOther.SetActive(false);
			}
		}
		else
		{
			if (_essenceLose.activeSelf)
            {
				_essenceLose.SetActive(false);
                nCheckBonus = false;
            }
		}

		remainTime = tempEssence._limitTime - nowTime;
		
        // No covers a full supplier, less than one second of production time left, or an owner id
        // below 1.
        if (tempEssence._essence >= tempEssence._maxEssence
            || 1d > remainTime.TotalSeconds
            || 1 > tempEssence._owner._userId)
        {
            if (!_essenceNo.activeSelf)
                _essenceNo.SetActive(true);

            if (_essenceOther.activeSelf)
            {
				_essenceOther.SetActive(false);
			}

			_essenceWinLabel.text = string.Empty;

            if (_essenceWin.activeSelf)
            {
				_essenceWin.SetActive(false);
			}

			if (_essenceLose.activeSelf)
            {
				_essenceLose.SetActive(false);
                nCheckBonus = false;
			}
			
			if (_essenceNew.activeSelf)
			{
				_essenceNew.SetActive(false);
			}
		}
        else if (_essenceNo.activeSelf)
            _essenceNo.SetActive(false);

		//용암 보호막
		TimeSpan remainShiledTime = tempEssence._protectionTime - DateTime.UtcNow.AddHours(9f);

		// At exactly zero remaining shield time neither branch runs, so the shield keeps whatever
		// state it had.
		if(_essenceNo.activeSelf || _essenceGet.activeSelf || _essenceOther.activeSelf || _essenceLose.activeSelf || _essenceNew.activeSelf || remainShiledTime.TotalMilliseconds < 0.0)
		{
			_essenceShiled.SetActive(false);
		}
		else if(remainShiledTime.TotalMilliseconds > 0.0)
		{
			_essenceShiled.SetActive(true);
			
			// With an hour or more the whole hours are shown, otherwise the Minutes component:
			// 2h40m shows 2 through string 55509, and 0h45m shows 45 through string 55510.
			if(remainShiledTime.TotalHours >= 1.0)
				_essenceShiledLabel.text = string.Format(TableManager.String(55509), (int)remainShiledTime.TotalHours);
			else
				_essenceShiledLabel.text = string.Format(TableManager.String(55510), remainShiledTime.Minutes);
		}

        if (nCheckBonus)
        {
			QuickNotice.AddSupplier(tempEssence._idx, tempEssence._essenceId);
        }
    }
	
	/// <summary>
	/// Every four seconds or more, asks the server to recalculate production for a supplier the
	/// player owns and that can still produce: a manager in slot 1, fuel set and not yet full. The
	/// throttle timestamp is taken before the other checks, so a call that fails them still uses up
	/// its four-second window.
	/// </summary>
	public void UpdateEssence()
    {
		// While Global.Instance._is53591 is set, no request is sent.
		if (Global.Instance._is53591) { return; }
		
        if (prevSeconds_EssenceGet == -1 || (int)Math.Truncate(UnityEngine.Time.time) - prevSeconds_EssenceGet >= 4)
            prevSeconds_EssenceGet = (int)Math.Truncate(UnityEngine.Time.time);
        else
            return;
		
		if(Global.Instance._GameData._expeditionInfo._isExpedition)
			return;
		
		World curWorld = Global.Instance.GetInventory().GetWorld(_worldID);
		
		if(null == curWorld)
			return;
		
		_world = curWorld;
		
		if(_world._findEssenceIdx < 1)
			return;
		
		// Both the world's last-owner record and the essence's owner must be the player.
		if(Global.Instance._GameData._userId != _world._findEssenceLastOwner)
			return;
		
		Essence tempEssence = Global.Instance.GetInventory().GetEssence(_world._findEssenceIdx);
		
		if(null == tempEssence)
			return;
		
		if(Global.Instance._GameData._userId != tempEssence._owner._userId)
			return;
		
		if(1 > tempEssence._owner._manager._mngSlot1)
			return;
		
		if(1 > tempEssence._owner._manager._setMaterial)
			return;
		
		if(tempEssence._essence >= tempEssence._maxEssence)
			return;

        if (1 > tempEssence._owner._userId)
        {
			return;
		}

		// The request is queued through WebConnector, filled in, and only sent by Req.
		WWWCalcEssence www = WebConnector.Instance.Add<WWWCalcEssence>();
		www._inputParam._essenceIdx = _world._findEssenceIdx;
		www.Req();
	}
	
	/// <summary>
	/// Plays a "+amount" pop-up with the supplier's icon at the supplier's reward position. The
	/// effect is created under _essenceGetPos and then reparented to this object; Unity keeps its
	/// world position, and it no longer follows _essenceRoot when that is hidden or destroyed.
	/// _essenceGetPos and _essenceGetFx exist only after InitEssenceIcon has run.
	/// </summary>
	public void AddEssenceGetFx(long getEssence)
	{
		if (_initialize == false)
			return;
		
		if (!IsShow())
			return;

		if (Global.Instance._GameData._expeditionInfo._isExpedition)
		{
			return;
		}

		World curWorld = Global.Instance.GetInventory().GetWorld(_worldID);

		if (null == curWorld)
		{
			return;
		}
		
		_world = curWorld;
		
		if (_world._findEssenceIdx < 1)
			return;
		
		Essence essence = Global.Instance.GetInventory().GetEssence(_world._findEssenceIdx);
		
		if(null == essence)
			return;
		
		GameObject fx = NGUITools.AddChild(_essenceGetPos, _essenceGetFx);
		fx.transform.parent = transform;
		
		Transform reward = fx.transform.Find("Reward");
		UISprite icon = reward.Find("Icon").GetComponent<UISprite>();
		icon.atlas = essence.GetIconAtlas();
		icon.spriteName = essence.GetIconName();
		icon.gameObject.SetActive(true);

		UILabel count = reward.Find("Label").GetComponent<UILabel>();
		// N0 adds group separators, so 12500 shows "+12,500".
		count.text = string.Format("+{0:N0}", getEssence);
		count.gameObject.SetActive(true);

        AnimationSequence www = reward.gameObject.AddComponent<AnimationSequence>();
		// When the sequence ends, AddEssenceGetFxEnd destroys the parent of the object it
		// receives; for the Reward child animated here that is the whole effect.
		www.PlaySequence("Ani_ExpeditionVisitorReward", AddEssenceGetFxEnd);
	}
	
	void AddEssenceGetFxEnd(GameObject obj)
	{
		Destroy(obj.transform.parent.gameObject);
	}

	/// <summary>
	/// Spawns nCount reward pop-ups that share nGetMoney through integer division, each started 0.1
	/// s after the previous one. Example: 3 and 100 give three "+33" labels with delays 0, 0.1 and
	/// 0.2. With nCount 0 the loop never runs, so the division is never evaluated.
	/// </summary>
	public void AddEssenceDefenceGetFx(int nCount, int nGetMoney)
	{
		if (_initialize == false)
			return;
		
		if (!IsShow())
			return;

		if (Global.Instance._GameData._expeditionInfo._isExpedition)
		{
			return;
		}

		World curWorld = Global.Instance.GetInventory().GetWorld(_worldID);

		if (null == curWorld)
		{
			return;
		}
		
		_world = curWorld;
		
		if (_world._findEssenceIdx < 1)
			return;
		
		Essence essence = Global.Instance.GetInventory().GetEssence(_world._findEssenceIdx);
		
		if(null == essence)
			return;

		for(int i=0;i<nCount;i++)
		{
			GameObject fx = NGUITools.AddChild(_essenceGetPos, ResManager.GetObject("Prefab/Object/", "Prefab_ExpeditionVisitorReward"));
			fx.transform.parent = transform;
		
			UILabel count = fx.transform.Find("Reward").Find("Label").GetComponent<UILabel>();
			count.text = string.Format("+{0:N0}", nGetMoney / nCount);

			AnimationSequence www = fx.transform.Find("Reward").gameObject.AddComponent<AnimationSequence>();
			www.PlaySequence("Ani_ExpeditionVisitorReward", 0.1f * i, AddEssenceDefenceGetFxEnd);
		}
	}

	void AddEssenceDefenceGetFxEnd(GameObject obj)
	{
		Destroy(obj.transform.parent.gameObject);
	}
	
	/// <summary>
	/// Central full refresh of the info, dungeon and Etc overlays. ActiveChild(false) is called on
	/// each root first, so the branches below turn on only what the current data needs: tint and
	/// lock, dungeon icon and markers, found monster, search progress with its character spine, or
	/// camp, suppressor and sanctum when no search runs. It ends by syncing FastPoint with the
	/// fast-search popup and refreshing the scenario reward.
	/// </summary>
	public void UpdateState()
	{
		if (_initialize == false)
			return;
		
		if (!IsShow())
			return;

		Util.ActiveChild(_infoRoot, false);

		if(null != _dungeonRoot)
        {
			Util.ActiveChild(_dungeonRoot, false);
		}

		Util.ActiveChild(_etcRoot, false);

		_world = Global.Instance.GetInventory().GetWorld(_worldID);
		_designWorld = TableManager.Instance.GetWorld(_worldID);
		
		// "Normal" is switched back on explicitly because the ActiveChild call above switched it
		// off with the other info children.
		Transform normalInfoRoot = _infoRoot.transform.Find("Normal");
		normalInfoRoot.gameObject.SetActive(true);

		UILabel areaName = normalInfoRoot.Find("Name").GetComponent<UILabel>();
		areaName.text = TableManager.String(_designWorld._name);
		
		GameObject newText = normalInfoRoot.Find("New").gameObject;
        GameObject lockInfo = _infoRoot.transform.Find("Lock").gameObject;

        // Recoloring is skipped while the fast-search highlight is on. Otherwise -1 gives a grey
        // tint with Lock, 0 a warm tint with New, and 1 plain white. Lock stays hidden in the
        // other cases only because of the reset above.
        if (-1 == _isPossibleSearchWorld)
        {
            if (_worldSprite.color != _fastSearchColor)
            {
                _worldSprite.color = new Color(0.239215687f, 0.239215687f, 0.239215687f);

                newText.SetActive(false);
                lockInfo.SetActive(true);
            }
        }
        else
        {
            if (_worldSprite.color != _fastSearchColor)
            {
                if (0 == _isPossibleSearchWorld)
                {
                    _worldSprite.color = new Color(0.95686275f, 0.65882355f, 0.2117647f);

                    newText.SetActive(true);
                }
                else
                {
                    _worldSprite.color = Color.white;

                    newText.SetActive(false);
                }
            }
                
			if (null != _world)
			{
                DesignDungeon designDungeon = null;
                if (0 < _world._findDungeonId || 0 < _world._dungeonIdx)
                {
                    if (0 < _world._findDungeonId)
                    {
                        designDungeon = TableManager.Instance.GetDungeon(_world._findDungeonId);
                    }
                    else if (0 < _world._dungeonIdx)
                    {
                        Dungeon dungeon = Global.Instance._GameData._inventory.GetDungeon(_world._dungeonIdx);
                        if (null != dungeon)
                            designDungeon = dungeon.GetDesignDungeon();
                    }

                    InitDungeonIcon(designDungeon);
                }
				
				TimeSpan remainTime = _world._findDungeonRemain;
				
				// For a found dungeon with time left, the icon is filled by the design's
				// SetDungeonIcon and the countdown label shown; fortresses hide the name label.
				// Here designDungeon is the one InitDungeonIcon just used.
				if (!Global.Instance._GameData._expeditionInfo._isExpedition && 0 < _world._findDungeonId && 0.0 < remainTime.TotalMilliseconds)
				{
					UISprite iconSprite = _dungeonRoot.transform.Find("Dungeon").GetComponent<UISprite>();
					
					UIButton tempBtn = iconSprite.transform.GetComponent<UIButton>();
					designDungeon.SetDungeonIcon(iconSprite, tempBtn);
					
					iconSprite.gameObject.SetActive(true);
					
					_dungeonLimitTime.gameObject.SetActive(true);
					
					if (designDungeon._type == DesignDungeon.Type.Fortress)
					{
						areaName = iconSprite.transform.Find("Name").GetComponent<UILabel>();
						areaName.gameObject.SetActive(false);
					}
				}
				else
				{
					if(null != _dungeonLimitTime)
					{
						_dungeonLimitTime.gameObject.SetActive(false);
					}
					
					// For an owned dungeon the icon also carries two markers: New when the design
					// needs an extend item type and PopupDungeon reports an extension is possible,
					// and New2 when remodeling targets exist and evolution is possible. Fortresses
					// show their design name.
					if (0 < _world._dungeonIdx)
					{
						UISprite iconSprite = _dungeonRoot.transform.Find("Dungeon").GetComponent<UISprite>();
						
						UIButton tempBtn = iconSprite.transform.GetComponent<UIButton>();
						
						Dungeon dungeon = Global.Instance._GameData._inventory.GetDungeon(_world._dungeonIdx);
						if(null != dungeon)
						{
							designDungeon.SetDungeonIcon(iconSprite, tempBtn);
							
							iconSprite.gameObject.SetActive(true);
							if (0 < designDungeon._needExtendItemType)
							{
								iconSprite.transform.Find("New").gameObject.SetActive(PopupDungeon.UpdateExtendAble(_world._dungeonIdx));
							}
							else
							{
								iconSprite.transform.Find("New").gameObject.SetActive(false);
							}
							//주사위로 가야할 던전인지
							if (0 < designDungeon._canRemodelingDungeonIdList.Count)
							{
								iconSprite.transform.Find("New2").gameObject.SetActive(PopupDungeon.UpdateEvolutionAble(_world._dungeonIdx));
							}
							else
							{
								iconSprite.transform.Find("New2").gameObject.SetActive(false);
							}
							
							if (designDungeon._type == DesignDungeon.Type.Fortress)
							{
								areaName = iconSprite.transform.Find("Name").GetComponent<UILabel>();
								areaName.gameObject.SetActive(true);
								areaName.text = TableManager.String(designDungeon._name);
							}
						}
					}
				}
				
				// The found monster is shown only outside expeditions; otherwise both monster
				// timer labels are hidden.
				if(!Global.Instance._GameData._expeditionInfo._isExpedition && 0 < _world._findMonsterId)
				{
					UpdateFindedMonsterState(_world._findMonsterId);
				}
				else
				{
					_monsterLimitTime.gameObject.SetActive(false);
					_searchMonsterLimitTime.gameObject.SetActive(false);
				}
				
				// A character is exploring this area. The combined monster-and-search panel is
				// used when UpdateFindedMonsterState has just activated it, otherwise the plain
				// search panel, and areaName is reused to point at that panel's turn label.
				if(!Global.Instance._GameData._expeditionInfo._isExpedition && 0 < _world._charIdx)
				{
					//탐색중
					Transform searchRoot = null;
					if(_searchMonster.activeSelf)
					{
						searchRoot = _etcRoot.transform.Find("Monster&Search");
						areaName = _searchMonsterTurn;
					}
					else
					{
						searchRoot = _etcRoot.transform.Find("SearchCharacter");
						areaName = searchRoot.Find("Searching").Find("Turn").GetComponent<UILabel>();
					}
					
					searchRoot.gameObject.SetActive(true);
					
					UISprite completeSearching = searchRoot.Find("Searching").Find("Complete").GetComponent<UISprite>();
					UISprite foregroundSprite = searchRoot.Find("Searching").Find("Progress").Find("Foreground").GetComponent<UISprite>();
					
					int leftTurn = GetLeftTurn();
					// When no turns remain, the Complete sprite becomes the widget handed to the
					// spine, otherwise the progress foreground.
					bool isTurnOver = 0 >= leftTurn ? true : false;
					
					UIWidget image = null;
					if(isTurnOver)
					{
						image = completeSearching;
					}
					else
					{
						image = foregroundSprite;
					}

					if (_searchMonster.activeSelf)
					{
						TimeSpan monsterRemainTime = _world._findMonsterRemain;
						_searchMonsterLimitTime.text = string.Format("{0:00}:{1:00}", monsterRemainTime.Hours, monsterRemainTime.Minutes);
						_searchMonsterTurn.text = (0 < leftTurn) ? string.Format(TableManager.String(51301), leftTurn) : TableManager.String(51257);
					}
					else
					{
						areaName.text = (0 < leftTurn) ? string.Format(TableManager.String(51301), leftTurn) : TableManager.String(51257);
					}
					
					if(0 < leftTurn)
					{
						completeSearching.gameObject.SetActive(false);
						foregroundSprite.transform.parent.gameObject.SetActive(true);
						areaName.gameObject.SetActive(true);
						// The same config key as _scheduleTurnTime, parsed again here; the bar
						// value uses the same clamped-elapsed formula as Update.
						int turnTime = Int32.Parse(TableManager.Instance.GetGameConfig("SCHEDULE_TURNTIME"));
						
						int leftCount = leftTurn * turnTime;
						int maxCount = GetMaxTurn() * turnTime;
						
						DateTime nowTime = DateTime.UtcNow.AddHours(9f);
						DateTime lastTime = Scheduler.Instance._data._lastChangeTime;
						
						TimeSpan timeSpan = nowTime - lastTime;
						int elapse = (int)Math.Truncate(timeSpan.TotalSeconds);
						elapse = Math.Min(elapse, turnTime);
						elapse = Math.Max(elapse, 0);
						
						int remainCount = leftCount - elapse;
						remainCount = Math.Max(remainCount, 0);
						
						if(_searchMonster.activeSelf)
						{
							_searchMonsterProgress.value = (float)remainCount/maxCount;
						}
						else
						{
							_searchProgress.value = (float)remainCount/maxCount;
						}
					}
					else
					{
						// A finished search shows Complete, hides the bar and turn label, and
						// leaves the progress value at 1.
						completeSearching.gameObject.SetActive(true);
						foregroundSprite.transform.parent.gameObject.SetActive(false);
						areaName.gameObject.SetActive(false);
						
						if(_searchMonster.activeSelf)
						{
							_searchMonsterProgress.value = 1.0f;
						}
						else
						{
							_searchProgress.value = 1.0f;
						}
					}

					// The exploring character must exist in the inventory; its design data names
					// the spine folder and data for the running animation.
					Character character = Global.Instance.GetInventory().GetCharacterData(_world._charIdx);
					DesignCharacter designCharacter = character.getDesignData();
					
					Transform spinePosition = searchRoot.Find("Spine");
					// The first refresh creates the spine under "Spine"; later ones reuse child 0
					// and re-init it. A reused spine switches to the win pose only if it is
					// currently running and turns are over, and back to running while turns
					// remain.
					if (0 == spinePosition.childCount)
					{
						GameObject obj = ResManager.GetObject("SpineData/", "Prefab_ObjectSpine");
						_searchSpineObject = NGUITools.AddChild(spinePosition.gameObject, obj);
						_searchSpineObject.name = "SearchCharacter";

						ObjectSpine spine = _searchSpineObject.GetComponent<ObjectSpine>();
						spine.Init(designCharacter._spineFolder, designCharacter._spineData, ObjectSpine.Animation.run, image);
						spine.SetRenderQValue(4);
						spine.SetScaleSquare(96);
						if (isTurnOver)
						{
							spine.SetWin();
						}
					}
					else
					{
						_searchSpineObject = spinePosition.GetChild(0).gameObject;

						ObjectSpine spine = _searchSpineObject.GetComponent<ObjectSpine>();
						spine.Init(designCharacter._spineFolder, designCharacter._spineData, ObjectSpine.Animation.run, image);
						spine.SetRenderQValue(4);
						spine.SetScaleSquare(96);
						if (ObjectSpine.Animation.run == spine.GetCurrentAnimation() && isTurnOver)
						{
							spine.SetWin();
						}
						else if(!isTurnOver)
						{
							spine.SetRun();
						}
					}
				}
				else
				{
					// No exploration: any spine is removed and the cached reference cleared so
					// UpdateSearchSpinObj stops touching it. The standalone monster timer is
					// updated for non-boss or unknown monsters, and the camp, suppressor and
					// sanctum overlays are refreshed only on this path.
					Transform searchRoot = null;
					if(_searchMonster.activeSelf)
					{
						searchRoot = _etcRoot.transform.Find("Monster&Search");
					}
					else
					{
						searchRoot = _etcRoot.transform.Find("SearchCharacter");
					}
					
					Transform spinePosition = searchRoot.Find("Spine");
					if (null != spinePosition)
					{
						Util.RemoveChild(spinePosition, false);
					}
					_searchSpineObject = null;
					
					if (!Global.Instance._GameData._expeditionInfo._isExpedition && null != _world && 0 < _world._findMonsterId)
					{
						TimeSpan monsterRemainTime = _world._findMonsterRemain;
						DesignMonster designMonster = TableManager.Instance.GetMonster(_world._findMonsterId);
						
						if (null == designMonster || 0 == designMonster._isBoss)
						{
							if (_monsterLimitTime.gameObject.activeSelf)
							{
								_monsterLimitTime.text = string.Format("{0:00}:{1:00}", monsterRemainTime.Hours, monsterRemainTime.Minutes);
							}
						}
					}
					
					if (!Global.Instance._GameData._expeditionInfo._isExpedition)
					{
						if(0 < _world._campId)
						{
							UpdateCamp();
						}

						if(0 < _world._suppressorIdx)
						{
							UpdateSuppressor();
						}
						
						if(0 < _world._eventEssenceIdx)
						{
							UpdateEventEssence();
						}
					}
				}
					
				// Event markers are updated only while the dungeon icon is actually visible in the
				// hierarchy.
				if (null != _dungeonRoot && _dungeonRoot.activeInHierarchy)
				{
					UpdateDungeonEventState(_world._dungeonIdx);
				}
			}
			else
			{
				// With no world record, an area whose design has monster defense shows the
				// MonsterDefense button, which WorldMessage's else branch handles.
				DesignWorld designWorld = TableManager.Instance.GetWorld(_worldID);
				if (designWorld.IsMonsterDefense())
				{
					_etcRoot.transform.Find("MonsterDefense").gameObject.SetActive(true);
				}
			}
		}

		// FastPoint is shown only while the fast-search popup is open.
		bool isActivePopup = PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.FastSearch);
		transform.Find("FastPoint").gameObject.SetActive(isActivePopup);

		UpdateSenarioReward ();
	}
	
	/// <summary>
	/// Shows the reward of the first scenario linked to this world whose last step has a nonzero
	/// reward id. If that scenario is complete, the marker is destroyed and the loop stops;
	/// otherwise the marker and its ItemCard are created or reused and filled. Only one scenario is
	/// ever considered because every path through the loop body that gets past the skips ends in
	/// break. A null list destroys the marker.
	/// </summary>
	public void UpdateSenarioReward()
	{
		if (true == Global.Instance._GameData._expeditionInfo._isExpedition) {
			return;
		}

		Transform tf_DungeonPosition = transform.Find ("DungeonPosition");
		if (null == tf_DungeonPosition) {
			return;
		}

		Transform tf_ScenarioReward = tf_DungeonPosition.Find ("ScenarioReward");
		List<int> scenarioList = TableManager.Instance.getScenarioListFromWorldID (0, _worldID);
		if (null != scenarioList) {
			DesignScenario designScenario = null;

			foreach(int scenarioID in scenarioList)
			{
				designScenario = TableManager.Instance.getScenarioLastStep(scenarioID);
				if ( designScenario == null ) {
					continue;
				}

				if ( designScenario._rewardID == 0 ) {
					continue;
				}

				if (Scenario.IsScenarioComplete (scenarioID) == true) {
					if (null != tf_ScenarioReward) {
						GameObject.Destroy(tf_ScenarioReward.gameObject);
					}
					break;
				}

				GameObject obj_ScenarioReward = null;
				if (null == tf_ScenarioReward) {
					GameObject obj = ResManager.GetObject ("Prefab/Object/", "Prefab_ScenarioReward");
					obj_ScenarioReward = NGUITools.AddChild (transform.Find ("DungeonPosition").gameObject, obj);
					obj_ScenarioReward.name = "ScenarioReward";
				} else {
					obj_ScenarioReward = tf_ScenarioReward.gameObject;
				}

				Transform tf_Item = obj_ScenarioReward.transform.Find ("ItemPosition");
				ItemCard itemCard = null;
				if (0 == tf_Item.childCount) {
					GameObject obj = ResManager.GetObject ("Prefab/Object/", "Prefab_ItemCard");
					itemCard = NGUITools.AddChild (tf_Item.gameObject, obj).GetComponent<ItemCard> ();
				} else {
					itemCard = tf_Item.GetChild (0).GetComponent<ItemCard> ();
				}

				DesignItem designItem = TableManager.Instance.GetDesignItem (designScenario._rewardID);
				if (null != designItem) {
					// A throwaway Item is built only to feed the card display with the reward id
					// and amount.
					Item tempItem = new Item();
					tempItem._designId = designScenario._rewardID;
					tempItem._count = designScenario._rewardValue;
					tempItem._isCondition = true;

					itemCard.setCard(tempItem, BaseCard.CardType.Item_Normal, false, null);
				}

				break;
			}
		} else {
			if (null != tf_ScenarioReward) {
				GameObject.Destroy(tf_ScenarioReward.gameObject);
			}
		}
	}

	/// <summary>
	/// Counts one more collider in the trigger, capped at _colliderCount, so with 2 colliders a
	/// third enter leaves the count at 2. When the area turns visible for the first time, the
	/// sprite is enabled before InitArea, since IsShow must already be true for InitArea's
	/// refreshes to run. On later returns the roots are re-shown and refreshed without rebuilding.
	/// </summary>
	public void TriggerEnter()
	{
		_curShowColliderCount++;
		if(_curShowColliderCount > _colliderCount)
			_curShowColliderCount = _colliderCount;
		
		if(_curShowColliderCount >= 1 && _worldSprite.enabled == false)
		{
			if(_initialize == false)
			{
				_worldSprite.enabled = true;
				
				InitArea();
				
				_infoRoot.SetActive(true);
				if (null != _dungeonRoot)
				{
					_dungeonRoot.SetActive(true);
				}
				_etcRoot.SetActive(true);
				
				UpdateEssenceState();
				UpdateEventEssence();
			}
			else
			{
				_worldSprite.enabled = true;
				
				_infoRoot.SetActive(true);
				if(null != _dungeonRoot)
				{
					_dungeonRoot.SetActive(true);
				}
				_etcRoot.SetActive(true);
				
				UpdateEssenceState();
				UpdateEventEssence();
				UpdateState();
			}
		}
	}
	
	/// <summary>
	/// Counts one collider leaving, floored at 0, and hides the sprite and every overlay root once
	/// none remain. IsShow then reports false, which stops all refreshes until the area is entered
	/// again.
	/// </summary>
	public void TriggerExit()
	{
		_curShowColliderCount--;
		if(_curShowColliderCount < 0)
			_curShowColliderCount = 0;
		
		if(_curShowColliderCount <= 0 && _worldSprite.enabled == true)
		{
			_worldSprite.enabled = false;
			
			if(null != _infoRoot)
			{
				_infoRoot.SetActive(false);
			}
			if(null != _dungeonRoot)
			{
				_dungeonRoot.SetActive(false);
			}
			if(null != _etcRoot)
			{
				_etcRoot.SetActive(false);
			}
			if(null != _essenceRoot)
			{
				_essenceRoot.SetActive(false);
			}
			if(null != _eventEssenceRoot)
			{
				_eventEssenceRoot.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// A missing sprite counts as hidden.
	/// </summary>
	public bool IsShow()
	{
        if (null == _worldSprite)
            return false;

		return _worldSprite.enabled;
	}
	
	/// <summary>
	/// Dispatches button presses by object name. With a world record this covers dungeon, monster,
	/// search, visitor and supplier actions; without one it covers the monster-defense button. The
	/// SelectArea tag and the camp buttons are checked after that for every button, whether or not
	/// a world record exists. The dungeon branch can return early once an event popup or message
	/// has been handled.
	/// </summary>
	public void WorldMessage(UIButton btn)
	{
		if(null != _world)
		{
			if(btn.gameObject.name.Equals("Dungeon"))
			{
				Dungeon dungeon = Global.Instance.GetInventory().GetDungeon(_world._dungeonIdx);
				if(null != dungeon)
				{
					if(!Global.Instance._GameData._expeditionInfo._isExpedition)
					{
						// Outside expeditions, an owned dungeon with a running event opens that
						// event's popup instead of the dungeon popup; the method returns even if
						// the event matches none of the three types.
						if (Global.Instance._GameData._inventory._dicDungeonEvent.ContainsKey(_world._dungeonIdx))
						{
							DungeonEvent dungeonEvent = Global.Instance._GameData._inventory._dicDungeonEvent[_world._dungeonIdx];
							if (dungeonEvent.isEventTime())
							{
								Dungeon curDungeon = Global.Instance.GetInventory().GetDungeon(_world._dungeonIdx);
								if (dungeonEvent is DungeonEventAttacked)
								{
									PopupDungeonEventAttacked popup = PopupManager.Instance.Show<PopupDungeonEventAttacked>(PopupManager.PopupType.DungeonEvent_Attacked);
									popup.InitPopup(curDungeon);
								}
								
								else if (dungeonEvent is DungeonEventCollapse)
								{
									PopupDungeonEventCollapse popup = PopupManager.Instance.Show<PopupDungeonEventCollapse>(PopupManager.PopupType.DungeonEvent_Collapse);
									popup.InitPopup(curDungeon);
								}
								
								else if (dungeonEvent is DungeonEventStrike)
								{
									PopupDungeonEventStrike popup = PopupManager.Instance.Show<PopupDungeonEventStrike>(PopupManager.PopupType.DungeonEvent_Strike);
									popup.InitPopup(curDungeon);
								}

								return;
							}
						}
					}
					
					// During an expedition of type expedition, a running event only shows a
					// message. Without one, the dungeon is requested from the server, with the
					// button handed to the request.
					if (Global.Instance._GameData._expeditionInfo._type == ExpeditionInfo.eType.expedition && Global.Instance._GameData._expeditionInfo._isExpedition)
					{
						bool isFindEvent = false;
						if (Global.Instance._GameData._expeditionInfo._dicDungeonEvent.ContainsKey(_world._dungeonIdx))
						{
							DungeonEvent dungeonEvent = Global.Instance._GameData._expeditionInfo._dicDungeonEvent[_world._dungeonIdx];
							if (null != dungeonEvent && dungeonEvent.isEventTime())
							{
								if (dungeonEvent is DungeonEventAttacked)
								{
									InstanceMsg.Instance.AddMsg(60702, InstanceMsg.Position.Top, 1.0f);
								}
								else if (dungeonEvent is DungeonEventCollapse)
								{
									InstanceMsg.Instance.AddMsg(60722, InstanceMsg.Position.Top, 1.0f);
								}
								else if (dungeonEvent is DungeonEventStrike)
								{
									InstanceMsg.Instance.AddMsg(60742, InstanceMsg.Position.Top, 1.0f);
								}
								isFindEvent = true;
							}
						}

						if (false == isFindEvent)
						{
							WWWExpeditionGetDungeon www01 = WebConnector.Instance.Add<WWWExpeditionGetDungeon>();
							www01._inputParam._dungeonIdx = _world._dungeonIdx;
							www01._reqButton = btn;
							www01.Req();
						}
					}
					else
					{
						// Every other case opens the normal or fortress dungeon popup on its State
						// tab.
						DesignDungeon designDungeon = dungeon.GetDesignDungeon();
						if (designDungeon._type == DesignDungeon.Type.Normal || designDungeon._type == DesignDungeon.Type.Special)
						{
							PopupDungeon popup = PopupManager.Instance.Show<PopupDungeon>(PopupManager.PopupType.Dungeon);
							popup.InitPopup(_world._dungeonIdx, false, PopupDungeon.Tab.State);
						}
						else if (designDungeon._type == DesignDungeon.Type.Fortress)
						{
							PopupDungeonFortress popup = PopupManager.Instance.Show<PopupDungeonFortress>(PopupManager.PopupType.DungeonFortress);
							popup.InitPopup(_world._dungeonIdx, false, PopupDungeonFortress.Tab.State);
						}
					}
				}
				else
				{
					// With no owned dungeon, the press refers to a found dungeon: expeditions only
					// get a message, otherwise the occupy popup for the dungeon's type opens.
					if (Global.Instance._GameData._expeditionInfo._isExpedition)
					{
						InstanceMsg.Instance.AddMsg(60484, InstanceMsg.Position.Top, 1.0f);
						return;
					}

					DesignDungeon designDungeon = TableManager.Instance.GetDungeon(_world._findDungeonId);
					if (designDungeon._type == DesignDungeon.Type.Normal || designDungeon._type == DesignDungeon.Type.Special)
					{
						PopupDungeonOccupy popup = PopupManager.Instance.Show<PopupDungeonOccupy>(PopupManager.PopupType.DungeonOccupy);
						popup.InitPopup(_world._worldId, _world._findDungeonId);
					}
					else if (designDungeon._type == DesignDungeon.Type.Fortress)
					{
						PopupDungeonFortressOccupy popup = PopupManager.Instance.Show<PopupDungeonFortressOccupy>(PopupManager.PopupType.DungeonFortressOccupy);
						popup.InitPopup(_world._worldId, _world._findDungeonId);
					}
				}
			}
			else if(btn.gameObject.name.Equals("Monster"))
			{
				if (!Global.Instance._GameData._expeditionInfo._isExpedition)
				{
					DesignMonster designMonster = TableManager.Instance.GetMonster(_world._findMonsterId);
					if (null != designMonster)
					{
						PopupFindMonster popup = PopupManager.Instance.Show<PopupFindMonster>(PopupManager.PopupType.FindMonster);
						popup.InitPopup(_world);
					}
				}
			}
			else if(btn.gameObject.name.Equals("Searching"))
			{
				if (!Global.Instance._GameData._expeditionInfo._isExpedition)
				{
					// Exploration still running opens the info popup. Once turns are over, the
					// press collects the result, but only when the inventory check isItemFull(0)
					// passes.
					if (0 < GetLeftTurn())
					{
						PopupSearchInfo popup = PopupManager.Instance.Show<PopupSearchInfo>(PopupManager.PopupType.SearchInfo);
						popup.InitPopup(_world._worldId);
					}
					else
					{
						if (Global.Instance._GameData.isItemFull(0))
						{
							InstanceMsg.Instance.AddMsg(TableManager.String(53520), InstanceMsg.Position.Center, 1.0f);
							return;
						}

						WWWResultExploreWorld www = WebConnector.Instance.Add<WWWResultExploreWorld>();
						www._inputParam._worldIdx = _world._idx;
						www._inputParam._worldId = _world._worldId;
						www._inputParam._charIdx = _world._charIdx;
						www._inputParam._charId = _world._charId;
						www._inputParam._useCash = false;
						www._inputParam._useExploreAP = false;
						www._reqButton = btn;
						www.Req();
					}
				}
			}
			else if(btn.gameObject.name.Equals("SearchComplete"))
			{

			}
			else if(btn.gameObject.name.Equals("Visitor"))
			{
				// Claims visitor rewards for the owned dungeon, sending the visitor count
				// currently held for it.
				if (!Global.Instance._GameData._expeditionInfo._isExpedition && _world._dungeonIdx > 0)
				{
					Dungeon curDungeon = Global.Instance._GameData._inventory.GetDungeon(_world._dungeonIdx);

					if (curDungeon != null)
					{
						WWWExpeditionReward www = WebConnector.Instance.Add<WWWExpeditionReward>();
						www._inputParam._dungeonIdx = _world._dungeonIdx;
						www._inputParam._expeditionCount = curDungeon._expeditionCount;
						www._reqButton = btn;
						www.Req();
					}
				}
			}
			else if(btn.gameObject.name.Equals("Supplier"))
			{
				if (!Global.Instance._GameData._expeditionInfo._isExpedition && 0 < _world._findEssenceIdx)
				{
					WWWGetEssence www = WebConnector.Instance.Add<WWWGetEssence>();
					www._inputParam._idxList.Add(_world._findEssenceIdx);
					www._inputParam._openPopup = true;
					www._reqButton = btn;
					www.isCreateIndicator = true;
					www.Req();
				}
			}
			else if(btn.gameObject.name.Equals("GetEssence"))
			{
				if (!Global.Instance._GameData._expeditionInfo._isExpedition && 0 < _world._findEssenceIdx)
				{
					WWWGetEssenceProduction www = WebConnector.Instance.Add<WWWGetEssenceProduction>();
					www._inputParam._essenceIdx = _world._findEssenceIdx;
					www._inputParam._isClose = false;
					www._reqButton = btn;
					
					www.Req();
				}
			}
			else if(btn.gameObject.name.Equals("Win"))
			{
				if (!Global.Instance._GameData._expeditionInfo._isExpedition && 0 < _world._findEssenceIdx)
				{
					WWWGetEssenceDefence www = WebConnector.Instance.Add<WWWGetEssenceDefence>();
					www._inputParam._essenceIdx = _world._findEssenceIdx;
					www._inputParam._isClose = false;
					www._reqButton = btn;
					www.Req();
				}
			}
			else if(btn.gameObject.name.Equals("Lose"))
			{
				if (!Global.Instance._GameData._expeditionInfo._isExpedition && 0 < _world._findEssenceIdx)
				{
					WWWGetEssenceOffense www = WebConnector.Instance.Add<WWWGetEssenceOffense>();
					www._inputParam._essenceIdx = _world._findEssenceIdx;
					www._reqButton = btn;
					www.Req();
				}
			}
		}
		else
		{
			if(btn.gameObject.name.Equals("MonsterDefense"))
			{
				if (!Global.Instance._GameData._expeditionInfo._isExpedition)
				{
					PopupBattle popup = PopupManager.Instance.Show<PopupBattle>(PopupManager.PopupType.Battle);
					List<int> monsterIdList = new List<int>();
					monsterIdList = _designWorld._defenseMonsterList;
					popup.InitPopup(_worldID, monsterIdList, Battle.BattleType.Battle_Open_Region, 0, 0, null, _designWorld._buffSkillList);
					
					Tutorial.CheckTutorial(DesignTutorial.Group.MonsterDefense);
				}
			}
		}
		
		// Any button tagged SelectArea opens the search popup for this world outside expeditions.
		if(btn.gameObject.tag.Equals("SelectArea"))
		{
			if (Global.Instance._GameData._expeditionInfo._isExpedition)
			{
				return;
			}

			PopupSearch popup = PopupManager.Instance.Show<PopupSearch>(PopupManager.PopupType.Search);
			popup.InitPopup(_worldID);
		}
		
		if(btn.gameObject.name.Equals("CampIcon"))
		{
			if (Global.Instance._GameData._expeditionInfo._isExpedition)
			{
				return;
			}
			
			// A camp with time left opens its info popup. An expired camp is reported and
			// collected, which is blocked only when the inventory is full and the camp still holds
			// items.
			WorldCamp camp = Global.Instance.GetInventory().GetWorldCamp(_worldID);
            TimeSpan remainTime = camp._endTime - DateTime.UtcNow.AddHours(9f);

			if (0 < remainTime.TotalSeconds)
			{
				PopupCampInfo popup = PopupManager.Instance.Show<PopupCampInfo>(PopupManager.PopupType.CampInfo);
				popup.InitPopup(_worldID);
			}
            //남겨진 흔적
            else
            {
				if (Global.Instance._GameData.isItemFull(0) && camp._itemCount > 0)
				{
					InstanceMsg.Instance.AddMsg(TableManager.String(55702), InstanceMsg.Position.Center, 1.0f);
					return;
				}

				WWWReportWorldCamp2 www = WebConnector.Instance.Add<WWWReportWorldCamp2>();
                www._inputParam._campId = camp._campId;
				www._inputParam._campIdx = camp._campIdx;
                www._inputParam._worldId = camp._worldId;
                www._reqButton = btn;
                www.Req();
            }
		}
        else if(btn.gameObject.name.Equals("RewardStack"))
        {
			if (Global.Instance._GameData._expeditionInfo._isExpedition)
			{
				return;
			}

			if (Global.Instance._GameData.isItemFull(0))
			{
				InstanceMsg.Instance.AddMsg(TableManager.String(55702), InstanceMsg.Position.Center, 1.0f);
				return;
			}

			WorldCamp camp = Global.Instance.GetInventory().GetWorldCamp(_worldID);
			WWWReportWorldCamp2 www = WebConnector.Instance.Add<WWWReportWorldCamp2>();
			www._inputParam._campId = camp._campId;
			www._inputParam._campIdx = camp._campIdx;
			www._inputParam._worldId = camp._worldId;
			www._reqButton = btn;
			www.Req();
        }
	}
	
	/// <summary>
	/// Handles presses on the event-sanctum overlay, looked up by the world's event essence index;
	/// nothing happens when the inventory has no data for it.
	/// </summary>
	public void EventEssenceMessage(UIButton btn)
	{
		NewEssenceData data = Global.Instance.GetInventory().GetEventEssence(_world._eventEssenceIdx);
		if(null == data)
			return;

		if(btn.gameObject.name.Equals("Sanctum"))
		{
			WWWGetEventEssenceDetail www = WebConnector.Instance.Add<WWWGetEventEssenceDetail>();
			www._inputParam._eventEssenceIdx = data._idx;
			www._reqButton = btn;
			www.isCreateIndicator = true;
			www.Req();
		}
		else if(btn.gameObject.name.Equals("RewardTouch"))
		{
			// States 1 and 3 collect production and state 2 opens the detail view, matching the
			// markers UpdateEventEssence shows for each state.
			if (1 == data._essenceState) //소모성제작
			{
				WWWGetEventEssenceProduction www = WebConnector.Instance.Add<WWWGetEventEssenceProduction>();
                www._inputParam._eventEssenceIdx = data._idx;
				www._inputParam._eventEssenceId = data._essenceId;
                www._reqButton = btn;
                www.Req();
            }
            else if (2 == data._essenceState)	//초대전 상태
            {
				WWWGetEventEssenceDetail www = WebConnector.Instance.Add<WWWGetEventEssenceDetail>();
				www._inputParam._eventEssenceIdx = data._idx;
				www._reqButton = btn;
				www.isCreateIndicator = true;
				www.Req();
			}
			else if (3 == data._essenceState) // 초대운영중
			{
				WWWGetEventEssenceProduction www = WebConnector.Instance.Add<WWWGetEventEssenceProduction>();
				www._inputParam._eventEssenceIdx = data._idx;
				www._inputParam._eventEssenceId = data._essenceId;
				www._reqButton = btn;
				www.Req();
			}
		}
		else if(btn.gameObject.name.Equals("NoReward"))
		{
			WWWCloseEventEssence www = WebConnector.Instance.Add<WWWCloseEventEssence>();
			www._inputParam._worldIdx = _world._idx;
			www._inputParam._worldId = _world._worldId;
			www._inputParam._eventEssenceIdx = data._idx;
			www._inputParam._eventEssenceId = data._essenceId;
			www._reqButton = btn;
			www.Req();
		}
        else if (btn.gameObject.name.Equals("NotOccupy"))
        {
			WWWGetEventEssenceDetail www = WebConnector.Instance.Add<WWWGetEventEssenceDetail>();
			www._inputParam._eventEssenceIdx = data._idx;
			www._reqButton = btn;
			www.isCreateIndicator = true;
			www.Req();
		}
	}

	public World GetWorld()
	{
		return _world;
	}

	public DesignWorld GetDesignWorld()
	{
		return _designWorld;
	}

	public GameObject GetDungeonRoot()
	{
		return _dungeonRoot;
	}
	
	public GameObject GetETCRoot()
	{
		return _etcRoot;
	}
	
	/// <summary>
	/// Plays the world-open effect; when its sequence ends, EndOpenEffect refreshes this area and
	/// the areas the design lists as opened by it.
	/// </summary>
	public void OpenEffect()
	{
		GameObject prefab = ResManager.GetObject("FxData/", "Prefab_OpenWorld");
		GameObject obj = NGUITools.AddChild(gameObject, prefab);
		AnimationSequence aniSequence = obj.AddComponent<AnimationSequence>();
		aniSequence.PlaySequence("FxDestroy", EndOpenEffect);
	}
	
	/// <summary>
	/// The effect is placed under the Etc root and animated on its "axis" child, so
	/// EndOpenRegionEffect removes the whole instance by destroying that child's parent.
	/// </summary>
	public void OpenRegionEffect()
	{
		GameObject prefab = ResManager.GetObject("FxData/", "Prefab_FX_WorldMonsterAttacked");
		GameObject obj = NGUITools.AddChild(_etcRoot, prefab);
		AnimationSequence aniSequence = obj.transform.Find("axis").gameObject.AddComponent<AnimationSequence>();
		aniSequence.PlaySequence("Ani_FX_WorldMonsterAttacked", EndOpenRegionEffect);
	}

	/// <summary>
	/// Refreshes this area first, then asks the current WorldScene's manager to update every area
	/// in the design's open list; if the current scene is not a WorldScene, those updates are
	/// skipped.
	/// </summary>
	public void EndOpenEffect(GameObject obj)
	{
		UpdateWorldInfo();
		
		DesignWorld designWorld = TableManager.Instance.GetWorld(_worldID);
		foreach(int id in designWorld._openAreaList)
		{
			WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
			if (null != worldScene)
			{
				worldScene.GetWorldManager().UpdateWorldState(id);
			}
		}
	}
	
	public void EndOpenRegionEffect(GameObject obj)
	{
		Destroy(obj.transform.parent.gameObject);
	}
	
	/// <summary>
	/// Saves the current tint and highlights the area. The green for None matches _fastSearchColor,
	/// so UpdateState leaves it alone; the red for other selection types does not. Deselecting
	/// restores the saved tint.
	/// </summary>
	public void SelectFastSearch(bool select, CompFastSearch.SelectWorldType selectWorldType = CompFastSearch.SelectWorldType.None)
	{
		if(select)
		{
			_beforeColor = _worldSprite.color;
			if(CompFastSearch.SelectWorldType.None == selectWorldType)
			{
				_worldSprite.color = new Color(0.0666666701f, 0.8980392f, 0.41568628f);
			}
			else
			{
				_worldSprite.color = Color.red;
			}
		}
		else
		{
			_worldSprite.color = _beforeColor;
		}
	}
	
	/// <summary>
	/// Turns left is the world's total plus extra explore turns, minus shortened turns and the
	/// scheduler's global turn count, floored at 0. Example: 100 + 5 - 2 - 98 = 5, and anything
	/// negative becomes 0. A null world gives 0.
	/// </summary>
	public int GetLeftTurn()
	{
		if(null == _world)
			return 0;
		
		int addTurn = Global.Instance.GetInventory().GetExploreTurn(_worldID, _world._charIdx);
		int leftTurn = (int)(_world._totalTurn + addTurn - _world._shortenTurn - Scheduler.Instance._data._totalTurn);
		leftTurn = Mathf.Max(0, leftTurn);
		
		return leftTurn;
	}
	
	/// <summary>
	/// Returns only the extra explore turns for this world and character; this value is used as the
	/// denominator of the search progress bar.
	/// </summary>
	public int GetMaxTurn()
	{
		if(null == _world)
			return 0;
		
		int addTurn = Global.Instance.GetInventory().GetExploreTurn(_worldID, _world._charIdx);
		
		return addTurn;
	}
	
	/// <summary>
	/// Hides the search spine while CheckOpenPopup(None) reports true, unless the fast-search popup
	/// object exists, and shows it again once that check is false.
	/// </summary>
	private void UpdateSearchSpinObj()
	{
		if (null == _searchSpineObject)
			return;
		
		bool isActivePopup = PopupManager.Instance.CheckOpenPopup(PopupManager.PopupType.None);
		
		if(_searchSpineObject.activeInHierarchy && isActivePopup)
		{
			GameObject popupObject = PopupManager.Instance.GetPopup(PopupManager.PopupType.FastSearch);
			
			if(null == popupObject)
			{
				_searchSpineObject.SetActive(false);
			}
		}
		
		else if (!_searchSpineObject.activeInHierarchy && !isActivePopup)
		{
			_searchSpineObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Hides the supplier gate while the fast-search popup is open and shows it otherwise; it does
	/// nothing until both the supplier overlay and its gate exist.
	/// </summary>
	private void UpdateEssenceGate()
	{
		if(null == _essenceSwitch)
			return;
		
		if(null == _essenceGate)
			return;
		
		bool isActivePopup = PopupManager.Instance.CheckOpenPopup(PopupManager.PopupType.FastSearch);
		
		if(_essenceGate.activeSelf && isActivePopup)
		{
			_essenceGate.SetActive(false);
		}
		else if(!_essenceGate.activeSelf && !isActivePopup)
		{
			_essenceGate.SetActive(true);
		}
	}
	
	/// <summary>
	/// Shows a found monster that still has time. With no exploration running, or during an
	/// expedition, the standalone icon and timer are used; with exploration running, the combined
	/// monster-and-search panel is used instead, and UpdateState reads that panel's active state
	/// right after. The button sprite marks bosses. When time is up, both timer labels are hidden.
	/// </summary>
	private void UpdateFindedMonsterState(int findMonsterId)
	{
		DesignMonster designMonster = TableManager.Instance.GetMonster(findMonsterId);
		if (null == designMonster)
			return;
		
		TimeSpan remainTime = _world._findMonsterRemain;
		if (0.0 < remainTime.TotalMilliseconds)
		{
			UIButton tempBtn = null;
			if(Global.Instance._GameData._expeditionInfo._isExpedition || 1 > _world._charIdx)
			{
				_etcRoot.transform.Find("Monster").gameObject.SetActive(true);
				_monsterLimitTime.gameObject.SetActive(true);
				_monsterLimitTime.text = string.Format("{0:00}:{1:00}", remainTime.Hours, remainTime.Minutes);
				
				_searchMonster.SetActive(false);
				_searchMonster.transform.Find("Monster").gameObject.SetActive(false);
				_searchMonsterLimitTime.gameObject.SetActive(false);
				
				tempBtn = _etcRoot.transform.Find("Monster").GetComponent<UIButton>();
			}
			else
			{
				_etcRoot.transform.Find("Monster").gameObject.SetActive(false);
				_monsterLimitTime.gameObject.SetActive(false);
				
				_searchMonster.SetActive(true);
				_searchMonster.transform.Find("Monster").gameObject.SetActive(true);
				_searchMonsterLimitTime.gameObject.SetActive(true);
				
				tempBtn = _searchMonster.transform.Find("Monster").GetComponent<UIButton>();
			}
			
			if (null != tempBtn)
			{
				if (0 != designMonster._isBoss)
				{
					tempBtn.normalSprite = "monster_worldboss";
				}
				else
				{
					tempBtn.normalSprite = "monster_dungeon";
				}
			}
		}
		else
		{
			_monsterLimitTime.gameObject.SetActive(false);
			_searchMonsterLimitTime.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Resets the five dungeon markers, then shows at most one event marker for an event that is
	/// currently running, taken from the expedition or the inventory event table. With no event
	/// visible, NoGood shows for an owned dungeon whose state index is not 5. If NoGood is still
	/// off, a design with reserves shows it when the reserves are empty. Visitor shows the visitor
	/// count when no event marker is visible.
	/// </summary>
	private void UpdateDungeonEventState(long dungeonIdx)
	{
		if(null == _dungeonRoot)
			return;
		
		Transform attackedTransform = _dungeonRoot.transform.Find("Dungeon").Find("Attacked");
		Transform collapseTransform = _dungeonRoot.transform.Find("Dungeon").Find("Collapse");
		Transform strikeTransform = _dungeonRoot.transform.Find("Dungeon").Find("Strike");
		Transform visitorTransform = _dungeonRoot.transform.Find("Dungeon").Find("Visitor");
		Transform noGoodTransform = _dungeonRoot.transform.Find("Dungeon").Find("NoGood");
	
		attackedTransform.gameObject.SetActive(false);
		collapseTransform.gameObject.SetActive(false);
		strikeTransform.gameObject.SetActive(false);
		visitorTransform.gameObject.SetActive(false);
		noGoodTransform.gameObject.SetActive(false);
	
		DungeonEvent dungeonEvent = null;
		if(Global.Instance._GameData._expeditionInfo._isExpedition)
		{
			if(Global.Instance._GameData._expeditionInfo._dicDungeonEvent.ContainsKey(dungeonIdx))
				dungeonEvent = Global.Instance._GameData._expeditionInfo._dicDungeonEvent[dungeonIdx];
		}
		else
		{
			if(Global.Instance._GameData._inventory._dicDungeonEvent.ContainsKey(dungeonIdx))
				dungeonEvent = Global.Instance._GameData._inventory._dicDungeonEvent[dungeonIdx];
		}
		
		// The dungeon is always looked up in the player's inventory, even during an expedition.
		Dungeon curDungeon = Global.Instance._GameData._inventory.GetDungeon(dungeonIdx);
		
		if(dungeonEvent is DungeonEventAttacked)
		{
			attackedTransform.gameObject.SetActive(dungeonEvent.isEventTime());
		}
		
		else if(dungeonEvent is DungeonEventCollapse)
		{
			collapseTransform.gameObject.SetActive(dungeonEvent.isEventTime());
		}
		
		else if(dungeonEvent is DungeonEventStrike)
		{
			strikeTransform.gameObject.SetActive(dungeonEvent.isEventTime());
		}
		
		if(!attackedTransform.gameObject.activeSelf && !collapseTransform.gameObject.activeSelf && !strikeTransform.gameObject.activeSelf)
		{
			if (null != curDungeon)
			{
				DesignDungeonState curDungeonState = curDungeon.GetDungeonState();
				if(curDungeonState._index != 5)
				{
					noGoodTransform.gameObject.SetActive(true);
				}
			}
		}
		
		if (!noGoodTransform.gameObject.activeInHierarchy && null != curDungeon)
		{
			DesignDungeon designDungeon = TableManager.Instance.GetDungeon(curDungeon._dungeonId);
			if(0 < designDungeon._reserves)
				noGoodTransform.gameObject.SetActive(curDungeon.EmptyReserves());
			else
				noGoodTransform.gameObject.SetActive(false);
		}
		
		if(!attackedTransform.gameObject.activeInHierarchy && !collapseTransform.gameObject.activeInHierarchy && !strikeTransform.gameObject.activeInHierarchy && null != curDungeon && 0 < curDungeon._expeditionCount)
		{
			visitorTransform.gameObject.SetActive(true);
			UILabel label = visitorTransform.Find("Label").GetComponent<UILabel>();
			label.text = string.Format("{0}", curDungeon._expeditionCount);
			
			// The visitor-reward tutorial is only checked when no popup or message box is open, no
			// expedition runs and that tutorial is not yet complete.
			if(!PopupManager.Instance.CheckOpenPopup(PopupManager.PopupType.None) && !MsgBox.Instance.IsMsgBoxOpen()
			   && !Global.Instance._GameData._expeditionInfo._isExpedition && !Tutorial.IsTutorialComplete(DesignTutorial.Group.ExpeditionReward))
			{
				Tutorial.CheckTutorial(DesignTutorial.Group.ExpeditionReward);
			}
		}
	}
	
	/// <summary>
	/// Runs once per second from Update. When the monster is gone or an expedition runs, a visible
	/// standalone timer triggers UpdateState to hide it. When neither timer label is visible, a
	/// full UpdateState lays the monster out; otherwise the visible label's text is updated.
	/// Whenever the standalone label is showing, the method ends with a full UpdateState.
	/// </summary>
	private void UpdateMonsterState()
	{
		if (Global.Instance._GameData._expeditionInfo._isExpedition || !(0 < _world._findMonsterId))
		{
			if(_monsterLimitTime.gameObject.activeSelf)
				UpdateState();
			
			return;
		}
		
		TimeSpan remainTime = _world._findMonsterRemain;
		if (!_monsterLimitTime.gameObject.activeSelf && !_searchMonsterLimitTime.gameObject.activeSelf)
		{
			UpdateState();
		}
		else if (_monsterLimitTime.gameObject.activeSelf)
		{
			_monsterLimitTime.text = string.Format("{0:00}:{1:00}", remainTime.Hours, remainTime.Minutes);
		}
		else if (_searchMonsterLimitTime.gameObject.activeSelf)
		{
			int leftTurn = GetLeftTurn(); 
			_searchMonsterLimitTime.text = string.Format("{0:00}:{1:00}", remainTime.Hours, remainTime.Minutes);
			_searchMonsterTurn.text = (0 < leftTurn) ? string.Format(TableManager.String(51301), leftTurn) : TableManager.String(51257);
		}
		
		if (_monsterLimitTime.gameObject.activeSelf)
			UpdateState();
	}
	
	/// <summary>
	/// Creates the camp overlay once, under Etc or directly on world 1, wired to WorldMessage. Each
	/// call refills the icon, remaining time, level and the reward stack, which is hidden when the
	/// item count is 0.
	/// </summary>
	public void UpdateCamp()
	{
		if (_initialize == false)
			return;
		
		if (!IsShow())
			return;
		
		if (0 >= _world._campId)
		{
			if (null != _campRoot)
				_campRoot.SetActive(false);
			
			return;
		}
		
		WorldCamp worldCamp = Global.Instance.GetInventory().GetWorldCamp(_world._worldId);

		if (null == worldCamp)
			return;
		
		if (null == _campRoot)
		{
			if(1 != _worldID)
			{
				_campRoot = NGUITools.AddChild(transform.Find("EtcPosition").Find("Etc").gameObject, _prefabWorldCamp);
				_campRoot.name = "Camp";
			}
			else
			{
				_campRoot = NGUITools.AddChild(gameObject, _prefabWorldCamp);
				_campRoot.name = "Camp";
			}
			
			SceneDirector.BuildButtonMessage(_campRoot, this, "WorldMessage");
		}
		
		_campRoot.SetActive(true);
		
		DesignWorldCamp designCamp = TableManager.Instance.GetDesignWorldCamp(worldCamp._campId);
		Transform campIcon = _campRoot.transform.Find("CampIcon");
		UISprite campSprite = campIcon.Find("Icon").GetComponent<UISprite>();
		campSprite.atlas = ResManager.GetAtlas(designCamp._folder, designCamp._atlas);
		campSprite.spriteName = designCamp._image;
		
		UILabel textLabel = campIcon.Find("TimeLimit").GetComponent<UILabel>();
		// Remaining time uses the same nine-hour shifted clock as the camp's end time; formatting
		// is left to Util.getStrCampRemainTime.
		TimeSpan remainTime = worldCamp._endTime - DateTime.UtcNow.AddHours(9f);
		
		textLabel.text = Util.getStrCampRemainTime(remainTime);
		
		UILabel levelLabel = campIcon.Find("Lv").GetComponent<UILabel>();
		levelLabel.text = "" + worldCamp._level;
		
		Transform stackTransfomr = campIcon.Find("RewardStack");
		
		if(0 == worldCamp._itemCount)
		{
			stackTransfomr.gameObject.SetActive(false);
		}
		else
		{
			stackTransfomr.gameObject.SetActive(true);
			UILabel stackLabel = stackTransfomr.Find("Label").GetComponent<UILabel>();
			stackLabel.text = "" + worldCamp._itemCount;
		}
	}
	
	/// <summary>
	/// Keeps the event-sanctum overlay in step; it runs every frame. No sanctum index destroys the
	/// overlay. Missing data sends a single detailed request and arms a one-minute timer. Otherwise
	/// the target make count comes from the production design for state 1 or the invite design for
	/// states 2 and 3, and is 0 for any other state. The overlay is built once, then its NotOccupy,
	/// RewardTouch and NoReward markers are updated.
	/// </summary>
	public void UpdateEventEssence()
	{
		if (_initialize == false)
			return;
		
		if (!IsShow())
			return;
		
		if (Global.Instance._GameData._expeditionInfo._isExpedition)
		{
			return;
		}
		
		if(null == _world)
			return;
		
		if(0 >= _world._eventEssenceIdx)
        {
            Util.SafeDestroy(ref _eventEssenceRoot);
            return;
		}
		
		NewEssenceData eventEssenceData = Global.Instance.GetInventory().GetEventEssence(_world._eventEssenceIdx);

		if(null == eventEssenceData)
		{
			if(!isInitLoadEventEssence)
			{
				WWWCalcEventEssence www = WebConnector.Instance.Add<WWWCalcEventEssence>();
				www._inputParam._eventEssenceIdx = _world._eventEssenceIdx;
				www._inputParam._isDetailData = true;
				www.Req();
				
				_nextUpdateTime = DateTime.UtcNow.AddHours(9f).AddMinutes(1d);
				isInitLoadEventEssence = true;
			}
			
			return;
		}
		
		int makeCount = 0;
		if (1 == eventEssenceData._essenceState)
		{
			DesignEventEssenceProduction production = TableManager.Instance.getEventEssenceProduction(eventEssenceData._essenceId);
			makeCount = production._makeCount;
		}
		else if (2 == eventEssenceData._essenceState || 3 == eventEssenceData._essenceState)
		{
			DesignEventEssenceInvite invite = TableManager.Instance.getEventEssenceInvite(eventEssenceData._essenceId);
			makeCount = invite._makeCount;
		}

		// After each minute, if production is still short of the target, the request flag is
		// cleared and the timer re-armed. Example: timer 12:00:00, 7 of 10 made at 12:00:01, so
		// one new request goes out and the next check is at 12:01:01; once 10 of 10 are made, no
		// more requests follow.
		if(_nextUpdateTime < DateTime.UtcNow.AddHours(9f))
		{
            if (eventEssenceData._makeCount < makeCount)
            {
				isInitLoadEventEssence = false;
				_nextUpdateTime = DateTime.UtcNow.AddHours(9f).AddMinutes(1d);
			}
		}

		if(!isInitLoadEventEssence)
		{
			WWWCalcEventEssence www = WebConnector.Instance.Add<WWWCalcEventEssence>();
			www._inputParam._eventEssenceIdx = _world._eventEssenceIdx;
			// Detailed data is asked for only when the matching sanctum popup is open on this same
			// sanctum.
			if (1 == eventEssenceData._essenceState)
			{
				PopupEventSanctum popup = PopupManager.Instance.GetPopupScript<PopupEventSanctum>(PopupManager.PopupType.EventSanctum);
				www._inputParam._isDetailData = (null != popup && popup._sanctumIdx == _world._eventEssenceIdx);
			}
			else if (2 == eventEssenceData._essenceState || 3 == eventEssenceData._essenceState)
			{
				PopupInviteSanctum popup = PopupManager.Instance.GetPopupScript<PopupInviteSanctum>(PopupManager.PopupType.InviteSanctum);
				www._inputParam._isDetailData = (null != popup && popup._sanctumIdx == _world._eventEssenceIdx);
			}
			
			www.Req();
			isInitLoadEventEssence = true;
		}

		Transform rewardTouchTf = null;
		// Icon, stat icon, level and reward item are set only when the overlay is first built,
		// from the state and design data at that moment.
		if(null == _eventEssenceRoot)
        {
			string folder = "";
			string atlas = "";
			string image = "";
			int level = 0;

			if (1 == eventEssenceData._essenceState) //소모성제작
			{
				DesignEventEssenceProduction production = TableManager.Instance.getEventEssenceProduction(eventEssenceData._essenceId);
				folder = production._folder;
				atlas = production._atlas;
				image = production._image;
				level = production._level;
			}
			else if (2 == eventEssenceData._essenceState || 3 == eventEssenceData._essenceState)
			{
				DesignEventEssenceInvite invite = TableManager.Instance.getEventEssenceInvite(eventEssenceData._essenceId);
				folder = invite._folder;
				atlas = invite._atlas;
				image = invite._image;
				level = invite._level;
			}

			_eventEssenceRoot = NGUITools.AddChild(transform.Find("DungeonPosition").gameObject, _prefabWorldEventEssence);
			_eventEssenceRoot.name = "SanctumObj";

			UILabel name = _eventEssenceRoot.transform.Find("Name").GetComponent<UILabel>();
			name.gameObject.SetActive(false);

			UISprite sprite = _eventEssenceRoot.transform.Find("Sanctum").GetComponent<UISprite>();
			sprite.atlas = ResManager.GetAtlas(folder, atlas);
			sprite.spriteName = image;

			UISprite statIcon = _eventEssenceRoot.transform.Find("JobIcon").GetComponent<UISprite>();
			// Stat types other than the three listed keep the prefab's sprite.
			NewEssenceData.StatType type = (NewEssenceData.StatType)eventEssenceData._needStatType;
			if (NewEssenceData.StatType.Excavate == type)
			{
				statIcon.spriteName = "jobicon-excavate";
			}
			else if (NewEssenceData.StatType.Produce == type)
			{
				statIcon.spriteName = "jobicon-manage";
			}
			else if (NewEssenceData.StatType.Transport == type)
			{
				statIcon.spriteName = "jobicon-labor";
			}

			UILabel levelLabel = _eventEssenceRoot.transform.Find("LV").GetComponent<UILabel>();
			levelLabel.text = level.ToString();

			rewardTouchTf = _eventEssenceRoot.transform.Find("RewardTouch");
			DesignItem designItem = TableManager.Instance.GetDesignItem(eventEssenceData._makeItemType);

			UISprite itemSprite = rewardTouchTf.Find("Icon").GetComponent<UISprite>();
			itemSprite.atlas = ResManager.GetAtlas(designItem._folder, designItem._atlas);
			itemSprite.spriteName = designItem._image;

			SceneDirector.BuildButtonMessage(_eventEssenceRoot, this, "EventEssenceMessage");
		}
		
		if(!_eventEssenceRoot.activeSelf)
		{
			_eventEssenceRoot.SetActive(true);
		}
		
		// Without an entry for the player in the sanctum's user list, the markers keep their
		// previous state.
		NewEssenceUser eventEssenceUser = eventEssenceData.GetEventEssenceUser(Global.Instance._GameData._userId);
		
		if(null == eventEssenceUser)
			return;
			
		bool isActiveGetText = eventEssenceUser._getEssence > 0;
		bool isNotOccupy = eventEssenceData._essenceState == 2;
		
		Transform notOccupy = _eventEssenceRoot.transform.Find("NotOccupy");
		notOccupy.gameObject.SetActive(isNotOccupy);

		rewardTouchTf = _eventEssenceRoot.transform.Find("RewardTouch");
		rewardTouchTf.gameObject.SetActive(isActiveGetText);

		Transform noReward = _eventEssenceRoot.transform.Find("NoReward");
		// NoReward shows when the player has nothing to collect and production has reached its
		// target; with a target of 10, 10 made and nothing held, it shows.
		bool isActiveNoTextActive = eventEssenceUser._getEssence == 0 && eventEssenceData._makeCount == makeCount;
        noReward.gameObject.SetActive(isActiveNoTextActive);
	}
	
	/// <summary>
	/// Every 20 seconds or more, asks the server to recalculate this world's camp while a character
	/// is assigned to it. Unlike UpdateEssence, the timestamp only moves when a request is actually
	/// sent.
	/// </summary>
	public void RequestUpdateCampState()
    {
		if (Global.Instance._is53591) { return; }
		
        if (null == _world)
            return;

        if (0 == _world._campId)
            return;

        WorldCamp worldCamp = Global.Instance.GetInventory().GetWorldCamp(_worldID);

        if (null == worldCamp)
            return;
		
		if(1 > worldCamp._characterIdx)
            return;

        if (prevCampCheckSeconds == -1 || (int)Math.Truncate(UnityEngine.Time.time) - prevCampCheckSeconds >= 20)
        {
            prevCampCheckSeconds = (int)Math.Truncate(UnityEngine.Time.time);
            WWWCalcWorldCamp www = WebConnector.Instance.Add<WWWCalcWorldCamp>();
			www._inputParam._worldId = worldCamp._worldId;
			www._inputParam._campId = worldCamp._campId;
			www._inputParam._campIdx = worldCamp._campIdx;
            www.Req();
        }
    }
	
	/// <summary>
	/// Shows the suppressor using the camp prefab and its CampIcon layout, under Etc or directly on
	/// world 1, wired to SelectSuppressor. The timer is hidden, the speed-up marker follows
	/// _isBoost, and states 0, 1 and 2 each show their own marker, with state 2 also showing the
	/// stability points.
	/// </summary>
	public void UpdateSuppressor()
	{
		if (_initialize == false)
			return;
		
		if (!IsShow())
			return;
        
        if(0 >= _world._suppressorIdx)
        {
			if(null != _suppressorRoot)
				_suppressorRoot.SetActive(false);
			
            return;
        }
		
        SuppressorData suppressorData = Global.Instance.GetInventory().GetSuppressor(_world._suppressorIdx);
        
        if(null == suppressorData)
            return;

        if (null == _suppressorRoot)
        {
			if(1 != _worldID)
			{
				_suppressorRoot = NGUITools.AddChild(transform.Find("EtcPosition").Find("Etc").gameObject, _prefabWorldCamp);
				_suppressorRoot.name = "SuppressorRoot";
			}
			else
			{
				_suppressorRoot = NGUITools.AddChild(gameObject, _prefabWorldCamp);
				_suppressorRoot.name = "SuppressorRoot";
			}
			
			SceneDirector.BuildButtonMessage(_suppressorRoot, this, "SelectSuppressor");
		}
		
		_suppressorRoot.SetActive(true);
		
		Transform suppressorRoot = _suppressorRoot.transform.Find("CampIcon");
		UISprite suppressorSprite = suppressorRoot.Find("Icon").GetComponent<UISprite>();
		suppressorSprite.atlas = ResManager.GetAtlas("Popup/Atlas/", "Prefab_Popup_DungeonIcon_Atlas");
		suppressorSprite.spriteName = "Suppressor";
		
		suppressorRoot.Find("TimeLimit").gameObject.SetActive(false);
		
		suppressorRoot.Find("SuppressorSpeedUp").gameObject.SetActive(suppressorData._isBoost);
		Transform stateTransfomr = suppressorRoot.Find("SuppressorState");
		
		// All state markers are switched off first, so at most one state marker plus MaxLV ends up
		// visible.
		Util.ActiveChild(stateTransfomr, false);
		if(suppressorData._state == 1) //비활성화 + 레벨업
		{
			stateTransfomr.Find("SuppressorLVUP").gameObject.SetActive(true);
		}
		else if(suppressorData._state == 0) //활성화 + 레벨정지
		{
			stateTransfomr.Find("SuppressorStop").gameObject.SetActive(true);
		}
		else if(suppressorData._state == 2)
		{
			stateTransfomr.Find("SuppressorComplete").gameObject.SetActive(true);
			
			UILabel label = stateTransfomr.Find("SuppressorComplete").Find("Label").GetComponent<UILabel>();
			label.text = suppressorData._stabilityPoint.ToString();
		}
		
		// MaxLV shows once the stability level reaches the number of entries in the design's
		// suppressor value list: with 5 entries, level 5 or more.
		if(suppressorData._stabilityLevel >= _designWorld._needSuppressorValueList.Count)
		{
			stateTransfomr.Find("SuppressorMaxLV").gameObject.SetActive(true);
		}
	}
	
	public void RequestUpdateSuppressor()
    {
		if (Global.Instance._is53591) { return; }
		
        if (null == _world)
            return;

        if (0 == _world._suppressorIdx)
            return;

        SuppressorData supressorData = Global.Instance.GetInventory().GetSuppressor(_world._suppressorIdx);

        if (null == supressorData)
            return;
	}
	
	/// <summary>
	/// The level-up marker sends an upgrade request for the world's suppressor with its current
	/// stability points; any other suppressor button opens the suppressor popup.
	/// </summary>
	public void SelectSuppressor(UIButton btn)
	{
		if(0 >= _world._suppressorIdx)
			return;
		
		if(btn.gameObject.name.Equals("SuppressorLVUP"))
		{
			SuppressorData data = Global.Instance.GetInventory().GetWorldSuppressor(_worldID);
			
			WWWUpgradeSuppressor www = WebConnector.Instance.Add<WWWUpgradeSuppressor>();
			www._inputParam._idx = data._idx;
			www._inputParam._suppressorId = data._suppressorId;
			www._inputParam._stabilityPoint = data._stabilityPoint;
			www.Req();
			
			return;
        }

        PopupSuppressor popup = PopupManager.Instance.Show<PopupSuppressor>(PopupManager.PopupType.Suppressor);
        popup.InitPopup(_worldID);
	}

	/// <summary>
	/// Shows a "+count" pop-up with the item's icon at the sanctum's reward position, after
	/// clearing earlier children of that position, then reparents it to this object. The count is
	/// cast to int before formatting, and the animation starts after 0.1 s. Nothing happens until
	/// the sanctum overlay exists.
	/// </summary>
	public void AddNewEssenceProduction(int itemID, long count)
	{
		if (_initialize == false)
			return;
		
		if (!IsShow())
			return;
		
		if (Global.Instance._GameData._expeditionInfo._isExpedition)
		{
			return;
		}
		
		if(null == _world)
			return;

		if (null == _eventEssenceRoot)
			return;
		
		Transform tfRewardPosition = _eventEssenceRoot.transform.Find("RewardPosition");
		Util.RemoveChild(tfRewardPosition, true);
		
		DesignItem item = TableManager.Instance.GetDesignItem(itemID);
		GameObject fx = NGUITools.AddChild(tfRewardPosition.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ExpeditionVisitorReward"));
		fx.transform.parent = transform;
		
		UISprite iconSprite = fx.transform.Find("Reward").Find("Icon").GetComponent<UISprite>();
		iconSprite.atlas = ResManager.GetAtlas(item._folder, item._atlas);
		iconSprite.spriteName = item._image;

        UILabel count_label = fx.transform.Find("Reward").Find("Label").GetComponent<UILabel>();
        count_label.text = string.Format("+{0:N0}", (int)count);

        AnimationSequence www = fx.transform.Find("Reward").gameObject.AddComponent<AnimationSequence>();
        www.PlaySequence("Ani_ExpeditionVisitorReward", 0.1f, EndAni);
	}
	
	/// <summary>
	/// Receives the animated Reward child and destroys its parent, which removes the whole pop-up.
	/// </summary>
	private void EndAni(GameObject obj)
	{
		Destroy(obj.transform.parent.gameObject);
	}
}
