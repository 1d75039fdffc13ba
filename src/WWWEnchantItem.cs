/*
 * Enchants an item using a material item; the attempt can succeed or fail. Req stamps the user id
 * and sends. On success of the call, Ack applies the returned item list and updates the per-item
 * failure record. It then computes the resulting level and writes it either into the character's
 * equip slot or into the inventory item. Last, it re-sorts the item list, plays the effect with
 * the outcome, and reports milestone missions. The failure record is the same one
 * WWWEnchantItemFailList loads in full.
 */
using UnityEngine;
using System.Collections.Generic;

//-------------------------------------------------------------
public class EnchantItemParamInput : WWWParamInput
{
	public long	_targetItemIdx;
	public int	_targetItemId;
	public byte	_targetItemEnchantLevel;
	public int	_targetItemMagicId;
	public int	_targetItemMagicClientId;
	public long	_targetCharacterIdx;
	public int	_targetCharacterId;
	public byte	_targetCharacterEquipSlot;
	public long	_materialItemIdx;
	public int	_materialItemId;
	public byte	_materialItemEnchantLevel;
	public int	_materialItemMagicId;
	public int	_materialItemMagicClientId;
}

//-------------------------------------------------------------
public class EnchantItemParamOutput : WWWParamOutput
{
	/// <summary>
	/// The reply echoes the request's fields, and Ack reads the target values from here rather than
	/// from the input.
	/// </summary>
	public long		_targetItemIdx;
	public int		_targetItemId;
	public byte		_targetItemEnchantLevel;
	public int		_targetItemMagicId;
	public int		_targetItemMagicClientId;
	public long		_targetCharacterIdx;
	public int		_targetCharacterId;
	public byte		_targetCharacterEquipSlot;
	public long		_materialItemIdx;
	public int		_materialItemId;
	public byte		_materialItemEnchantLevel;
	public int		_materialItemMagicId;
	public int		_materialItemMagicClientId;

	/// <summary>
	/// Whether the enchant attempt succeeded, as distinct from _result, which reports whether the
	/// call was accepted.
	/// </summary>
	public bool		_isSuccess;

	public List<Item>	_listData = new List<Item>();
}

//-------------------------------------------------------------
public class WWWEnchantItem : WWWData
{
	private string _baseURL = "content/item/enchantItem/";

