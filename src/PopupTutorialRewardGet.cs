/*
 * Shows one reward card in a tutorial popup, built from the passed item or, when a currency amount
 * is positive, from a new item carrying that amount, and closes when the Close button is pressed.
 */
using UnityEngine;

public class PopupTutorialRewardGet : PopupBase
{
	public void InitPopup (Item recvItem, long gold=0, int cash=0, int ap=0, int pvpAp=0)
	{
        // アイテムカードを表示.
        GameObject addCardObj = NGUITools.AddChild(
            transform.Find("ItemPosition").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard"));
        ItemCard itemCard = addCardObj.GetComponent<ItemCard>();

        // ゴールド.
        if ( gold > 0 )
        {
            // Only the first positive amount in the order gold, cash, ap, pvpAp is used, and it
            // replaces recvItem entirely; with none positive the passed item is shown as is.
            recvItem = new Item();
            recvItem._designId = 1;
            recvItem._count = gold;
            recvItem._isCondition = true;
        }
        // 魔石.
        else if(cash > 0)
        {
            recvItem = new Item();
            recvItem._designId = 2;
            recvItem._count = cash;
            recvItem._isCondition = true;
        }
        // AP.
        else if(ap > 0)
        {
            recvItem = new Item();
            recvItem._designId = 3;
            recvItem._count = ap;
            recvItem._isCondition = true;
        }
        else if(pvpAp > 0)
        {
            recvItem = new Item();
            recvItem._designId = 4;
            recvItem._count = pvpAp;
            recvItem._isCondition = true;
        }

        // 通常カードとして取得.
        itemCard.setCard(recvItem, BaseCard.CardType.Item_Normal, false, null);
	}

	override public void Message(UIButton btn){
        if (btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
		}
	}
}
