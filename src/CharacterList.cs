/*
 * Shows the player's characters as a grid of selectable cards, sorted and filtered by a
 * CharacterListSort component for several selection screens. One of the init* entry points stores
 * a mode (enchant target, promotion grade, honor vestiture, enchant item or guild agit) and then
 * calls init. init lays out the cells, builds the sort and filter buttons and applies a default
 * filter chosen by the card type. UpdateViewList and onSortAndFilter rebuild the visible list from
 * the inventory. They drop characters that the active mode rules out, then redraw through
 * initList. Message handles the sort, filter and extend buttons, and selectValidation blocks
 * locked characters on the selling, combining, vestiture-material and enchant screens.
 */
using UnityEngine;
using System.Collections.Generic;
public class CharacterList : ObjectList
{
    protected CharacterListSort _SortScript;

	/// <summary>
	/// When true, the list rebuilds drop characters that the inventory or agit reports as deployed,
	/// exploring, in a sanctum or sanctum invite, in a suppressor or supporting.
	/// </summary>
	private bool					_isDeploySkip = false;
	/// <summary>
	/// Each _notSkip*Idx value is passed as the second argument to the matching inventory or agit
	/// check, next to the character idx.
	/// </summary>
	private long					_notSkipDungeonIdx = 0;
	private long					_notSkipEssenceIdx = 0;
	private long					_notSkipCampIdx = 0;
	private long					_notSkipGuardpostIdx = 0;
	/// <summary>
	/// These three are only set through SetNotSkipSanctumIdx, SetNotSkipSuppressorIdx and
	/// initGuildAgitList, and init does not reset them.
	/// </summary>
	private long					_notSkipSanctumIdx;
	private long					_notSkipSuppressorIdx;
	private long					_notSkipGuildAgitSupportIdx;
    /// <summary>
    /// When set, onSortAndFilter keeps only other copies of this character's design that could
    /// serve as enchant material. It takes priority over the promotion and deploy-skip filters.
    /// </summary>
    private Character _enchantCharacter = null;
    private long _honorVestitureBaseIdx = 0;

	private DesignHonorVestiture _designHonorVestiture = null;

    public int _worldId;

    /// <summary>
    /// -1 turns the promotion filter off, 0 keeps every character below the max grade, and a
    /// positive N keeps only grade N-1.
    /// </summary>
    private int _promotionItemGradeFilter = -1;
	/// <summary>
	/// Stores the enchant target before init, because init reads none of the mode fields and leaves
	/// them untouched. Calling another init* on the same list therefore keeps any mode set earlier.
	/// </summary>
	public void initEnchantList(Character enchantCharacter, BaseCard.CardType type, int countEachLine, int selectedCount, selectDelegate selectDelegate=null, bool isDeploySkip=false, long notSkipDungeonIdx=0, long notSkipEssenceIdx=0, long notSkipCampIdx=0, long notSkipGuardpostIdx = 0)
	{
		_enchantCharacter = enchantCharacter;
		init(type, countEachLine, selectedCount, selectDelegate, isDeploySkip, notSkipDungeonIdx, notSkipEssenceIdx, notSkipCampIdx, notSkipGuardpostIdx);
	}

    /// <summary>
    /// The promotion filter is only consulted in onSortAndFilter when no enchant character is set.
    /// </summary>
    public void initPromotionItemList(int filterGrade, BaseCard.CardType type, int countEachLine, int selectedCount, selectDelegate selectDelegate = null, bool isDeploySkip = false, long notSkipDungeonIdx = 0, long notSkipEssenceIdx = 0, long notSkipCampIdx = 0, long notSkipGuardpostIdx = 0)
    {
        _promotionItemGradeFilter = filterGrade;
        init(type, countEachLine, selectedCount, selectDelegate, isDeploySkip, notSkipDungeonIdx, notSkipEssenceIdx, notSkipCampIdx, notSkipGuardpostIdx);
    }