	public EnchantItemParamInput	_inputParam = new EnchantItemParamInput();
	public EnchantItemParamOutput	_outputParam = new EnchantItemParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, new WebConnector.WebResult(Ack));

		base.Req();
	}

	public WWWParamOutput Ack(string response)
    {
		_outputParam = JsonUtility.FromJson<EnchantItemParamOutput>(response);
		if ( _outputParam._result != STATE.STATE_SUCCESS ) {
			Log.Error("response content error");
			return _outputParam;
		}

		// DB 갱신
		Global.Instance.GetInventory().changeItemListData(_outputParam._listData);

		// A successful attempt drops the item's failure entry, so only items whose last attempts
		// failed keep one.
		if ( _outputParam._isSuccess ) {
			// 성공했다면 실패 정보 제거
			Global.Instance._GameData._enchantItemFailList.Remove(_outputParam._targetItemIdx);
		}
		else {
			// 실패 정보의 갱신
			EnchantItemFailListPramOutPutData data = null;
			// An existing entry is a class instance, so incrementing _fail updates the stored
			// entry in place; two failed attempts on the same item leave _fail at 2.
			if ( Global.Instance._GameData._enchantItemFailList.ContainsKey(_outputParam._targetItemIdx) ) {
				Global.Instance._GameData._enchantItemFailList.TryGetValue(_outputParam._targetItemIdx, out data);
				data._fail++;
			}
			else {
				// A new entry starts at one failure and records the item's level before the
				// attempt.
				data = new EnchantItemFailListPramOutPutData();
				data._itemIdx = _outputParam._targetItemIdx;
				data._userId = _outputParam._userId;
				data._itemId = _outputParam._targetItemId;
				data._enchantLevel = _outputParam._targetItemEnchantLevel;
				data._fail = 1;
				data._isSuccess = false;
				Global.Instance._GameData._enchantItemFailList.Add(_outputParam._targetItemIdx, data);
			}
		}

		int itemID = 0;
		int magicID = 0;
		int magicClientID = 0;
		bool isAttribution = false;
		// Success raises the reply's target level by one and failure keeps it, so a target level
		// of 4 gives 5 on success and 4 on failure.
		byte itemEnchantLevel = (byte)(_outputParam._isSuccess ? _outputParam._targetItemEnchantLevel + 1 : _outputParam._targetItemEnchantLevel);

		// A positive character index means the item is equipped. The level is written into equip
		// slot 1 to 5 of that character, and the effect's ids come from that slot. A slot number
		// outside 1 to 5 leaves the ids at 0 and writes nothing.
		if ( 0 < _outputParam._targetCharacterIdx ) {
			Character characterData = Global.Instance.GetInventory().GetCharacterDataOnlyOwner(_outputParam._targetCharacterIdx);
			switch ( _outputParam._targetCharacterEquipSlot ) {
			case 1:
				characterData._itemSlot1._enchantLevel = itemEnchantLevel;
				itemID = characterData._itemSlot1._designId;
				magicID = characterData._itemSlot1._magicId;
				magicClientID = characterData._itemSlot1._magicClientId;
				isAttribution = characterData._itemSlot1._isAttribution;
				break;
			case 2:
				characterData._itemSlot2._enchantLevel = itemEnchantLevel;
				itemID = characterData._itemSlot2._designId;
				magicID = characterData._itemSlot2._magicId;
				magicClientID = characterData._itemSlot2._magicClientId;
				isAttribution = characterData._itemSlot2._isAttribution;
				break;
			case 3:
				characterData._itemSlot3._enchantLevel = itemEnchantLevel;
				itemID = characterData._itemSlot3._designId;
				magicID = characterData._itemSlot3._magicId;
				magicClientID = characterData._itemSlot3._magicClientId;
				isAttribution = characterData._itemSlot3._isAttribution;
				break;
			case 4:
				characterData._itemSlot4._enchantLevel = itemEnchantLevel;
				itemID = characterData._itemSlot4._designId;
				magicID = characterData._itemSlot4._magicId;
				magicClientID = characterData._itemSlot4._magicClientId;
				isAttribution = characterData._itemSlot4._isAttribution;
				break;
			case 5:
				characterData._itemSlot5._enchantLevel = itemEnchantLevel;
				itemID = characterData._itemSlot5._designId;
				magicID = characterData._itemSlot5._magicId;
				magicClientID = characterData._itemSlot5._magicClientId;
				isAttribution = characterData._itemSlot5._isAttribution;
				break;
			}
		}
		else {
			// 캐릭터에 장착하지 않는 경우
			Item itemData = Global.Instance.GetInventory().GetItemData(_outputParam._targetItemIdx);
			itemData._enchantLevel = itemEnchantLevel;
			itemID = _outputParam._targetItemId;
			magicID = _outputParam._targetItemMagicId;
			magicClientID = _outputParam._targetItemMagicClientId;
			isAttribution = itemData._isAttribution;
		}

		PopupItemInfo popup1 = PopupManager.Instance.GetPopupScript<PopupItemInfo>(PopupManager.PopupType.ItemInfo);
		if ( popup1 != null ) {
			// The open item-info list is re-sorted so it shows the new level.
			popup1.getItemList().onSortAndFilter(ItemListSort.listFilter.max, true, false);
		}

		// effect result
		PopupFXItemEnchant popup = PopupManager.Instance.Show<PopupFXItemEnchant>(PopupManager.PopupType.FX_ItemEnchant, Define.PopupAnimation.None, false);
		// The effect shows either outcome, using the computed level and ids.
		popup.InitPopup(_outputParam._isSuccess, itemID, itemEnchantLevel, magicID, magicClientID, isAttribution);

		// Milestone missions fire only on success and only on an exact match with 5 or 10, which
		// fits the one-level steps.
		if ( _outputParam._isSuccess ) {
            if ( itemEnchantLevel == 5 )
            {
                WWWMissionProgress.SendProgress(DesignMission.Condition.Enchant_Item_5);
            }
            else if ( itemEnchantLevel == 10 )
            {
                WWWMissionProgress.SendProgress(DesignMission.Condition.Enchant_Item_10);
            }
		}

		return _outputParam;
	}
}
