/*
 * Lets the player pick one item for an upgrade-style flow, either from the inventory list or from
 * an equipment slot of an owned character, and reports the choice to the caller through a
 * delegate. InitPopup builds the item list, info card and character grids, sets the notice text by
 * select type, then opens the inventory tab. Clicks come back through Message, SelectItem,
 * SelectCharacter, SelectCharacterItem and JubMessage. These handlers share _curSelectItem and the
 * equip slot fields. The Select button reads those fields to decide which delegate arguments to
 * send. An inventory pick clears the equip fields and a character pick clears _curSelectItem, so
 * only one source is live at a time.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PopupItemUpgradeSelect : PopupBase 
{
	public enum Tab
	{
		None,
		Inventory,
		Equip,
		Max
	}
	/// <summary>
	/// Filter tabs of the equip view; each value's name must match a child under EquipRoot/Filter,
	/// because ChangeCharacterTab finds the children by ToString().
	/// </summary>
	public enum TabCharacter
	{
		None,
		Attack,
		Search,
		Deploy,
		Max
	}

	public enum SelectType
	{	
		BaseSelect,
		MaterialSelect,
		MagicSelect,
		FacilityMaterial,
	}
	
	private Tab _curTab;
	private TabCharacter _curTabCharacter;

	private SelectType _selectType;
	
	/// <summary>
	/// For an inventory pick, selectItemIdx is the item's index and the equip arguments are 0, 0
	/// and null. For a slot pick, selectItemIdx is 0 and the slot number is 1-based.
	/// </summary>
	public delegate void SelectDelegate(SelectType selectType, long selectItemIdx, long equipCharacterIdx, byte equipCharacterItemSlot, Item equipItem);
	private SelectDelegate _selectDelegate;

	// Prefab
	private GameObject _prefabCharacterCard;
	private GameObject _prefabItemCard;
	
	// UI Find
	private GameObject _inventoryRoot;
	private GameObject _equipRoot;

	private ItemCardToolTip _itemToolTip;

	private ItemList _itemList;
	private ItemCard _InfoCard;

	private UIScrollView _characterScrollView;
	private UIGrid _characterGrid;
	private UIGrid _characterItemGrid;

	// Infomation
	private List<BaseObject> _characterViewList = new List<BaseObject>();
	private List<CharacterCard> _characterCardList = new List<CharacterCard>();
	private Item _curSelectItem = null;
	private Character _curSelectCharacter = null;
	private List<Item> _equipCharacterItemList = new List<Item>();
	private List<ItemCard> _equipItemCardList = new List<ItemCard>();
	/// <summary>
	/// Index of the character whose slot is chosen; 0 means no slot pick. The Select button uses
	/// this to choose between the inventory and equip delegate calls.
	/// </summary>
	private long _equipCharacterIdx = 0;
	/// <summary>
	/// Zero-based position in _equipCharacterItemList, taken from the clicked slot card's name.
	/// </summary>
	private byte _equipCharacterItemSlot = 0;
	private Transform _jobButton;
	/// <summary>
	/// Fight type the Attack tab filters on; 0 means show all. JubMessage sets it.
	/// </summary>
	private byte _filterFightType = 0;

	private UILabel _noticeLabel;

	/// <summary>
	/// Everything below must run before ChangeTab, because the tab handlers use the roots, grids
	/// and item list found here. A null filterIdxList just leaves the item list's filter empty.
	/// </summary>
	public void InitPopup(SelectType selectType, SelectDelegate del, List<long> filterIdxList = null, int filterID = 0)
	{
		_selectType = selectType;
		_selectDelegate = del;

		// Prefab
		_prefabCharacterCard = ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard");
		_prefabItemCard = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");

		// UI Find
		_inventoryRoot = transform.Find("InventoryRoot").gameObject;
		_equipRoot = transform.Find("EquipRoot").gameObject;

		_itemToolTip = gameObject.AddComponent<ItemCardToolTip>();

		GameObject itemListObj = NGUITools.AddChild(_inventoryRoot.transform.Find("PositionList").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ItemList"));
		itemListObj.name = "ItemList";
		_itemList = itemListObj.AddComponent<ItemList>();

		// The list's filter is cleared first, so only the indices passed in this call apply.
		_itemList._filterIdxList.Clear();
		if(filterIdxList != null)
		{
			_itemList._filterIdxList.AddRange(filterIdxList);
		}
		_itemList._filterItemID = filterID;

		_itemList._toolTipScript = _itemToolTip;
		_itemList.init(BaseCard.CardType.Item_Inventory_SelectItem, 7, 1, SelectItem);
		_itemList.onSortAndFilter(ItemListSort.listFilter.Equip, true, true);
		
		// Hides the count label and filter control that the shared item-list prefab normally
		// shows.
		_itemList.transform.Find("TopButton").Find("ListCount").gameObject.SetActive(false);
		_itemList.transform.Find("TopButton").Find("PositionSortSet").Find("SortObj").Find("Filter").gameObject.SetActive(false);

		UIPanel popupPanel = gameObject.GetComponent<UIPanel>();
		// Adds the popup's depth to the list panel's own depth so the list draws above the popup.
		// For example, popup depth 10 and list depth 2 give 12. The tooltip depth is then offset
		// by that result.
		_itemList.getScrollView().panel.depth = popupPanel.depth + _itemList.getScrollView().panel.depth;
		_itemList._toolTipScript._panelDepth += _itemList.getScrollView().panel.depth;

		GameObject infoCardObj = NGUITools.AddChild(transform.Find("Info").Find("PositionCard").gameObject, _prefabItemCard);
		infoCardObj.name = "ItemCard";
		_InfoCard = infoCardObj.GetComponent<ItemCard>();
		
		_characterScrollView = _equipRoot.transform.Find("CharacterList").Find("ScrollView").GetComponent<UIScrollView>();
		_characterGrid = _characterScrollView.transform.Find("Grid").GetComponent<UIGrid>();

		_characterItemGrid = _equipRoot.transform.Find("Item").Find("Grid").GetComponent<UIGrid>();
		
		_noticeLabel = transform.Find("NoticeLabel").GetComponent<UILabel>();
		
		// Each select type sets its notice text. BaseSelect and FacilityMaterial hide the Equip
		// tab button, and FacilityMaterial also hides the Inventory button, so those modes can
		// only use the inventory tab that opens by default.
		if(_selectType == SelectType.BaseSelect)
		{
			_noticeLabel.text = TableManager.String(56578);
			transform.Find("Tab").Find("Equip").gameObject.SetActive(false);
		}
		else if(_selectType == SelectType.MaterialSelect)
		{
			_noticeLabel.text = TableManager.String(56579);
		}
		else if(_selectType == SelectType.MagicSelect)
		{
			_noticeLabel.text = TableManager.String(56580);
		}
		else if(_selectType == SelectType.FacilityMaterial)
		{
			_noticeLabel.text = TableManager.String(53697);
			transform.Find("Tab").Find("Equip").gameObject.SetActive(false);
			transform.Find("Tab").Find("Inventory").gameObject.SetActive(false);
		}

		_jobButton = _equipRoot.transform.Find("JobButton");
		// Job filter button clicks are routed to JubMessage, not to Message.
		SceneDirector.BuildButtonMessage(_jobButton.gameObject, this, "JubMessage");

		// _curTab starts as None, so this first switch passes ChangeTab's same-tab check.
		ChangeTab(Tab.Inventory);
	}

	// Tab
	private void ChangeTab(Tab tab)
	{
		if(_curTab == tab)
			return;
		
		_curTab = tab;
		
		Transform tabRoot = transform.Find("Tab");
		
		Transform child = null;
		// Walks the enum from Inventory up to Max and finds each tab child by its enum name, so
		// the hierarchy must contain children named exactly Inventory and Equip.
		for(Tab tabIdx = Tab.Inventory; tabIdx < Tab.Max; tabIdx++)
		{
			child = tabRoot.Find(tabIdx.ToString());
			child.Find("On").gameObject.SetActive(tabIdx == _curTab);
			child.Find("Off").gameObject.SetActive(tabIdx != _curTab);
		}
		
		_inventoryRoot.SetActive(_curTab == Tab.Inventory);
		_equipRoot.SetActive(_curTab == Tab.Equip);
		
		if(_curTab == Tab.Inventory)
		{
			UpdateInventoryInfo();
		}
		else if(_curTab == Tab.Equip)
		{
			UpdateEquipInfo();
		}
	}
	/// <summary>
	/// Rebuilds the character grid for one job tab. Unlike ChangeTab it always rebuilds, which lets
	/// JubMessage call it again for the current tab after the fight-type filter changes.
	/// </summary>
	private void ChangeCharacterTab(TabCharacter tab)
	{
		_curTabCharacter = tab;
		
		Transform tabRoot = _equipRoot.transform.Find("Filter");

		Transform child = null;
		for(TabCharacter tabIdx = TabCharacter.Attack; tabIdx < TabCharacter.Max; tabIdx++)
		{
			child = tabRoot.Find(tabIdx.ToString());
			child.Find("On").gameObject.SetActive(tabIdx == _curTabCharacter);
			child.Find("Off").gameObject.SetActive(tabIdx != _curTabCharacter);
		}
		
		_characterViewList.Clear();
		Inventory.CharacterListSort filter = Inventory.CharacterListSort.Attack;
		
		DesignCharacterJob.eType filterType = DesignCharacterJob.eType.Attack;
		if(_curTabCharacter == TabCharacter.Attack)
		{
			filter = Inventory.CharacterListSort.Attack;
			filterType = DesignCharacterJob.eType.Attack;
		}
		else if(_curTabCharacter == TabCharacter.Search)
		{
			filter = Inventory.CharacterListSort.Search;
			filterType = DesignCharacterJob.eType.Search;
		}
		else if(_curTabCharacter == TabCharacter.Deploy)
		{
			filter = Inventory.CharacterListSort.Deploy;
			filterType = DesignCharacterJob.eType.Deploy;
		}

		// The job (fight type) buttons only appear on the Attack tab, matching the filter test
		// below.
		_jobButton.gameObject.SetActive(_curTabCharacter == TabCharacter.Attack);

		_characterViewList.AddRange(Global.Instance.GetInventory().getCharacterList(filter));

		// Loops over a copy, because removing from _characterViewList while enumerating it would
		// throw. A character is dropped if its job type differs from the tab's, or, on the Attack
		// tab with a non-zero filter, if its fight type differs.
		foreach(BaseObject element in new List<BaseObject>(_characterViewList))
		{
			DesignCharacter characterData = TableManager.Instance.GetDesignCharacter(element._designId);
			DesignCharacterJob jobData = TableManager.Instance.GetDesignCharacterJob(characterData._job);

			if(_curTabCharacter == TabCharacter.Attack && _filterFightType != 0)
			{
				if(characterData._fightType != _filterFightType)
				{
					_characterViewList.Remove(element);
					// Already removed; continue skips the job check so the same element is not
					// removed a second time.
					continue;
				}
			}

			if(jobData._type != (int)filterType)
			{
				_characterViewList.Remove(element);
			}
		}

		// InfoView Change
		Transform infoRoot = transform.Find("Info");
		Transform noItemObj = transform.Find("NoItem");

		noItemObj.gameObject.SetActive(true);
		infoRoot.gameObject.SetActive(false);

		// Clears both grids and the info panel before building new cards, so cards from the
		// previous tab do not stay visible.
		Util.RemoveChild(_characterGrid.transform);
		Util.RemoveChild(_characterItemGrid.transform);
		ChangeTab();
		
		_characterCardList.Clear();
		int index = 0;
		GameObject cardObj = null;
		CharacterCard cardCom = null;

		foreach(BaseObject element in _characterViewList)
		{
			cardObj = NGUITools.AddChild(_characterGrid.gameObject, _prefabCharacterCard);
			// Cards are named by their position starting at "0", which lets the code below find
			// the first card by name.
			cardObj.name = index.ToString();
			cardCom = cardObj.GetComponent<CharacterCard>();
			
			cardCom.setCard(element as Character, BaseCard.CardType.Character_ItemUpgrade_SelectItem, false);
			
			_characterCardList.Add(cardCom);
			SceneDirector.BuildButtonMessage(cardObj, this, "SelectCharacter");

			index++;
		}
		
		_characterGrid.Reposition();
		_characterScrollView.ResetPosition();

		// Auto-selects the first character, if any, so the slot grid fills without a click. An
		// empty list leaves the slot grid empty and the NoItem view showing.
		Transform firstCard = _characterGrid.transform.Find("0");
		if(null != firstCard)
		{
			SelectCharacter(firstCard.GetComponent<UIButton>());
		}
	}

	/// <summary>
	/// Shows NoItem when the filtered list is empty. Otherwise it shows the info panel and asks the
	/// list to select its first card after a 0.21 second delay via Unity's Invoke by method name.
	/// </summary>
	private void UpdateInventoryInfo()
	{
		Transform infoRoot = transform.Find("Info");
		Transform noItemObj = transform.Find("NoItem");
		
		if(_itemList.GetViewListCount() <= 0)
		{
			noItemObj.gameObject.SetActive(true);
			infoRoot.gameObject.SetActive(false);
		}
		else
		{
			noItemObj.gameObject.SetActive(false);
			infoRoot.gameObject.SetActive(true);
			
			_itemList.Invoke("FirstCardSelect", 0.21f);
		}

		_itemList.getScrollView().ResetPosition();
	}
	/// <summary>
	/// Clears the slot grid and always reopens the Attack tab, so the job tab resets on each visit
	/// to the equip view.
	/// </summary>
	private void UpdateEquipInfo()
	{
		ChangeTab();
		
		Util.RemoveChild(_characterItemGrid.transform);
		
		ChangeCharacterTab(TabCharacter.Attack);
	}
	/// <summary>
	/// Parameterless overload that only resets the info area to its empty state: NoItem shown and
	/// Info hidden.
	/// </summary>
	private void ChangeTab()
	{
		Transform infoRoot = transform.Find("Info");
		Transform noItemObj = transform.Find("NoItem");

		noItemObj.gameObject.SetActive(true);
		infoRoot.gameObject.SetActive(false);
	}

	// Button
	public void SelectItem(UIButton btn, BaseObject data)
	{
		_equipCharacterIdx = 0;
		_equipCharacterItemSlot = 0;
		_equipCharacterItemList.Clear();

		_curSelectItem = data as Item;

		UpdateItemInfo(_curSelectItem);
	}

	/// <summary>
	/// Clears any inventory pick and builds one card per equipment slot of the chosen character.
	/// The Select button stays on the equip path only after a slot is also clicked in
	/// SelectCharacterItem.
	/// </summary>
	public void SelectCharacter(UIButton btn)
	{
		ChangeTab();
		_curSelectItem = null;
		
		CharacterCard cardCom = btn.gameObject.GetComponent<CharacterCard>();
		
		_curSelectCharacter = Global.Instance.GetInventory().GetCharacterDataOnlyOwner(cardCom._data._idx);
		// The character is looked up by index among owned characters; if none is found, the grid
		// keeps its earlier slot cards.
		if(null == _curSelectCharacter)
			return;
		
		_equipCharacterIdx = 0;
		_equipCharacterItemSlot = 0;
		
		foreach(CharacterCard card in _characterCardList)
		{
			card.Select(card == cardCom);
		}
		
		_equipCharacterItemList.Clear();
		// Always five entries, in slot order, so a slot card's index here equals its zero-based
		// slot number.
		_equipCharacterItemList.Add(_curSelectCharacter._itemSlot1);
		_equipCharacterItemList.Add(_curSelectCharacter._itemSlot2);
		_equipCharacterItemList.Add(_curSelectCharacter._itemSlot3);
		_equipCharacterItemList.Add(_curSelectCharacter._itemSlot4);
		_equipCharacterItemList.Add(_curSelectCharacter._itemSlot5);
		
		_equipItemCardList.Clear();
		Util.RemoveChild(_characterItemGrid.transform);
		ItemCard itemCardCom = null;
		for(int i=0; i<_equipCharacterItemList.Count; i++)
		{
			itemCardCom = NGUITools.AddChild(_characterItemGrid.gameObject, _prefabItemCard).GetComponent<ItemCard>();
			// The card name is the slot index, which SelectCharacterItem parses back with
			// byte.Parse.
			itemCardCom.gameObject.name = i.ToString();
			
			itemCardCom.setCard(_equipCharacterItemList[i], BaseCard.CardType.Item_Upgrade_Select);
			
			_equipItemCardList.Add(itemCardCom);
			SceneDirector.BuildButtonMessage(itemCardCom.gameObject, this, "SelectCharacterItem");
		}
		_characterItemGrid.Reposition();
	}

	public void SelectCharacterItem(UIButton btn)
	{
		// Recovers the zero-based slot index from the card name set in SelectCharacter.
		byte slotIdx = byte.Parse(btn.gameObject.name);

		ItemCard cardCom = btn.gameObject.GetComponent<ItemCard>();
		// A card whose item has design id 0 is treated as an empty slot and ignored.
		if(cardCom._data._designId == 0) return;

		Transform infoRoot = transform.Find("Info");
		Transform noItemObj = transform.Find("NoItem");
		noItemObj.gameObject.SetActive(false);
		infoRoot.gameObject.SetActive(true);
		
		foreach(ItemCard card in _equipItemCardList)
		{
			card.Select(card == cardCom);
		}

		// A non-zero _equipCharacterIdx makes the Select button send this character and slot to
		// the delegate.
		_equipCharacterIdx = _curSelectCharacter._idx;
		_equipCharacterItemSlot = slotIdx;

		UpdateItemInfo(_equipCharacterItemList[slotIdx]);
	}

	/// <summary>
	/// Fills the shared Info panel for an inventory or equipped item. The sell and auction notices
	/// are hidden first and shown again only when the item's design data calls for them.
	/// </summary>
	private void UpdateItemInfo(Item itemData)
	{
		_InfoCard.setCard(itemData, BaseCard.CardType.Item_Inventory_Selected);
		
		Transform topLabelInfo = transform.Find("Info").Find("TopLabel").transform;
		Transform itemDescInfo = transform.Find("Info").Find("ItemDescInfo").transform;
		
		UILabel Info_Name		= topLabelInfo.Find("Name").GetComponent<UILabel>();
		UILabel Info_Grade		= topLabelInfo.Find("Grade").Find("Label").GetComponent<UILabel>();
		UILabel Info_MainType	= topLabelInfo.Find("MainType").Find("Label").GetComponent<UILabel>();
		UILabel Info_SubType	= topLabelInfo.Find("SubType").Find("Label").GetComponent<UILabel>();

		GameObject Info_SellInfo  = topLabelInfo.Find("SellInfo").gameObject;
		UILabel Info_AuctionInfo  = topLabelInfo.Find("AuctionInfo").GetComponent<UILabel>();
		
		UIScrollView Info_EquipScrollView	= itemDescInfo.Find("Equip").GetComponent<UIScrollView>();
		UILabel Info_Equip					= Info_EquipScrollView.transform.Find("Label").GetComponent<UILabel>();

		Info_SellInfo.SetActive(false);
		Info_AuctionInfo.gameObject.SetActive(false);
		
		// When the info card reports no state after setCard, all labels are blanked instead of
		// reading design data.
		if(_InfoCard.getState() == false)
		{
			Info_Name.text = string.Empty;
			Info_Grade.text = string.Empty;
			Info_MainType.text = string.Empty;
			Info_SubType.text = string.Empty;
			Info_Equip.text = string.Empty;
		}
		else
		{
			DesignItem designData = itemData.getDesignData();
			DesignItemGrade gradeData = TableManager.Instance.GetDesignItemGrade(designData._grade);
			DesignItemType typeData = TableManager.Instance.GetDesignItemType(designData._type, designData._detailType);
			// If a lookup comes back null the method stops here, leaving the labels with whatever
			// text they held before.
			if(designData == null || gradeData == null || typeData == null) return;
			
			Info_Name.text = itemData.getName();
			Info_Grade.text = TableManager.String(gradeData._name);
			Info_MainType.text = TableManager.String(typeData._mainLanguageId);
			Info_SubType.text = TableManager.String(typeData._subLanguageId);
			
			Info_Equip.text = TableManager.Instance.GetEquipAbilityLanguage(itemData, false);
			
			Info_EquipScrollView.ResetPosition();
			
			// The sell notice appears only for items whose design sale price is 0.
			if(designData._salePrice == 0)
			{
				Info_SellInfo.SetActive(true);
			}
			
			// Auction Message
			if(designData._banAuction == 0)
			{
				Info_AuctionInfo.gameObject.SetActive(false);
			}
			else
			{
				Info_AuctionInfo.gameObject.SetActive(true);
				
				// An attributed item always gets the 52555 text whatever its _banAuction value.
				// Other values outside 1 to 3 show the label with its previous text.
				if(designData._banAuction == 1 || itemData._isAttribution == true)
				{
					Info_AuctionInfo.text = TableManager.String(52555);
				}
				else if(designData._banAuction == 2)
				{
					Info_AuctionInfo.text = TableManager.String(52607);
				}
				else if(designData._banAuction == 3)
				{
					Info_AuctionInfo.text = TableManager.String(52608);
				}
			}	
		}
	}

	public override void Message(UIButton btn)
	{
		// Close and Exit both close the popup without calling the delegate.
		if(btn.gameObject.name.Equals("Close") == true)
		{
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if(btn.gameObject.name.Equals("Exit") == true)
		{
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if(btn.gameObject.name.Equals("Select") == true)
		{
			// In BaseSelect mode, an item already at or above its max enchant level shows message
			// 53635 and keeps the popup open. The check uses the inventory pick when one exists,
			// otherwise the chosen equip slot.
			if(_selectType == SelectType.BaseSelect)
			{
				if(_curSelectItem != null)
				{
					byte maxEnchantLevel = TableManager.Instance.GetMaxItemEnchantLevel(_curSelectItem._designId);
					if(_curSelectItem._enchantLevel >= maxEnchantLevel)
					{
						InstanceMsg.Instance.AddMsg(53635, InstanceMsg.Position.Top);
						return;
					}
				}
				else if(_equipCharacterItemSlot < _equipCharacterItemList.Count)
				{
					Item equipItem = _equipCharacterItemList[_equipCharacterItemSlot];
					
					byte maxEnchantLevel = TableManager.Instance.GetMaxItemEnchantLevel(equipItem._designId);
					if(equipItem._enchantLevel >= maxEnchantLevel)
					{
						InstanceMsg.Instance.AddMsg(53635, InstanceMsg.Position.Top);
						return;
					}
				}
			}
			
			if(_selectDelegate != null)
			{
				if(_equipCharacterIdx > 0)
				{
					// The slot is sent 1-based: a card named "2" gives slotIdx 2 and the delegate
					// receives 3.
					_selectDelegate(_selectType, 0, _equipCharacterIdx, (byte)(_equipCharacterItemSlot + 1), _equipCharacterItemList[_equipCharacterItemSlot]);
				}
				else
				{
					// With nothing picked, the delegate still runs, with an item index of 0.
					_selectDelegate(_selectType, (_curSelectItem == null ? 0 : _curSelectItem._idx), 0, 0, null);
				}
			}
			
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else
		{
			// Other buttons are routed by their parent's name, matching the tab and filter
			// children found by enum name.
			if(btn.transform.parent != null)
			{
				if(btn.transform.parent.name.Equals("Inventory") == true)
				{
					ChangeTab(Tab.Inventory);
				}
				else if(btn.transform.parent.name.Equals("Equip") == true)
				{
					// MaterialSelect refuses the Equip tab and shows message 53658.
					if(_selectType == SelectType.MaterialSelect)
					{
						InstanceMsg.Instance.AddMsg(53658, InstanceMsg.Position.Top);
						return;
					}
					
					ChangeTab(Tab.Equip);
				}			
				else if(btn.transform.parent.name.Equals("Attack") == true)
				{
					ChangeCharacterTab(TabCharacter.Attack);
				}
				else if(btn.transform.parent.name.Equals("Search") == true)
				{
					ChangeCharacterTab(TabCharacter.Search);
				}
				else if(btn.transform.parent.name.Equals("Deploy") == true)
				{
					ChangeCharacterTab(TabCharacter.Deploy);
				}
			}
		}
	}

	/// <summary>
	/// Button names under the job button are "All" or a fight-type number; byte.Parse throws on any
	/// other name.
	/// </summary>
	private void JubMessage(UIButton btn)
	{
		if(btn.transform.parent == null) return;

		string	name	= btn.transform.parent.gameObject.name;
		byte	type	= 0;
		
		if(name.Equals("All"))
		{
			type = 0;
		}
		else
		{
			type = byte.Parse(name);
		}
		
		// A repeat click on the active filter does nothing.
		if(_filterFightType == type) return;
		_filterFightType = type;
		
		Transform child = null;
		// Each child's index is compared with the type, so child order must match the fight-type
		// values. Child 0 lights for "All", and type 2 lights the third child.
		for(int i=0; i<_jobButton.childCount; i++)
		{
			child = _jobButton.GetChild(i);
			child.Find("On").gameObject.SetActive(_filterFightType == i ? true : false);
			child.Find("Off").gameObject.SetActive(_filterFightType != i ? true : false);
		}
		
		// Rebuilds the current job tab with the new filter.
		ChangeCharacterTab(_curTabCharacter);
	}
}
