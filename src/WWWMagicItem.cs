/*
 * Applies a magic to an item, either one equipped on a character or one held in the inventory. On
 * success the reply's item list is merged into the inventory and the new magic ids are written
 * onto the target. Then the item popup re-sorts, the upgrade popup ends its enchant view and one
 * Item_Magic mission step is reported.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


//------------------------------------------------------------------------------
// magicItem
//------------------------------------------------------------------------------
[System.Serializable]
public class MagicItemParamInput : WWWParamInput
{
	/// <summary>
	/// The target item is described by its index, id, enchant level and current magic ids.
	/// </summary>
	public long _targetItemIdx;
	public int _targetItemId;
	public byte _targetItemEnchantLevel;
	public int _targetItemMagicId;
	public int _targetItemMagicClientId;
	
	/// <summary>
	/// A character index above 0 marks the item as equipped, and the slot picks which of the five
	/// item slots it sits in.
	/// </summary>
	public long _targetCharacterIdx;
	public int _targetCharacterId;
	public byte _targetCharacterEquipSlot;
};

[System.Serializable]
public class MagicItemParamOutput : WWWParamOutput
{
	public long _targetItemIdx;
	public int _targetItemId;
	public byte _targetItemEnchantLevel;
	public int _targetItemMagicId;
	public int _targetItemMagicClientId;
	
	public long _targetCharacterIdx;
	public int _targetCharacterId;
	public byte _targetCharacterEquipSlot;
	public int _magicId;
	public int _magicClientId;
	public List<Item> _listData = new List<Item>();
};

public class WWWMagicItem : WWWData
{
	string _baseURL = "content/item/magicItem/";

	public MagicItemParamInput _inputParam = new MagicItemParamInput();
	public MagicItemParamOutput _outputParam = new MagicItemParamOutput();

	//------------------------------------------------------------------------------
	// Request HTTP
	//------------------------------------------------------------------------------
	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
		
		base.Req();
	}

	//------------------------------------------------------------------------------
	// Process response
	//------------------------------------------------------------------------------
	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<MagicItemParamOutput>(response);

		if(_outputParam._result != WWWData.STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// The reply's item list is merged before the target's magic fields are set directly below.
		Global.Instance._GameData._inventory.changeItemListData(_outputParam._listData);

		// The branch follows the reply's character index. A value above 0 updates the equipped
		// slot on that character; otherwise the inventory item with the target index is updated.
		if(_outputParam._targetCharacterIdx > 0)//캐릭터에 장착된 아이템에 매직을 새긴경우
		{
			Character ch = Global.Instance.GetInventory().GetCharacterDataOnlyOwner(_outputParam._targetCharacterIdx);
			// Slots 1 to 5 map to _itemSlot1 through _itemSlot5; any other slot value leaves the
			// character unchanged.
			switch(_outputParam._targetCharacterEquipSlot)
			{
			case 1:
				ch._itemSlot1._magicId = _outputParam._magicId;
				ch._itemSlot1._magicClientId = _outputParam._magicClientId;
				break;
			case 2:
				ch._itemSlot2._magicId = _outputParam._magicId;
				ch._itemSlot2._magicClientId = _outputParam._magicClientId;
				break;
			case 3:
				ch._itemSlot3._magicId = _outputParam._magicId;
				ch._itemSlot3._magicClientId = _outputParam._magicClientId;
				break;
			case 4:
				ch._itemSlot4._magicId = _outputParam._magicId;
				ch._itemSlot4._magicClientId = _outputParam._magicClientId;
				break;
			case 5:
				ch._itemSlot5._magicId = _outputParam._magicId;
				ch._itemSlot5._magicClientId = _outputParam._magicClientId;
				break;
			}
		}
		else//인벤토리에 있는 장비에 매직을 새긴경우
		{
			// The inventory item receives both the server magic id and the client magic id.
			Item item = Global.Instance.GetInventory().GetItemData(_outputParam._targetItemIdx);
			item._magicId = _outputParam._magicId;
			item._magicClientId = _outputParam._magicClientId;
		}
							
		PopupItemInfo popupScript = PopupManager.Instance.GetPopupScript<PopupItemInfo>(PopupManager.PopupType.ItemInfo);
		if(popupScript != null)
		{
			// The list is re-sorted with the max filter; the first flag is true here, unlike in
			// the lock handlers.
			popupScript.getItemList().onSortAndFilter(ItemListSort.listFilter.max, true, false);
		}

		PopupItemUpgrade popupScriptUpgrade = PopupManager.Instance.GetPopupScript<PopupItemUpgrade>(PopupManager.PopupType.ItemUpgrade);
		if(popupScriptUpgrade != null)
		{
			// If the upgrade popup is open, it ends its enchant view.
			popupScriptUpgrade.EndEnchant();
		}

		
		// This is increment mode: each success adds 1 to matching Item_Magic missions.
		WWWMissionProgress.SendProgress(DesignMission.Condition.Item_Magic, 1, false);
		
		return _outputParam;
	}
}
