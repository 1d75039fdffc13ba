/*
 * Runs an equipment popup for one character. It spawns an item list, a character card and one slot
 * card for each usable slot, up to five. The original character is kept as a baseline, and a copy
 * is the one that gets edited. Picking an item in the list puts it into the copy's first empty
 * slot. Tapping a slot card sends that item back to the list. Every change ends in
 * updateEquipSlot, which redraws the slot cards and the character card. On Close or Ok,
 * updateToServer compares the baseline with the copy and sends one equip request if a slot
 * changed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupItemEquip : PopupBase
{
	/// <summary>
	/// List the player picks items from. It is created in InitPopup with _isCloneInventory set, and
	/// equipping and releasing move items through its clone methods.
	/// </summary>
	private ItemList _listScript;

	/// <summary>
	/// Card that shows _afterCharacter. UpdateItemInfo redraws it after each change.
	/// </summary>
	private CharacterCard _InfoCard;

	/// <summary>
	/// The character passed to InitPopup. Nothing here writes its slots. It gives the slot count
	/// and the before values that updateToServer compares and sends.
	/// </summary>
	private Character _beforeCharacter;

	/// <summary>
	/// Copy of _beforeCharacter. addEquip and releaseEquip edit its slot fields, the slot cards
	/// display them, and updateToServer sends them as the after values.
	/// </summary>
	private Character _afterCharacter;

	/// <summary>
	/// One tooltip shared by the item list and every slot card.
	/// </summary>
	private ItemCardToolTip _itemToolTip;

	/// <summary>
	/// Slot cards in slot order, so index 0 is slot 1. It holds only as many cards as
	/// getMaxItemSlot returned when InitPopup ran.
	/// </summary>
	private List<ItemCard> _equipList = new List<ItemCard>();

	private UILabel _equipInfo;

	private UIScrollView _equipInfoScrollView;

	/// <summary>
	/// Item held while the enchant-fail confirmation box is open. OnEnchantFailEquipConfirm reads
	/// it and then clears it.
	/// </summary>
	private Item _tempItemData;

	/// <summary>
	/// Must run before any other method, since it creates every field the others read. The copy and
	/// the slot cards have to exist before updateEquipSlot runs at the end.
	/// </summary>
	public void InitPopup(Character ownerCharacter)
	{
		DesignCharacterJob designCharacterJob = ownerCharacter.getDesignCharacterJob();
		GameObject itemListObject = NGUITools.AddChild(base.transform.Find("PositionList").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ItemList"));
		itemListObject.name = "ItemList";
		GameObject characterCardObject = NGUITools.AddChild(base.transform.Find("Info").Find("PositionCard").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard"));
		characterCardObject.name = "CharacterCard";
		UIGrid itemGrid = base.transform.Find("Info").Find("Item").Find("Grid").GetComponent<UIGrid>();
		Util.RemoveChild(itemGrid.transform, true);
		this._beforeCharacter = ownerCharacter;
		this._afterCharacter = ownerCharacter.Copy();
		// Character has five slot fields. Slots past getMaxItemSlot get no card, so a character
		// with three slots gets itemCard1 to itemCard3 only.
		for (int i = 0; i < 5; i++)
		{
			if (i < this._beforeCharacter.getMaxItemSlot())
			{
				GameObject itemCardObject = NGUITools.AddChild(itemGrid.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard"));
				// The names are 1-based. onReleaseEquip matches the tapped button's name against
				// them to recover the slot number.
				itemCardObject.name = string.Format("itemCard{0}", i + 1);
				ItemCard itemCard = itemCardObject.GetComponent<ItemCard>();
				this._equipList.Add(itemCard);
				SceneDirector.BuildButtonMessage(itemCardObject, this, "onReleaseEquip");
			}
		}
		this._itemToolTip = base.gameObject.AddComponent<ItemCardToolTip>();
		this._listScript = itemListObject.AddComponent<ItemList>();
		this._listScript._toolTipScript = this._itemToolTip;
		this._listScript._isCloneInventory = true;
		// A pick of any row in the list calls SelectItem with that row's data.
		this._listScript.init(BaseCard.CardType.Item_EquipIventory_SelectItem, 7, 1, new ObjectList.selectDelegate(this.SelectItem), false, 0L, 0L, 0L, 0L);
		// The job type chooses the starting filter. A type other than 1, 2 or 3 leaves the list as
		// init set it.
		if (designCharacterJob._type == 1)
		{
			this._listScript.onSortAndFilter(ItemListSort.listFilter.Battle, true, true);
		}
		else if (designCharacterJob._type == 2)
		{
			this._listScript.onSortAndFilter(ItemListSort.listFilter.Search, true, true);
		}
		else if (designCharacterJob._type == 3)
		{
			this._listScript.onSortAndFilter(ItemListSort.listFilter.Management, true, true);
		}
		this._listScript.transform.Find("TopButton").Find("ListCount").gameObject.SetActive(false);
		this._InfoCard = characterCardObject.GetComponent<CharacterCard>();
		UIPanel popupPanel = base.gameObject.GetComponent<UIPanel>();
		// Offsets the list's scroll panel by the popup panel's depth so the list draws within this
		// popup. For example, popup depth 10 and list depth 2 give 12. The tooltip depth is then
		// raised by that new value.
		this._listScript.getScrollView().panel.depth = popupPanel.depth + this._listScript.getScrollView().panel.depth;
		this._listScript._toolTipScript._panelDepth += this._listScript.getScrollView().panel.depth;
		this._equipInfoScrollView = base.transform.Find("Info").Find("ItemDescInfo").Find("Equip").Find("Scrollview").GetComponent<UIScrollView>();
		this._equipInfo = this._equipInfoScrollView.transform.Find("Label").GetComponent<UILabel>();
		this.updateEquipSlot();
	}

	/// <summary>
	/// Handles a pick from the item list. Data that is null or not an Item goes to addEquip(null),
	/// which only clears the list selection and redraws.
	/// </summary>
	public void SelectItem(UIButton btn, BaseObject data)
	{
		Item item = data as Item;
		if (item == null)
		{
			this.addEquip(null);
		}
		else if (this.checkEnchantFail(ref item))
		{
			this._tempItemData = item;
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 53706, new MsgBox.PopupMessage(this.OnEnchantFailEquipConfirm));
		}
		else
		{
			this.addEquip(item);
		}
	}

	/// <summary>
	/// Returns true only when the copy has an empty slot (design id below 1), the item's idx is
	/// above 0, and that idx is a key in the enchant fail list. With no empty slot it returns false
	/// at once, and the list is never checked.
	/// </summary>
	public bool checkEnchantFail(ref Item data)
	{
		bool result = false;
		bool hasEmptySlot = false;
		for (int i = 1; i <= this._afterCharacter.getMaxItemSlot(); i++)
		{
			Item item = null;
			if (i == 1)
			{
				item = this._afterCharacter._itemSlot1;
			}
			else if (i == 2)
			{
				item = this._afterCharacter._itemSlot2;
			}
			else if (i == 3)
			{
				item = this._afterCharacter._itemSlot3;
			}
			else if (i == 4)
			{
				item = this._afterCharacter._itemSlot4;
			}
			else if (i == 5)
			{
				item = this._afterCharacter._itemSlot5;
			}
			// No null check is made here. Every slot field must hold an Item, and an empty slot is
			// an Item whose design id is below 1.
			if (item._designId < 1)
			{
				hasEmptySlot = true;
				break;
			}
		}
		if (!hasEmptySlot)
		{
			return result;
		}
		if (0L < data._idx && Global.Instance._GameData._enchantItemFailList.ContainsKey(data._idx))
		{
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Equips the held item only when the pressed button is named Yes, and any other button drops
	/// it. _tempItemData is cleared and the box is closed in both cases.
	/// </summary>
	public void OnEnchantFailEquipConfirm(GameObject popupObj, UIButton btn)
	{
		if (btn.gameObject.name.Equals("Yes"))
		{
			this.addEquip(this._tempItemData);
		}
		this._tempItemData = null;
		MsgBox.Instance.Close(popupObj);
	}

	/// <summary>
	/// Redraws the character card from the copy, then fills the ability text from the card's data.
	/// If deleteIdx is non-zero and the card is showing data with that idx, the card's data is
	/// dropped before setCard runs.
	/// </summary>
	public void UpdateItemInfo(long deleteIdx = 0L)
	{
		if (deleteIdx != 0L && this._InfoCard.getState() && this._InfoCard._data._idx == deleteIdx)
		{
			this._InfoCard._data = null;
		}
		this._InfoCard.setCard(this._afterCharacter, BaseCard.CardType.Character_Equip_Selected, false, null);
		Character character = this._InfoCard._data as Character;
		this._equipInfo.text = TableManager.Instance.GetEquipAbilityLanguage(character);
		// Scrolls the ability text back to its start, since its length changes with each equip.
		this._equipInfoScrollView.ResetPosition();
	}

	/// <summary>
	/// Gets the slot number from the card name, so "itemCard3" gives i = 3. It then passes the
	/// card's design item and data idx to releaseEquip, with 0 when the card has no data.
	/// </summary>
	private void onReleaseEquip(UIButton btn)
	{
		for (int i = 1; i <= this._beforeCharacter.getMaxItemSlot(); i++)
		{
			if (btn.name.Equals(string.Format("itemCard{0}", i)))
			{
				ItemCard itemCard = btn.gameObject.GetComponent<ItemCard>();
				if (null != itemCard)
				{
					this.releaseEquip(itemCard._designItem, i, (itemCard._data != null) ? itemCard._data._idx : 0L);
				}
			}
		}
	}

	/// <summary>
	/// Redraws the character card first, then gives each slot card the matching slot of the copy.
	/// </summary>
	private void updateEquipSlot()
	{
		this.UpdateItemInfo(0L);
		// slotIndex is the index of the card in _equipList, and index 0 maps to _itemSlot1. An empty
		// slot, where idx is 0, is shown through a copy with _isCondition set, so the flag never
		// reaches the character's own slot object.
		int slotIndex = 0;
		foreach (ItemCard current in this._equipList)
		{
			Item data;
			if (slotIndex == 0)
			{
				// Here a slot counts as empty when its idx is 0. addEquip and checkEnchantFail
				// test the design id instead.
				if (this._afterCharacter._itemSlot1._idx != 0L)
				{
					current.setCard(this._afterCharacter._itemSlot1, BaseCard.CardType.Item_EquipIventory_SelectItem, false, this._itemToolTip);
				}
				else
				{
					data = this._afterCharacter._itemSlot1.Copy();
					data._isCondition = true;
					current.setCard(data, BaseCard.CardType.Item_EquipIventory_SelectItem, false, this._itemToolTip);
				}
			}
			else if (slotIndex == 1)
			{
				if (this._afterCharacter._itemSlot2._idx != 0L)
				{
					current.setCard(this._afterCharacter._itemSlot2, BaseCard.CardType.Item_EquipIventory_SelectItem, false, this._itemToolTip);
				}
				else
				{
					data = this._afterCharacter._itemSlot2.Copy();
					data._isCondition = true;
					current.setCard(data, BaseCard.CardType.Item_EquipIventory_SelectItem, false, this._itemToolTip);
				}
			}
			else if (slotIndex == 2)
			{
				if (this._afterCharacter._itemSlot3._idx != 0L)
				{
					current.setCard(this._afterCharacter._itemSlot3, BaseCard.CardType.Item_EquipIventory_SelectItem, false, this._itemToolTip);
				}
				else
				{
					data = this._afterCharacter._itemSlot3.Copy();
					data._isCondition = true;
					current.setCard(data, BaseCard.CardType.Item_EquipIventory_SelectItem, false, this._itemToolTip);
				}
			}
			else if (slotIndex == 3)
			{
				if (this._afterCharacter._itemSlot4._idx != 0L)
				{
					current.setCard(this._afterCharacter._itemSlot4, BaseCard.CardType.Item_EquipIventory_SelectItem, false, this._itemToolTip);
				}
				else
				{
					data = this._afterCharacter._itemSlot4.Copy();
					data._isCondition = true;
					current.setCard(data, BaseCard.CardType.Item_EquipIventory_SelectItem, false, this._itemToolTip);
				}
			}
			else if (slotIndex == 4)
			{
				if (this._afterCharacter._itemSlot5._idx != 0L)
				{
					current.setCard(this._afterCharacter._itemSlot5, BaseCard.CardType.Item_EquipIventory_SelectItem, false, this._itemToolTip);
				}
				else
				{
					data = this._afterCharacter._itemSlot5.Copy();
					data._isCondition = true;
					current.setCard(data, BaseCard.CardType.Item_EquipIventory_SelectItem, false, this._itemToolTip);
				}
			}
			slotIndex++;
		}
	}

	/// <summary>
	/// Places a copy of the picked item into the first slot, counting from 1, whose design id is
	/// below 1. With slot 1 full and slot 2 empty, it lands in slot 2. At most one slot is filled
	/// per call, and if none is empty only the redraw happens.
	/// </summary>
	private void addEquip(Item itemData)
	{
		// Empties the list's selected set on every call, including calls that equip nothing.
		this._listScript.GetSelectedDictionary().Clear();
		if (itemData != null)
		{
			for (int i = 1; i <= this._beforeCharacter.getMaxItemSlot(); i++)
			{
				Item item = null;
				if (i == 1)
				{
					item = this._afterCharacter._itemSlot1;
				}
				else if (i == 2)
				{
					item = this._afterCharacter._itemSlot2;
				}
				else if (i == 3)
				{
					item = this._afterCharacter._itemSlot3;
				}
				else if (i == 4)
				{
					item = this._afterCharacter._itemSlot4;
				}
				else if (i == 5)
				{
					item = this._afterCharacter._itemSlot5;
				}
				if (item._designId < 1)
				{
					// The same copy that goes into the slot is passed to delClonetem, so the list
					// and the slot refer to one object.
					Item equipItem = itemData.Copy();
					this._listScript.delClonetem(equipItem, 1);
					if (i == 1)
					{
						this._afterCharacter._itemSlot1 = equipItem;
					}
					else if (i == 2)
					{
						this._afterCharacter._itemSlot2 = equipItem;
					}
					else if (i == 3)
					{
						this._afterCharacter._itemSlot3 = equipItem;
					}
					else if (i == 4)
					{
						this._afterCharacter._itemSlot4 = equipItem;
					}
					else if (i == 5)
					{
						this._afterCharacter._itemSlot5 = equipItem;
					}
					// Re-sorts the list after it lost an item.
					this._listScript.onSortAndFilter(ItemListSort.listFilter.max, false, false);
					break;
				}
			}
		}
		this.updateEquipSlot();
	}

	/// <summary>
	/// Empties slot i of the copy only when its design id is above 0 and equals itemData._index.
	/// The item goes back to the cloned list, and the slot gets a new empty Item. Otherwise only
	/// the redraw happens.
	/// </summary>
	private void releaseEquip(DesignItem itemData, int i, long itemIdx = 0L)
	{
		this._listScript.GetSelectedDictionary().Clear();
		if (itemData != null)
		{
			Item item = null;
			if (i == 1)
			{
				item = this._afterCharacter._itemSlot1;
			}
			else if (i == 2)
			{
				item = this._afterCharacter._itemSlot2;
			}
			else if (i == 3)
			{
				item = this._afterCharacter._itemSlot3;
			}
			else if (i == 4)
			{
				item = this._afterCharacter._itemSlot4;
			}
			else if (i == 5)
			{
				item = this._afterCharacter._itemSlot5;
			}
			if (item._designId > 0 && item._designId == itemData._index)
			{
				// When the inventory count has reached its maximum, a message shows and the method
				// returns early. Nothing changes in that case, and updateEquipSlot is skipped.
				if (Global.Instance._GameData.getItemInventoryMax() == Global.Instance.GetInventory().getItemList().Count)
				{
					MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(53562), null, Define.PopupAnimation.Open);
					return;
				}
				// The item is added back to the list before its slot is overwritten, while this
				// reference still points to it.
				this._listScript.addCloneItem(item, 1);
				Item emptyItem = new Item();
				if (i == 1)
				{
					this._afterCharacter._itemSlot1 = emptyItem;
				}
				else if (i == 2)
				{
					this._afterCharacter._itemSlot2 = emptyItem;
				}
				else if (i == 3)
				{
					this._afterCharacter._itemSlot3 = emptyItem;
				}
				else if (i == 4)
				{
					this._afterCharacter._itemSlot4 = emptyItem;
				}
				else if (i == 5)
				{
					this._afterCharacter._itemSlot5 = emptyItem;
				}
				this._listScript.onSortAndFilter(ItemListSort.listFilter.max, false, false);
			}
		}
		this.updateEquipSlot();
	}

	public ObjectList getItemList()
	{
		return this._listScript;
	}

	/// <summary>
	/// Close and Ok both save. updateToServer runs before the popup closes, so leaving by either
	/// button sends any change.
	/// </summary>
	public override void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("Close") || btn.gameObject.name.Equals("Ok"))
		{
			this.updateToServer();
			PopupManager.Instance.Close(base.gameObject, Define.PopupAnimation.Close);
		}
	}

	public void updateToServer()
	{
		bool isChanged = false;
		
		// Only one isChanged is needed, so the else-if chain stops at the first slot whose design id,
		// enchant level or magic id differs. The magic client id and attribution isChanged are sent but
		// play no part in this test, so a change to only those fields sends nothing.
		if (this._beforeCharacter._itemSlot1._designId != this._afterCharacter._itemSlot1._designId	||
			this._beforeCharacter._itemSlot1._enchantLevel != this._afterCharacter._itemSlot1._enchantLevel ||
			this._beforeCharacter._itemSlot1._magicId != this._afterCharacter._itemSlot1._magicId)
		{
			isChanged = true;
		}
		else if (this._beforeCharacter._itemSlot2._designId != this._afterCharacter._itemSlot2._designId ||
			this._beforeCharacter._itemSlot2._enchantLevel != this._afterCharacter._itemSlot2._enchantLevel ||
			this._beforeCharacter._itemSlot2._magicId != this._afterCharacter._itemSlot2._magicId)
		{
			isChanged = true;
		}
		else if (this._beforeCharacter._itemSlot3._designId != this._afterCharacter._itemSlot3._designId ||
			this._beforeCharacter._itemSlot3._enchantLevel != this._afterCharacter._itemSlot3._enchantLevel ||
			this._beforeCharacter._itemSlot3._magicId != this._afterCharacter._itemSlot3._magicId)
		{
			isChanged = true;
		}
		else if (this._beforeCharacter._itemSlot4._designId != this._afterCharacter._itemSlot4._designId ||
			this._beforeCharacter._itemSlot4._enchantLevel != this._afterCharacter._itemSlot4._enchantLevel ||
			this._beforeCharacter._itemSlot4._magicId != this._afterCharacter._itemSlot4._magicId)
		{
			isChanged = true;
		}
		else if (this._beforeCharacter._itemSlot5._designId != this._afterCharacter._itemSlot5._designId ||
			this._beforeCharacter._itemSlot5._enchantLevel != this._afterCharacter._itemSlot5._enchantLevel ||
			this._beforeCharacter._itemSlot5._magicId != this._afterCharacter._itemSlot5._magicId)
		{
			isChanged = true;
		}
		if (isChanged)
		{
			// The request carries all five slots, before and after, not only the changed ones. The
			// before values come from _beforeCharacter, whose slots this popup never writes.
			WWWEquipCharacterItem equipRequest = WebConnector.Instance.Add<WWWEquipCharacterItem>();
			equipRequest._inputParam._characterIdx = this._afterCharacter._idx;
			equipRequest._inputParam._beforeSlot1 = this._beforeCharacter._itemSlot1._designId;
			equipRequest._inputParam._beforeSlot2 = this._beforeCharacter._itemSlot2._designId;
			equipRequest._inputParam._beforeSlot3 = this._beforeCharacter._itemSlot3._designId;
			equipRequest._inputParam._beforeSlot4 = this._beforeCharacter._itemSlot4._designId;
			equipRequest._inputParam._beforeSlot5 = this._beforeCharacter._itemSlot5._designId;
			equipRequest._inputParam._afterSlot1 = this._afterCharacter._itemSlot1._designId;
			equipRequest._inputParam._afterSlot2 = this._afterCharacter._itemSlot2._designId;
			equipRequest._inputParam._afterSlot3 = this._afterCharacter._itemSlot3._designId;
			equipRequest._inputParam._afterSlot4 = this._afterCharacter._itemSlot4._designId;
			equipRequest._inputParam._afterSlot5 = this._afterCharacter._itemSlot5._designId;
			equipRequest._inputParam._beforeLevel1 = _beforeCharacter._itemSlot1._enchantLevel;
			equipRequest._inputParam._beforeLevel2 = _beforeCharacter._itemSlot2._enchantLevel;
			equipRequest._inputParam._beforeLevel3 = _beforeCharacter._itemSlot3._enchantLevel;
			equipRequest._inputParam._beforeLevel4 = _beforeCharacter._itemSlot4._enchantLevel;
			equipRequest._inputParam._beforeLevel5 = _beforeCharacter._itemSlot5._enchantLevel;
			equipRequest._inputParam._afterLevel1 = _afterCharacter._itemSlot1._enchantLevel;
			equipRequest._inputParam._afterLevel2 = _afterCharacter._itemSlot2._enchantLevel;
			equipRequest._inputParam._afterLevel3 = _afterCharacter._itemSlot3._enchantLevel;
			equipRequest._inputParam._afterLevel4 = _afterCharacter._itemSlot4._enchantLevel;
			equipRequest._inputParam._afterLevel5 = _afterCharacter._itemSlot5._enchantLevel;
			equipRequest._inputParam._beforeMagic1 = this._beforeCharacter._itemSlot1._magicId;
			equipRequest._inputParam._beforeMagic2 = this._beforeCharacter._itemSlot2._magicId;
			equipRequest._inputParam._beforeMagic3 = this._beforeCharacter._itemSlot3._magicId;
			equipRequest._inputParam._beforeMagic4 = this._beforeCharacter._itemSlot4._magicId;
			equipRequest._inputParam._beforeMagic5 = this._beforeCharacter._itemSlot5._magicId;
			equipRequest._inputParam._beforeMagicClient1 = this._beforeCharacter._itemSlot1._magicClientId;
			equipRequest._inputParam._beforeMagicClient2 = this._beforeCharacter._itemSlot2._magicClientId;
			equipRequest._inputParam._beforeMagicClient3 = this._beforeCharacter._itemSlot3._magicClientId;
			equipRequest._inputParam._beforeMagicClient4 = this._beforeCharacter._itemSlot4._magicClientId;
			equipRequest._inputParam._beforeMagicClient5 = this._beforeCharacter._itemSlot5._magicClientId;
			equipRequest._inputParam._afterMagic1 = this._afterCharacter._itemSlot1._magicId;
			equipRequest._inputParam._afterMagic2 = this._afterCharacter._itemSlot2._magicId;
			equipRequest._inputParam._afterMagic3 = this._afterCharacter._itemSlot3._magicId;
			equipRequest._inputParam._afterMagic4 = this._afterCharacter._itemSlot4._magicId;
			equipRequest._inputParam._afterMagic5 = this._afterCharacter._itemSlot5._magicId;
			equipRequest._inputParam._afterMagicClient1 = this._afterCharacter._itemSlot1._magicClientId;
			equipRequest._inputParam._afterMagicClient2 = this._afterCharacter._itemSlot2._magicClientId;
			equipRequest._inputParam._afterMagicClient3 = this._afterCharacter._itemSlot3._magicClientId;
			equipRequest._inputParam._afterMagicClient4 = this._afterCharacter._itemSlot4._magicClientId;
			equipRequest._inputParam._afterMagicClient5 = this._afterCharacter._itemSlot5._magicClientId;
			// Only the after attribution flags are sent, as 1 for true and 0 for false.
			equipRequest._inputParam._afterIsAttribution1 = (this._afterCharacter._itemSlot1._isAttribution ? 1 : 0);
			equipRequest._inputParam._afterIsAttribution2 = (this._afterCharacter._itemSlot2._isAttribution ? 1 : 0);
			equipRequest._inputParam._afterIsAttribution3 = (this._afterCharacter._itemSlot3._isAttribution ? 1 : 0);
			equipRequest._inputParam._afterIsAttribution4 = (this._afterCharacter._itemSlot4._isAttribution ? 1 : 0);
			equipRequest._inputParam._afterIsAttribution5 = (this._afterCharacter._itemSlot5._isAttribution ? 1 : 0);
			equipRequest.Req();
			Log.Normal("Change");
		}
	}

	/// <summary>
	/// Rebuilds the popup from the owner's current character data. It looks up the character by
	/// _beforeCharacter's idx, closes this popup and opens a new one. updateToServer is not called
	/// here, so edits to the copy are not sent.
	/// </summary>
	public void RefeshItemEquip()
	{
		Character ownCharacter = Global.Instance.GetInventory().GetCharacterDataOnlyOwner(this._beforeCharacter._idx);
		PopupManager.Instance.Close(base.gameObject, Define.PopupAnimation.Close);
		PopupItemEquip popupItemEquip = PopupManager.Instance.Show<PopupItemEquip>(PopupManager.PopupType.ItemEquip, Define.PopupAnimation.Open, true);
		// The new popup gets its own InitPopup, so its baseline and copy both start from the
		// fetched character.
		popupItemEquip.InitPopup(ownCharacter);
	}
}
