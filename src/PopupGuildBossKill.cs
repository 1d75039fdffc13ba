/*
 * Shows the result of a guild boss kill: a rank text, the medals earned, the monster card and the
 * reward items. When the inventory is full, an inventory-full notice replaces the OK button.
 * Closing through No, Close or OK sends a guild boss history request if the boss battle flag in
 * Global is set. GoInvenBtn instead clears that flag and opens the item info popup.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PopupGuildBossKill : PopupBase
{
    UIGrid _monCard;
    UIGrid _itemList;

    int _monsterId;
    int _getMedal;
    byte _rank;

    ItemCardToolTip _itemToolTip;

    public PopupGuildBossKill() { }

    public void InitPopup(int monsterId, int getMedal, byte rank, List<ItemReportTownPramOutPutData> resultItemList)
    {
        _monsterId = monsterId;
        _getMedal = getMedal;
        _rank = rank;

        _itemToolTip = gameObject.AddComponent<ItemCardToolTip>();
        _itemToolTip._panelDepth += gameObject.GetComponent<UIPanel>().depth + 5;

        UILabel label = transform.FindChild("Label3").GetComponent<UILabel>();
        // Ranks 0 to 3 each have their own text; any other rank byte shows the 60487 text.
        if (_rank == 0)
            label.text = TableManager.String(60482);
        else if (_rank == 1)
            label.text = TableManager.String(60479);
        else if (_rank == 2)
            label.text = TableManager.String(60480);
        else if (_rank == 3)
            label.text = TableManager.String(60481);
        else
            label.text = TableManager.String(60487);

        // Monster
        DesignMonster monsterInfo = TableManager.Instance.GetMonster(_monsterId);
        label = transform.FindChild("Point").FindChild("Label").GetComponent<UILabel>();
        // The label's own text serves as the format string, and its {0} receives the medal count.
        label.text = string.Format(label.text, _getMedal);

        _monCard = transform.FindChild("MonsterCard").GetComponent<UIGrid>();
        GameObject prefObject = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");

        GameObject monObject = NGUITools.AddChild(_monCard.gameObject, prefObject);
        MonsterCard monCard = monObject.GetComponent<MonsterCard>();
        monCard.setCard(monsterInfo, BaseCard.CardType.Monster_Catch, false);
        _monCard.enabled = true;


        // Item
        _itemList = transform.FindChild("ItemSet").GetComponent<UIGrid>();
        GameObject prefObject2 = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");

        foreach (ItemReportTownPramOutPutData loop in resultItemList)
        {
            GameObject iconObject = NGUITools.AddChild(_itemList.gameObject, prefObject2);
            // Each item card object is named after its design id.
            iconObject.name = string.Format("{0}", loop._designId);
            ItemCard iconItem = iconObject.GetComponent<ItemCard>();
            Item designItem = new Item();
            designItem._designId = loop._designId;
            designItem._count = loop._count;
            designItem._isCondition = true;
            iconItem.setCard(designItem, BaseCard.CardType.Item_BossDrop, false, _itemToolTip);
        }
        _itemList.enabled = true;
        // 인벤토리 여유 확인 
        bool invenFull = Global.Instance._GameData.isItemFull(0);
        transform.FindChild("OK").gameObject.SetActive(invenFull ? false : true);
        transform.FindChild("InvenFullRoot").gameObject.SetActive(invenFull ? true : false);
    }

    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("No") ||
            btn.gameObject.name.Equals("Close") ||
            btn.gameObject.name.Equals("OK"))
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);

            // The history request copies Global's stored boss idx and id before they are zeroed.
            // Because _isBossBattle is cleared first, a second close skips the request.
            if (Global.Instance._isBossBattle)
            {
                Global.Instance._isBossBattle = false;
                WWWGetGuildBossHistory www = Global.Instance._webConnector.gameObject.AddComponent<WWWGetGuildBossHistory>();
                www._inputParam._bossIdx = Global.Instance._battleBossIdx;
                www._inputParam._bossId = Global.Instance._battleBossId;
                www.Req();
                Global.Instance._battleBossIdx = 0;
                Global.Instance._battleBossId = 0;
            }
        }
        else if(btn.gameObject.name.Equals("GoInvenBtn"))
        {
            // Going to the inventory clears the boss battle flag without sending the history
            // request, then opens item info before closing this popup.
            Global.Instance._isBossBattle = false;

            PopupItemInfo popupItem = PopupManager.Instance.Show<PopupItemInfo>(PopupManager.PopupType.ItemInfo, Define.PopupAnimation.Open, true);  // 아이템 정보 
            popupItem.InitPopup(false);

            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
    }
}
