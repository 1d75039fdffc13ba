/*
 * Shows the materials a guild facility build needs, and lets the player donate toward one material
 * slot. InitPopup stores the facility and support data, reads per-slot donation limits from game
 * config, and builds one item card with a count gauge for each required build item. LevelUP maps
 * the clicked slot back to its item and opens the fuel popup with the same data. OnSupport sends
 * the build-support request for a chosen item and count.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupGuildFacilityMaterialSupport : PopupBase
{
    DesignAgitFacility _designAgitFacility = null;

    AgitFacilityPramOutPutData _data;
    AgitFacilitySupportPramOutPutData _dataSupport;

    ItemCardToolTip _itemToolTip = null;

    /// <summary>
    /// Keys are 1-based token positions in the config value, so "10,20,30,40,50" becomes {1:10,
    /// 2:20, 3:30, 4:40, 5:50}.
    /// </summary>
    Dictionary<int, int> _inputMaxCount = new Dictionary<int, int>();

    public void InitPopup(AgitFacilityPramOutPutData data, AgitFacilitySupportPramOutPutData dataSupport)
    {
        _data = data;
        _dataSupport = dataSupport;
        _designAgitFacility = TableManager.Instance.GetAgitFacility(_data._facilityId);
            
        _itemToolTip = gameObject.AddComponent<ItemCardToolTip>();
        // Adds the popup panel's depth to the tooltip depth so that it draws above this popup.
        _itemToolTip._panelDepth += gameObject.GetComponent<UIPanel>().depth;

        string values = TableManager.GameConfig("AGIT_FACILITYITEMLIMIT");

        string[] tokens = values.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
        int i = 0;
        foreach (string data1 in tokens)
        {
            // Add is used on a dictionary that is never cleared, so InitPopup is expected to run
            // once per instance.
            _inputMaxCount.Add(i + 1, int.Parse(tokens[i]));
            i++;
        }

        UILabel label = null;

        label = transform.Find("SupportCountInfo").Find("CountLabel").GetComponent<UILabel>();

        // Keys 1 through 5 are read, so the config must list at least five numbers. Otherwise the
        // indexer throws KeyNotFoundException.
        label.text = string.Format(TableManager.String(107053), _inputMaxCount[1],
            _inputMaxCount[2],
            _inputMaxCount[3],
            _inputMaxCount[4],
            _inputMaxCount[5]);

        int count = 0;
        GameObject prefabItemCard = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");

        ItemCard itemCard = null;
        Transform itemInfo = transform.Find("ItemInfo");
        Transform slot = null;
        UISlider slider = null;

        // The nth entry of _needBuildItem is paired with the nth child of ItemInfo and with
        // _matCnt[n] and _matMax[n]. Message relies on the same enumeration order.
        foreach (KeyValuePair<int, int> data2 in _designAgitFacility._needBuildItem)
        {
            slot = itemInfo.GetChild(count);
            Util.RemoveChild(slot.Find("ItemCardPosition"), true);

            itemCard = NGUITools.AddChild(slot.Find("ItemCardPosition").gameObject, prefabItemCard).GetComponent<ItemCard>();

            // A display-only item built from the design id with count 1, used just to render the
            // card.
            Item data3 = new Item();
            data3._designId = data2.Key;
            data3._count = 1;
            data3._isCondition = true;
            
            itemCard.setCard(data3, BaseCard.CardType.Item_AgitSupportSelectItem, false, _itemToolTip);

            label = slot.Find("Count").Find("Label").GetComponent<UILabel>();
			label.text = string.Format(TableManager.String(106928), _data._matCnt[count], _data._matMax[count]);

			slider = slot.Find("Count").Find("Guage").GetComponent<UISlider>();
			// A zero count skips the division. For example, 3 of 12 gives a gauge of 0.25.
			if(_data._matCnt[count] > 0)
			{
				slider.value = (float)_data._matCnt[count] / _data._matMax[count];	
			}
			else
			{
				slider.value = 0f;
			}

            count++;
        }
    }

    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("LevelUP"))
        {
            // The button's parent name holds a 1-based slot number, so "2" becomes index 1. A
            // non-numeric name throws FormatException.
            int slot = int.Parse(btn.transform.parent.name) - 1;
            int itemId = 0;
            int curCnt = _data._matCnt[slot];
            int maxCnt = _data._matMax[slot];

            // slot -> item
            int i = 0;
            // Walks the dictionary in the same order as InitPopup, so that the slot index finds
            // the matching item id.
            foreach (KeyValuePair<int, int> data1 in _designAgitFacility._needBuildItem)
            {
                if (i == slot)
                {
                    itemId = data1.Key;
                    break;
                }

                i++;
            }

            // A slot that is already full shows a message instead of opening the donation popup.
            if (curCnt >= maxCnt)
            {
                InstanceMsg.Instance.AddMsg(53693, InstanceMsg.Position.Top, 1f);
                return;
            }


            PopupGuildAgitFuel popup = PopupManager.Instance.Show<PopupGuildAgitFuel>(PopupManager.PopupType.GuildAgitFuel, Define.PopupAnimation.Open, true);
            if (null != popup)
            {
                popup.InitPopup(_data, _dataSupport, itemId, slot);
            }
        }
    }

    public void OnSupport(int itemId, long itemCnt)
    {
        WWWAgitFacilityBuildSupport param = WebConnector.Instance.Add<WWWAgitFacilityBuildSupport>();
        // Facility identity comes from the stored data. Character, item index, enchant and magic
        // fields are zeroed, and only the item id and count vary per call.
        param._inputParam._idx = _data._idx;
        param._inputParam._guildId = _data._guildId;
        param._inputParam._slot = _data._slot;
        param._inputParam._facilityId = _data._facilityId;
        param._inputParam._charIdx = 0;
        param._inputParam._itemIdx = 0;
        param._inputParam._itemId = itemId;
        param._inputParam._itemCnt = itemCnt;
        param._inputParam._enchantLevel = 0;
        param._inputParam._magicId = 0;
        param._inputParam._magicClientId = 0;
        param._inputParam._isAttribution = false;
        param.Req();
    }
}
