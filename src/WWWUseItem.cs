/*
 * Sends a use-item request (item, count and an optional user name) and applies whatever the item
 * produced. Ack first treats four user-name result states as handled: it shows a table message,
 * rewrites the result as success and returns before any inventory change. Any other non-success
 * result is logged and returned unchanged. On success it merges _listData into the inventory,
 * re-sorts the open item info popup, then handles rewards from only one list, checked in this
 * order: characters, monsters, items. Finally, a non-empty returned name is stored and the top bar
 * is refreshed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using UnityEngine;

public class useItemParamInput : WWWParamInput
{
    public Int64 _count;
    /// <summary>
    /// Sent along with the item; the name-related result states in Ack are answers to this value.
    /// </summary>
    public string _userName;
    public Item _useItem = new Item();
}

public class useItemParamOutput : WWWParamOutput
{
    public string _userName;
    public List<Item> _listData = new List<Item>();
    /// <summary>
    /// At most one of these three reward lists is acted on: the first non-empty one in the order
    /// characters, monsters, items.
    /// </summary>
    public List<GachaCharacterParamOutputData> _characterList = new List<GachaCharacterParamOutputData>();
    public List<GachaMonsterParamOutputData> _monsterList = new List<GachaMonsterParamOutputData>();
    public List<GachaItemParamOutputData> _itemList = new List<GachaItemParamOutputData>();
}

public class WWWUseItem : WWWData
{
    string _baseURL = "content/item/useItem/";
    public useItemParamInput _inputParam = new useItemParamInput();
    public useItemParamOutput _outputParam = new useItemParamOutput();

    public override void Req()
    {
        _inputParam._userId = Global.Instance._GameData._userId;

        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
        base.Req();
    }
    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<useItemParamOutput>(response);

        // Each name-rejection branch shows its own table string and skips every inventory and
        // popup update below.
        if (STATE.STATE_USERNAME_EXIST == _outputParam._result)
        {
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(54866));

            // The result is reported as success even though nothing was applied; only the message
            // tells the user the name was refused.
            _outputParam._result = STATE.STATE_SUCCESS;
            return _outputParam;
        }
        else if (STATE.STATE_USERNAME_PROHIBITION == _outputParam._result)
        {
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(54863));

            _outputParam._result = STATE.STATE_SUCCESS;
            return _outputParam;
        }
        else if (STATE.STATE_USERNAME_IMPOSSIBLE_LENGTH == _outputParam._result)
        {
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(54864));

            _outputParam._result = STATE.STATE_SUCCESS;
            return _outputParam;
        }
        else if (STATE.STATE_USERNAME_IMPOSSIBLE == _outputParam._result)
        {
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(54865));

            _outputParam._result = STATE.STATE_SUCCESS;
            return _outputParam;
        }
        else if (STATE.STATE_SUCCESS != _outputParam._result)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        // _listData is merged before the item info popup re-sorts, so the sorted list reflects the
        // used item.
        Global.Instance._GameData._inventory.changeItemListData(_outputParam._listData);

        GameObject popupL = PopupManager.Instance.GetPopup(PopupManager.PopupType.ItemSell);
        // Only the ItemInfo lookup is acted on; it replaces the ItemSell result before anything
        // reads it.
        popupL = PopupManager.Instance.GetPopup(PopupManager.PopupType.ItemInfo);
        if (null != popupL)
        {
            PopupItemInfo itemInfo = popupL.gameObject.GetComponent<PopupItemInfo>();
            if (null != itemInfo)
            {
                itemInfo.getItemList().onSortAndFilter(ItemListSort.listFilter.max, true, false);

                // When a character or monster came out of the item, OnSellBack is called on the
                // item info popup.
                if (_outputParam._characterList.Count > 0
                   || _outputParam._monsterList.Count > 0)
                {
                    itemInfo.OnSellBack();
                }
            }
        }

        if (_outputParam._characterList.Count > 0)
        {
            // Each returned character becomes a new inventory entry flagged _isNew, is added to
            // the collection and is collected for the reward popup.
            List<BaseObject> characterData = new List<BaseObject>();
            foreach (var data in _outputParam._characterList)
            {
                Character newCharacter = new Character();
                newCharacter._idx = data._idx;
                newCharacter._designId = data._characterId;
                newCharacter._grade = data._grade;
                newCharacter._level = data._level;
                newCharacter._enchantLevel = data._enchantLevel;
                newCharacter._isNew = true;

                Global.Instance.GetInventory().AddCharacter(newCharacter);

                characterData.Add(newCharacter);

                CollectionFunc.UpdateCollection(DesignCollection.eCollectType.eCharacter, newCharacter._designId, newCharacter._grade, newCharacter._level, newCharacter._enchantLevel);
            }

            PopupCharacterGet characterPopup = PopupManager.Instance.Show<PopupCharacterGet>(PopupManager.PopupType.CharacterGet, Define.PopupAnimation.None, false);
            characterPopup.InitPopup(characterData, true);

            // Mission and union progress both advance by the number of characters received, e.g.
            // three characters adds 3 to each.
            WWWMissionProgress.SendProgress(DesignMission.Condition.Character_Get, _outputParam._characterList.Count, false, 0);
            UnionManager.Instance.SendProgress(DesignUnion.Condition.Character_Get, 0, _outputParam._characterList.Count, false);
        }
        else if (_outputParam._monsterList.Count > 0)
        {
            List<BaseObject> monsterData = new List<BaseObject>();
            foreach (var data in _outputParam._monsterList)
            {
                Monster newMonster = new Monster();
                newMonster._idx = data._idx;
                newMonster._designId = data._monsterId;
                newMonster._conditionId = data._conditionId;
                newMonster._enchantLevel = data._enchantLevel;
                // Convert.ToDateTime parses the server's string and throws FormatException if the
                // text is not a valid date.
                newMonster._firstmetTime = Convert.ToDateTime(data._strFirstMetTime);
                newMonster._isNew = true;

                Global.Instance.GetInventory().AddMonster(newMonster);

                monsterData.Add(newMonster);

                // Monsters have no grade or level here, so 0 is passed for both.
                CollectionFunc.UpdateCollection(DesignCollection.eCollectType.eMonster, newMonster._designId, 0, 0, newMonster._enchantLevel);
            }

            PopupCharacterGet popup = PopupManager.Instance.Show<PopupCharacterGet>(PopupManager.PopupType.CharacterGet, Define.PopupAnimation.None, false);
            popup.InitPopup(monsterData, true);

            // Monster rewards trigger the popular-monster check rather than mission progress.
            UnionManager.Instance.CheckHave_Popular_Monster();
        }
        else if (_outputParam._itemList.Count > 0)
        {
            List<Item> itemDataList = new List<Item>();
            List<Item> addItemList = new List<Item>();
            // addItemList holds the server's totals for the inventory merge; itemDataList holds
            // what is shown to the user.
            foreach (var data in _outputParam._itemList)
            {
                Item item = new Item();
                item._idx = data._idx;
                item._designId = data._itemId;
                item._count = data._itemCount;
                addItemList.Add(item);

                Item dataItem = new Item();

                // This lookup happens before the merge below, so currentItem still holds the old
                // count.
                Item currentItem = Global.Instance.GetInventory().GetItemData(data._idx);
                if (null == currentItem)
                {
                    dataItem._idx = data._idx;
                    dataItem._designId = data._itemId;
                    dataItem._count = data._itemCount;
                }
                else
                {
                    dataItem._idx = currentItem._idx;
                    dataItem._designId = currentItem._designId;
                    // The displayed amount is the gain: if the server reports 15 and the inventory
                    // held 10, the popup shows 5.
                    dataItem._count = (item._count - currentItem._count);
                }

                itemDataList.Add(dataItem);
            }
            Global.Instance._GameData._inventory.changeItemListData(addItemList);

            PopupMailGet popup = PopupManager.Instance.Show<PopupMailGet>(PopupManager.PopupType.MailGet);
            // Only the first entry of itemDataList is passed to the mail-get popup.
            popup.InitPopup(itemDataList[0], 0, 0, 0, 0);
        }

        // A non-empty name in the reply means the rename went through, so the name input popup is
        // closed and the new name stored.
        if (_outputParam._userName.Length > 0)
        {
            PopupManager.Instance.Close(PopupManager.PopupType.NameInput, Define.PopupAnimation.Close);
            Global.Instance._GameData._userName = _outputParam._userName;
            WorldScene scene = SceneDirector.GetCurScene() as WorldScene;
            if (scene != null)
            {
                // The top bar is rebuilt only in the world scene so it shows the new name.
                scene._globalTop.InitTop();
            }
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 54867);
        }

        return _outputParam;
    }
}
