/*
 * Shows one received reward as an item card. If a currency amount is given, a new Item replaces
 * recvItem, with design id 1 to 4 and the amount as its count.
 */
using System;
using UnityEngine;

public class PopupMailGet : PopupBase
{
    public void InitPopup(Item recvItem, long gold = 0, int cash = 0, int ap = 0, int pvpAp = 0)
    {
        GameObject cardObj = NGUITools.AddChild(transform.Find("ItemPosition").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard"));
        ItemCard itemCard = cardObj.GetComponent<ItemCard>();

        // Only the first positive amount in the order gold, cash, ap, pvpAp is used; with none,
        // the passed recvItem is shown as given.
        if (gold > 0)
        {
            recvItem = new Item();
            recvItem._designId = 1;
            recvItem._count = gold;
            recvItem._isCondition = true;

        }
        else if (cash > 0)
        {
            recvItem = new Item();
            recvItem._designId = 2;
            recvItem._count = cash;
            recvItem._isCondition = true;
        }
        else if (ap > 0)
        {
            recvItem = new Item();
            recvItem._designId = 3;
            recvItem._count = ap;
            recvItem._isCondition = true;
        }
        else if (pvpAp > 0)
        {
            recvItem = new Item();
            recvItem._designId = 4;
            recvItem._count = pvpAp;
            recvItem._isCondition = true;
        }

        itemCard.setCard(recvItem, BaseCard.CardType.Item_Normal);
    }

    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
        }
    }

}