	/// <summary>
	/// The base idx is removed from the list, and its design id stands in when the vestiture entry
	/// asks for a character id of 0.
	/// </summary>
	public void initHonorVestitureList(long honorVestitureBaseIdx, DesignHonorVestiture designHonorVestiture, BaseCard.CardType type, int countEachLine, int selectedCount, selectDelegate selectDelegate = null, bool isDeploySkip = false, long notSkipDungeonIdx = 0, long notSkipEssenceIdx = 0, long notSkipCampIdx = 0, long notSkipGuardpostIdx = 0)
	{
		_honorVestitureBaseIdx = honorVestitureBaseIdx;
		_designHonorVestiture = designHonorVestiture;
		init(type, countEachLine, selectedCount, selectDelegate, isDeploySkip, notSkipDungeonIdx, notSkipEssenceIdx, notSkipCampIdx, notSkipGuardpostIdx);
	}
    bool _isCharacterEnchantItem = false;
	public void initEnchantItemList(BaseCard.CardType type, int countEachLine, int selectedCount, selectDelegate selectDelegate = null, bool isDeploySkip = false, long notSkipDungeonIdx = 0, long notSkipEssenceIdx = 0, long notSkipCampIdx = 0, long notSkipGuardpostIdx = 0)
	{
        // Once set, this flag stays true for the life of the component, because no method here
        // clears it.
        _isCharacterEnchantItem = true;
		init(type, countEachLine, selectedCount, selectDelegate, isDeploySkip, notSkipDungeonIdx, notSkipEssenceIdx, notSkipCampIdx, notSkipGuardpostIdx);
	}
	public void initGuildAgitList(int countEachLine, int selectedCount, selectDelegate selectDelegate = null, long notSkipGuildAgitSupportIdx = 0)
	{
		// Set before init, because init does not touch the agit exemption. The agit type and
		// deploy skipping are forced on for this screen.
		_notSkipGuildAgitSupportIdx = notSkipGuildAgitSupportIdx;
		_isCheckNewMark = true;

		init(BaseCard.CardType.Character_AgitFacility_SelectItem , countEachLine, selectedCount, selectDelegate, true);
	}

    /// <summary>
    /// Updates the limit only when the current limit is at least 1. A list that was set up with a
    /// limit of 0 keeps that limit.
    /// </summary>
    public void SetSelectedCount(int selectedCount)
    {
        if (1 > _selectedCount)
            return;

        _selectedCount = selectedCount;
    }
    /// <summary>
    /// Stores the cell size and the deploy-skip state, then runs base.init. initSort runs
    /// afterwards and reads _TopButtonObj and _type from the base class.
    /// </summary>
    public override void init(BaseCard.CardType type, 
		int countEachLine,
		int selectedCount, 
		selectDelegate selectDelegate=null, 
		bool isDeploySkip = false, 
		long notSkipDungeonIdx = 0, 
		long notSkipEssenceIdx = 0, 
		long notSkipCampIdx = 0, 
		long notSkipGuardpostIdx = 0)
    {
        _cellHeight = 195;
		_cellWidth	= 135; 
		_isDeploySkip = isDeploySkip;
		_notSkipDungeonIdx = notSkipDungeonIdx;
		_notSkipEssenceIdx = notSkipEssenceIdx;
		_notSkipCampIdx = notSkipCampIdx;
		_notSkipGuardpostIdx = notSkipGuardpostIdx;

		base.init(type, countEachLine, selectedCount, selectDelegate);
        initSort();
        // These selection screens hide the inventory Extend button, so extending is only offered
        // from the other list types.
        if (type == BaseCard.CardType.Character_Combine_SelectItem ||
			type == BaseCard.CardType.Character_Search_SelectItem ||
			type == BaseCard.CardType.Character_Dungeon_SelectItem ||
			type == BaseCard.CardType.Character_Essence_SelectItem ||
			type == BaseCard.CardType.Character_Camp_SelectItem ||
			type == BaseCard.CardType.Character_WatchHouse_SelectItem ||
			type == BaseCard.CardType.Character_Sacntum_SelectItem ||
			type == BaseCard.CardType.Character_Suppressor_SelectItem ||
			type == BaseCard.CardType.Character_AgitFacility_SelectItem )
        {
            transform.Find("TopButton").Find("ListCount").Find("Extend").gameObject.SetActive(false);
        }

        // Message below dispatches on the pressed button's object name.
        SceneDirector.BuildButtonMessage(_TopButtonObj, this, "Message");
    }

    private void initSort()
    {
		// Instantiates the sort and filter prefab under PositionSortSet. The buttons are found by
		// child name, so renaming them in the prefab breaks these lookups.
		UnityEngine.GameObject listSortObj = NGUITools.AddChild(_TopButtonObj.transform.Find("PositionSortSet").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_CharacterSortSet"));
		UIButton gradeSort = listSortObj.transform.Find("Grade").GetComponent<UIButton>();
		UIButton levelSort = listSortObj.transform.Find("Level").GetComponent<UIButton>();
		UIButton jobSort = listSortObj.transform.Find("Job").GetComponent<UIButton>();

		UISprite gradeSprite = listSortObj.transform.Find("Grade").Find("Arrow").GetComponent<UISprite>();
		UISprite levelSprite = listSortObj.transform.Find("Level").Find("Arrow").GetComponent<UISprite>();
		UISprite jobSprite = listSortObj.transform.Find("Job").Find("Arrow").GetComponent<UISprite>();
		
		_SortScript = listSortObj.GetComponent<CharacterListSort>();
		
		UnityEngine.GameObject all       = listSortObj.transform.Find("Filter").Find("All").gameObject;
		UnityEngine.GameObject battle    = listSortObj.transform.Find("Filter").Find("Battle").gameObject;
        UnityEngine.GameObject search    = listSortObj.transform.Find("Filter").Find("Search").gameObject;
        UnityEngine.GameObject management = listSortObj.transform.Find("Filter").Find("Management").gameObject;


        // The slot order is fixed: 0 is grade, 1 is level and 2 is job for the buttons and arrows.
        // Filter slot 0 is All, 1 is Battle, 2 is Search and 3 is Management.
        _SortScript._SortAscendingBtn[0] = gradeSort;
        _SortScript._SortAscendingBtn[1] = levelSort;
        _SortScript._SortAscendingBtn[2] = jobSort;
		
		_SortScript._SortAscendingSprite[0] = gradeSprite;
		_SortScript._SortAscendingSprite[1] = levelSprite;
		_SortScript._SortAscendingSprite[2] = jobSprite;

		_SortScript._FilterAscendingObject[0] = all;
		_SortScript._FilterAscendingObject[1] = battle;
        _SortScript._FilterAscendingObject[2] = search;
        _SortScript._FilterAscendingObject[3] = management;
        _SortScript._SortList = _viewList;
        // Sets the grade direction to ascending before the first grade sort.
        _SortScript._SortAscending[0] = true;
        _SortScript.Sort(CharacterListSort.listSort.grade);

        // Picks the starting filter from the card type. Search, camp and watch-house screens start
        // on Search, the dungeon-like and agit screens on Management, and the leader screen on
        // Battle. Message later refuses to switch these types to a filter they are locked out of.
        if(_type == BaseCard.CardType.Character_Search_SelectItem || _type == BaseCard.CardType.Character_Camp_SelectItem || _type == BaseCard.CardType.Character_WatchHouse_SelectItem)
            _SortScript.filter(CharacterListSort.listFilter.Search, false);
        else if (_type == BaseCard.CardType.Character_Dungeon_SelectItem || 
			_type == BaseCard.CardType.Character_Essence_SelectItem ||
			_type == BaseCard.CardType.Character_Sacntum_SelectItem ||
			_type == BaseCard.CardType.Character_Suppressor_SelectItem ||
			_type == BaseCard.CardType.Character_AgitFacility_SelectItem)
            _SortScript.filter(CharacterListSort.listFilter.Management, false);
        else if(_type == BaseCard.CardType.Character_Inventory_Leader_SelectItem)
            _SortScript.filter(CharacterListSort.listFilter.Battle, false);
        else
            _SortScript.filter(CharacterListSort.listFilter.All, false);
            
        // listFilter.max leaves the filter just chosen unchanged. false keeps any current
        // selection, and true resets the scroll position.
        onSortAndFilter(CharacterListSort.listFilter.max, false, true);
	}

	protected override void loadPrefab()
	{
        _prefabCard = NGUITools.AddChild(gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard"));
        _prefabCard.SetActive (false);
	}

	protected override void checkNewMark()
	{
		// 캐릭터 NEW
		Global.Instance.GetInventory().checkCharacterNewMark();
	}

    /// <summary>
    /// Rebuilds from a fresh copy of the inventory character list and removes busy characters when
    /// isDeploySkip is true. It then sorts without refiltering, so the mode filters of
    /// onSortAndFilter are not applied here. The deploy-skip arguments overwrite the ones stored by
    /// init.
    /// </summary>
    public void UpdateViewList(bool initPos = false, bool initSelected = false, bool isDeploySkip=false, long notSkipDungeonIdx = 0, long notSkipEssenceIdx = 0 , long notSkipCampIdx = 0, long notSkipGuardpostIdx = 0)
	{
		_isDeploySkip = isDeploySkip;
		_notSkipDungeonIdx = notSkipDungeonIdx;
		_notSkipEssenceIdx = notSkipEssenceIdx;
		_notSkipCampIdx = notSkipCampIdx;
		_notSkipGuardpostIdx = notSkipGuardpostIdx;

		List<BaseObject> viewList = new List<BaseObject>();
		viewList.AddRange(Global.Instance.GetInventory().getCharacterList(Inventory.CharacterListSort.None));
		if (_isDeploySkip)
		{
			// The loop walks backwards so that removing an entry does not shift the elements still
			// to be visited.
			for (int i = viewList.Count - 1; i >= 0; --i)
			{
				BaseObject character = viewList[i];

				// Each character is removed by at most one branch. The first check that matches
				// wins, and the remaining checks are not evaluated for it.
				if(Global.Instance._GameData._inventory.isCharacterDeploy(character._idx, _notSkipDungeonIdx, _notSkipEssenceIdx, _notSkipCampIdx, _notSkipGuardpostIdx))
					viewList.Remove(character);
			
				else if(Global.Instance._GameData._inventory.isCharacterExplore(character._idx))
					viewList.Remove(character);

				else if (Global.Instance._GameData._inventory.isCharacterSanctum(character._idx, _notSkipSanctumIdx))
					viewList.Remove(character);
				else if (Global.Instance._GameData._inventory.isCharacterSanctumInvite(character._idx, _notSkipSanctumIdx))
					viewList.Remove(character);
				else if (Global.Instance._GameData._inventory.isCharacterSuppressor(character._idx, _notSkipSuppressorIdx))
					viewList.Remove(character);
				else if (Global.Instance._GameData._agit.isCharacterSupporter(character._idx, _notSkipGuildAgitSupportIdx))
					viewList.Remove(character);

			}
		}

		_viewList = viewList;
        // Points the sorter at the freshly built list so that Sort() reorders this same list
        // before initList draws it.
        _SortScript._SortList = _viewList;
        _SortScript.Sort();
        initList(initPos, initSelected);
	}

    /// <summary>
    /// After a sort or filter change, the first card is auto-selected except on the combine and
    /// sell screens.
    /// </summary>
    void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Grade"))
        {
            _SortScript.Sort(CharacterListSort.listSort.grade);
            // Passing listFilter.max explicitly matches the default used by the Job and Level
            // branches, so the current filter stays as it is.
            onSortAndFilter(CharacterListSort.listFilter.max);

            if (_type != BaseCard.CardType.Character_Combine_SelectItem &&
				_type != BaseCard.CardType.Character_Sell_SelectItem
                )
                FirstCardSelect();
        }
        else if (btn.gameObject.name.Equals("Job"))
        {
            _SortScript.Sort(CharacterListSort.listSort.job);
            onSortAndFilter();

            if (_type != BaseCard.CardType.Character_Combine_SelectItem &&
				_type != BaseCard.CardType.Character_Sell_SelectItem
                )
                FirstCardSelect();
        }
        else if (btn.gameObject.name.Equals("Level"))
        {
            _SortScript.Sort(CharacterListSort.listSort.level);
            onSortAndFilter();

            if (_type != BaseCard.CardType.Character_Combine_SelectItem &&
				_type != BaseCard.CardType.Character_Sell_SelectItem
                )
                FirstCardSelect();
        }
        else if (btn.gameObject.name.Equals("Extend"))
        {
            // extendCheck shows its own message box when it refuses, so this branch only opens the
            // purchase popup when extending is allowed.
            if (!extendCheck())
                return;

            // Reads the same configured price that extendCheck has already compared against the
            // player's cash.
            int extendprice = System.Convert.ToInt32(TableManager.Instance.GetGameConfig("INVENTORY_EXTENDPRICE"));
            PopupBuySell popup = PopupManager.Instance.Show<PopupBuySell>(PopupManager.PopupType.BuySell, Define.PopupAnimation.Open, true);
            popup.InitPopup(PopupBuySell.eType.characterInvenExtend, extendprice, 2);
        }
        else if (btn.gameObject.name.Equals("All"))
        {
            // The locked screen types cannot leave their starting filter. The Search types get
            // message 53564, camp and watch-house get 53649, the dungeon-like and agit types get
            // 53565, and the leader screen gets 63304.
            if (_type == BaseCard.CardType.Character_Search_SelectItem)
            {
                InstanceMsg.Instance.AddMsg(53564, InstanceMsg.Position.Top);
                return;
            }
			else if (_type == BaseCard.CardType.Character_Camp_SelectItem || _type == BaseCard.CardType.Character_WatchHouse_SelectItem)
			{
				InstanceMsg.Instance.AddMsg(53649, InstanceMsg.Position.Top);
				return;
			}
			else if (_type == BaseCard.CardType.Character_Dungeon_SelectItem ||
				_type == BaseCard.CardType.Character_Essence_SelectItem ||
				_type == BaseCard.CardType.Character_Sacntum_SelectItem ||
				_type == BaseCard.CardType.Character_Suppressor_SelectItem||
				_type == BaseCard.CardType.Character_AgitFacility_SelectItem )
                {
                    InstanceMsg.Instance.AddMsg(53565, InstanceMsg.Position.Top);
				    return;
			}
			else if (_type == BaseCard.CardType.Character_Inventory_Leader_SelectItem)
			{
				InstanceMsg.Instance.AddMsg(63304, InstanceMsg.Position.Top);
                return;
            }
            // false is passed here because onSortAndFilter applies the current filter again with
            // true after reloading the list.
            _SortScript.filter(CharacterListSort.listFilter.All, false);
            onSortAndFilter();

            if (_type != BaseCard.CardType.Character_Combine_SelectItem &&
				_type != BaseCard.CardType.Character_Sell_SelectItem
                )
                FirstCardSelect();
        }
        else if (btn.gameObject.name.Equals("Battle"))
        {
            // The leader screen is not refused here, because Battle is its own starting filter.
            if (_type == BaseCard.CardType.Character_Search_SelectItem)
            {
                InstanceMsg.Instance.AddMsg(53564, InstanceMsg.Position.Top);
                return;
            }
			else if (_type == BaseCard.CardType.Character_Camp_SelectItem || _type == BaseCard.CardType.Character_WatchHouse_SelectItem)
			{
				InstanceMsg.Instance.AddMsg(53649, InstanceMsg.Position.Top);
				return;
			}
			else if (_type == BaseCard.CardType.Character_Dungeon_SelectItem || 
				_type == BaseCard.CardType.Character_Essence_SelectItem ||
				_type == BaseCard.CardType.Character_Sacntum_SelectItem ||
				_type == BaseCard.CardType.Character_Suppressor_SelectItem ||
				_type == BaseCard.CardType.Character_AgitFacility_SelectItem )
            {
                InstanceMsg.Instance.AddMsg(53565, InstanceMsg.Position.Top);
                return;
            }
            _SortScript.filter(CharacterListSort.listFilter.Battle, false);
            onSortAndFilter();

            if (_type != BaseCard.CardType.Character_Combine_SelectItem &&
				_type != BaseCard.CardType.Character_Sell_SelectItem
                )
                FirstCardSelect();
        }
        else if (btn.gameObject.name.Equals("Search"))
        {
			// Camp and watch-house types are not refused here, since they start on Search.
			if (_type == BaseCard.CardType.Character_Dungeon_SelectItem || 
				_type == BaseCard.CardType.Character_Essence_SelectItem ||
				_type == BaseCard.CardType.Character_Sacntum_SelectItem ||
				_type == BaseCard.CardType.Character_Suppressor_SelectItem ||
				_type == BaseCard.CardType.Character_AgitFacility_SelectItem )
            {
                InstanceMsg.Instance.AddMsg(53565, InstanceMsg.Position.Top);
                return;
            }
			else if (_type == BaseCard.CardType.Character_Inventory_Leader_SelectItem)
			{
				InstanceMsg.Instance.AddMsg(63304, InstanceMsg.Position.Top);
				return;
			}
            _SortScript.filter(CharacterListSort.listFilter.Search, false);
            onSortAndFilter();

            if (_type != BaseCard.CardType.Character_Combine_SelectItem &&
				_type != BaseCard.CardType.Character_Sell_SelectItem
                )
                FirstCardSelect();
        }
        else if (btn.gameObject.name.Equals("Management"))
        {
            if (_type == BaseCard.CardType.Character_Search_SelectItem)
            {
                InstanceMsg.Instance.AddMsg(53564, InstanceMsg.Position.Top);
                return;
            }
			else if (_type == BaseCard.CardType.Character_Camp_SelectItem || _type == BaseCard.CardType.Character_WatchHouse_SelectItem)
			{
				InstanceMsg.Instance.AddMsg(53649, InstanceMsg.Position.Top);
				return;
			}
			else if (_type == BaseCard.CardType.Character_Inventory_Leader_SelectItem)
			{
				InstanceMsg.Instance.AddMsg(63304, InstanceMsg.Position.Top);
				return;
			}
            _SortScript.filter(CharacterListSort.listFilter.Management, false);
            onSortAndFilter();

            if (_type != BaseCard.CardType.Character_Combine_SelectItem &&
				_type != BaseCard.CardType.Character_Sell_SelectItem
                )
                FirstCardSelect();
        }
    }
	
	/// <summary>
	/// The card count is the larger of capacity and owned characters, while the label shows owned
	/// against capacity. For example, a capacity of 100 with 105 owned gives _cardMaxCount 105 and
	/// the label "105 / 100".
	/// </summary>
	public override void UpdateInventoryCount()
	{
		_cardMaxCount = System.Math.Max(Global.Instance._GameData.getCharacterInventoryMax(), Global.Instance._GameData._inventory.GetCharacterCount());
		_cardViewMaxCount = Global.Instance._GameData.getCharacterInventoryMax();

        base.UpdateInventoryCount();

		UILabel InvenCountText = _TopButtonObj.transform.Find("ListCount").Find("Label").GetComponent<UILabel>();
        InvenCountText.text = string.Format("{0} / {1}", Global.Instance._GameData._inventory.GetCharacterCount(), _cardViewMaxCount);
    }

    /// <summary>
    /// Refuses when the current storage value times INVENTORY_EXTEND reaches INVENTORY_EXTENDMAX,
    /// or when cash plus event cash is below INVENTORY_EXTENDPRICE. For example, a storage value of
    /// 4, a step of 10 and a max of 50 give 40, which is below 50 and so allowed.
    /// </summary>
    bool extendCheck()
    {
        int checkmax = Global.Instance._GameData._characterStorageMax * int.Parse(TableManager.Instance.GetGameConfig("INVENTORY_EXTEND"));
        int max = int.Parse(TableManager.Instance.GetGameConfig("INVENTORY_EXTENDMAX"));
        if(max <= checkmax)
        {
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 53514);
            return false;
        }

		int extendprice = System.Convert.ToInt32(TableManager.Instance.GetGameConfig("INVENTORY_EXTENDPRICE"));
		if (Global.Instance._GameData._cash + Global.Instance._GameData._eventCash < extendprice)
        {
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 60010, OnNotEnoughCash);
            return false;
        }
        return true;
    }
    /// <summary>
    /// The message box is closed on both answers, and only Yes also opens the quick shop.
    /// </summary>
    public void OnNotEnoughCash(GameObject popupObj, UIButton btn)
    {
        if (btn.gameObject.name.Equals("Yes"))
        {
            PopupQuickShopList.QuickShop(2);
        }
        MsgBox.Instance.Close(popupObj);
    }

    public void UpdateSearchTurn(int worldId)
    {
        _worldId = worldId;
    }

    /// <summary>
    /// Always restarts from the inventory's full character list, so earlier removals and the list
    /// built by UpdateViewList are discarded. The mode filters below are then applied to the sorted
    /// result in place.
    /// </summary>
    public void onSortAndFilter(CharacterListSort.listFilter type = CharacterListSort.listFilter.max , bool isSelectedRelease = true , bool initPos = true)
    { 
        _SortScript._SortList = Global.Instance.GetInventory().getCharacterList(Inventory.CharacterListSort.None);
        // The true flag is passed only when the caller names a filter. With max, the sorter keeps
        // its current filter.
        if(type != CharacterListSort.listFilter.max)
            _SortScript.filter(type, true);

        if (isSelectedRelease)
        {
            releaseSeletedCard();
        }

        // Sorting and filtering happen before the removal passes, so the passes only remove
        // entries and keep the order that is already set.
        _SortScript.SortAndFilter();

        // 강화석의 경우 넥스트 강화단계가 없는 캐릭터는 리스트에서 제외됩니다.
        if(_isCharacterEnchantItem)
        {
            for (int i = _SortScript._SortList.Count - 1; i >= 0; --i)
            {
                BaseObject item = _SortScript._SortList[i];
                if (!item.isNextEnchant())
                    _SortScript._SortList.Remove(item);
            }   
        }

		// 아이템 항목, 대표변신, 변신 후보 캐릭터 처리
		if (_designHonorVestiture != null)
		{
			// 장착 캐릭터
			Character honorVestitureBaseCharacter = Global.Instance.GetInventory().GetCharacterData(_honorVestitureBaseIdx);

			for (int i = _SortScript._SortList.Count - 1; i >= 0; --i)
			{
				BaseObject item = _SortScript._SortList[i];
				// 1. 자기 자신은 제외
				if(_honorVestitureBaseIdx == item._idx)
				{
					_SortScript._SortList.Remove(item);
				}

				// 3. 이미 다른 캐릭터에 해당 캐릭터가 걸린 경우에는 선택할 수 없다.
				else if(Global.Instance.GetInventory().isCharacterRegistration(item._idx, 0))
				{
					_SortScript._SortList.Remove(item);
				}

				// 4. 항목에서 지정된 개별
				else if (_designHonorVestiture._needCardType == DesignHonorVestiture.eNeedCardType.CharacterId)
				{
					int needId = _designHonorVestiture._needCardValue;
					// A needed value of 0 means the same design as the base character. For
					// example, if the base has design id 1203, only other characters of design
					// 1203 stay.
					if(needId == 0)
					{
						needId = honorVestitureBaseCharacter._designId;
					}

					if (item._designId != needId)
					{
						_SortScript._SortList.Remove(item);
					}
				}
				// 4. 항목에서 지정된 등급
				else if (_designHonorVestiture._needCardType == DesignHonorVestiture.eNeedCardType.CharacterGrade)
				{
					if ((item as Character)._grade != _designHonorVestiture._needCardValue)
					{
						_SortScript._SortList.Remove(item);
					}
				}
				// 5. 항목에서 지정된 직업 grade
				else if (_designHonorVestiture._needCardType == DesignHonorVestiture.eNeedCardType.CharacterJobGrade)
				{
					DesignCharacterJob itemDesignCharacterJob = (item as Character).getDesignCharacterJob();

					if (itemDesignCharacterJob._jobGrade != _designHonorVestiture._needCardValue)
					{
						_SortScript._SortList.Remove(item);
					}
				}
			}

		}

        // Enchant mode, promotion mode and deploy skipping are exclusive through else-if, so only
        // the first configured one filters.
        if (_enchantCharacter != null)
        {
            for (int i = _SortScript._SortList.Count - 1; i >= 0; --i)
            {
                BaseObject item = _SortScript._SortList[i];
                // Looks up the next enchant step of the target. For a target at enchant level 2,
                // this reads the level-3 entry, and items below its _needCharacterGrade are
                // dropped.
                DesignCharacterEnchant enchantData = TableManager.Instance.GetCharacterEnchant(_enchantCharacter._designId, _enchantCharacter._enchantLevel + 1);

                // After the target itself and other designs are dropped, the same busy checks as
                // deploy skipping apply. Characters registered elsewhere are removed as well.
                if (_enchantCharacter._idx == item._idx)
                    _SortScript._SortList.Remove(item);
                else if (_enchantCharacter._designId != item._designId)
                    _SortScript._SortList.Remove(item);
                else if(enchantData._needCharacterGrade > (item as Character)._grade)
                    _SortScript._SortList.Remove(item);
                else if(Global.Instance._GameData._inventory.isCharacterDeploy(item._idx, _notSkipDungeonIdx, _notSkipEssenceIdx, _notSkipCampIdx, _notSkipGuardpostIdx))
                    _SortScript._SortList.Remove(item);
                else if (Global.Instance._GameData._inventory.isCharacterExplore(item._idx))
                    _SortScript._SortList.Remove(item);
                else if (Global.Instance._GameData._inventory.isCharacterRegistration(item._idx, 0))
                    _SortScript._SortList.Remove(item);
                else if (Global.Instance._GameData._inventory.isCharacterSanctum(item._idx, _notSkipSanctumIdx))
                    _SortScript._SortList.Remove(item);
                else if (Global.Instance._GameData._inventory.isCharacterSanctumInvite(item._idx, _notSkipSanctumIdx))
                    _SortScript._SortList.Remove(item);
                else if (Global.Instance._GameData._inventory.isCharacterSuppressor(item._idx, _notSkipSuppressorIdx))
                    _SortScript._SortList.Remove(item);
                else if (Global.Instance._GameData._agit.isCharacterSupporter(item._idx, _notSkipGuildAgitSupportIdx))
                    _SortScript._SortList.Remove(item);
            }
        }
		else if (_promotionItemGradeFilter != -1)
        {
            for (int i = _SortScript._SortList.Count - 1; i >= 0; --i)
            {
                BaseObject item = _SortScript._SortList[i];
                // Max-grade characters are always removed in this mode. For example, a filter of 4
                // then keeps only grade-3 characters, while a filter of 0 keeps every grade below
                // the max.
                if ((item as Character)._grade == TableManager.Instance.GetDesignCharacterMaxGrade())
                    _SortScript._SortList.Remove(item);
                else if (_promotionItemGradeFilter > 0 && _promotionItemGradeFilter - 1 != (item as Character)._grade)
                    _SortScript._SortList.Remove(item);
            }
        }
        else if (_isDeploySkip)
        {
            for (int i = _SortScript._SortList.Count - 1; i >= 0; --i)
            {
                BaseObject item = _SortScript._SortList[i];
				if (Global.Instance._GameData._inventory.isCharacterDeploy(item._idx, _notSkipDungeonIdx, _notSkipEssenceIdx, _notSkipCampIdx, _notSkipGuardpostIdx))
                    _SortScript._SortList.Remove(item);
                else if (Global.Instance._GameData._inventory.isCharacterExplore(item._idx))
                    _SortScript._SortList.Remove(item);
                else if (Global.Instance._GameData._inventory.isCharacterSanctum(item._idx, _notSkipSanctumIdx))
                    _SortScript._SortList.Remove(item);
				else if (Global.Instance._GameData._inventory.isCharacterSanctumInvite(item._idx, _notSkipSanctumIdx))
					_SortScript._SortList.Remove(item);
				else if (Global.Instance._GameData._inventory.isCharacterSuppressor(item._idx, _notSkipSuppressorIdx))
					_SortScript._SortList.Remove(item);
				else if (Global.Instance._GameData._agit.isCharacterSupporter(item._idx, _notSkipGuildAgitSupportIdx))
					_SortScript._SortList.Remove(item);
            }
        }

        // The sorter and the view now share one list object, so a later change through either one
        // is seen by the other.
        _viewList = _SortScript._SortList;

        // Passes the caller's initPos straight to initList.
        if (initPos)
			initList (true);
		else
			initList (false);
    }

    /// <summary>
    /// The value takes effect on the next UpdateViewList or onSortAndFilter call, so it must be set
    /// before those run.
    /// </summary>
    public void SetNotSkipSanctumIdx(long notSkipSanctumIdx)
    {
        _notSkipSanctumIdx = notSkipSanctumIdx;
    }

    public void SetNotSkipSuppressorIdx(long notSkipIdx)
    {
        _notSkipSuppressorIdx = notSkipIdx;
    }

    /// <summary>
    /// Returns false for a null button. It also returns false for a locked character on the sell,
    /// combine, vestiture-material or enchant card types, after showing string 52794. Cards without
    /// Character data and all other types are accepted.
    /// </summary>
    protected override bool selectValidation(UIButton btn)
    {
        if (null == btn)
            return false;
        BaseCard card = btn.gameObject.GetComponent<BaseCard>();

        if (null != card)
        {
            Character character = card._data as Character;
            if(null != character)
			{
				if(character._isLock)
				{
					if(	card.getCardType() == BaseCard.CardType.Character_Sell_SelectItem || 
						card.getCardType() == BaseCard.CardType.Character_Combine_SelectItem ||
						card.getCardType() == BaseCard.CardType.Character_HonorVestiture_Stuff_SelectItem || 
						card.getCardType() == BaseCard.CardType.Character_Enchant_SelectItem)
					{
						InstanceMsg.Instance.AddMsg(TableManager.String(52794), InstanceMsg.Position.Center);

						return false;
					}
				}
			}
        }


        return true;
    }
}
