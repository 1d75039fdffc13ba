/*
 * Builds the popup for a PvP ranking reward. InitPopup folds the received items into four currency
 * totals and a list of other items merged by design id, then sets the title from the reward type.
 * It then adds one item card with a pickup effect for each positive currency total, in id order 1,
 * 2, 3, 4, and after those each other item with a count of at least 1. The totals also stay in
 * public fields after the call. Close and No both dismiss the popup.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupPvpGetReward : PopupBase
{
    /// <summary>
    /// Currency totals from the latest InitPopup call; each call overwrites them rather than adding
    /// to them.
    /// </summary>
    public long _gold = 0;
    public int _cash = 0;
    public int _ap = 0;
    public int _pvpAp = 0;

    /// <summary>
    /// Non-currency items merged by design id. InitPopup does not clear this list, so entries from
    /// an earlier call on the same instance remain in it.
    /// </summary>
    List<Item> _recvList = new List<Item>();

    public PopupPvpGetReward()
    {

    }

    public void InitPopup(DesignRankingReward.eType type, List<Item> recvList)
    {
        UILabel stage = transform.Find("Background").Find("Label").GetComponent<UILabel>();

        long gold = 0;
        int cash = 0;
        int ap = 0;
        int pvpAp = 0;

        // 보상 리스트에서 돈관련은 합치기.
        foreach (Item item in recvList)
        {
            // Ids 1 to 4 are currencies summed into totals; 9 is also counted as id 2, so it is
            // taken into the currency branch as well.
            if (item._designId <= 4 || item._designId == 9)
            {
                if (item._designId == 1)
                {
                    gold += item._count;
                }
                else if (item._designId == 2 || item._designId == 9)
                {
                    // Every currency count except gold is cast to int; gold stays long.
                    cash += (int)item._count;
                }
                else if (item._designId == 3)
                {
                    ap += (int)item._count;
                }
                else if (item._designId == 4)
                {
                    pvpAp += (int)item._count;
                }
            }
            else
            {
                Item typeItem = null;

                // Linear search for an earlier entry with the same id. Example: A (id 7, count 2)
                // followed by B (id 7, count 3) leaves only B, with count 5. The count is written
                // onto the caller's own item object.
                foreach (Item _item in _recvList)
                {
                    if (_item._designId == item._designId)
                    {
                        typeItem = _item;
                        break;
                    }
                }

                if (typeItem != null)
                {
                    item._count += typeItem._count;
                    // Removing the old entry and appending the merged one moves that id to the end
                    // of the display order.
                    _recvList.Remove(typeItem);
                }

                _recvList.Add(item);
            }
        }

        _gold = gold;
        _cash = cash;
        _ap = ap;
        _pvpAp = pvpAp;

        // Any reward type other than the three weekly ones gets the last title string.
        if (type == DesignRankingReward.eType.weeklyGrade)
        {
            stage.text = TableManager.String(58101);
        }
        else if (type == DesignRankingReward.eType.weeklyRank)
        {
            stage.text = TableManager.String(58102);
        }
        else if (type == DesignRankingReward.eType.weeklyPlay)
        {
            stage.text = TableManager.String(58103);
        }
        else
        {
            stage.text = TableManager.String(58104);
        }

        UIGrid grid = transform.Find("RewardList").Find("Grid").GetComponent<UIGrid>();

        // Both prefabs are loaded once here and reused for every card and effect below.
        GameObject prefabCard = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
        GameObject prefabEffect = ResManager.GetObject("FxData/", "Prefab_Fx_GetItem");

        // 우선 돈관련은 순서대로 출력.
        if (0 < _gold)
        {
            // A new Item is built for each currency total so the same card prefab can show it; a
            // total of zero or less adds no card.
            GameObject obj = NGUITools.AddChild(grid.gameObject, prefabCard);
            ItemCard card = obj.GetComponent<ItemCard>();

            Item item_ = new Item();
            item_._designId = 1;
            item_._count = gold;
            item_._isCondition = true;
            card.setCard(item_, BaseCard.CardType.Item_Normal);

            // The effect is parented to its card, so it is placed together with that card.
            NGUITools.AddChild(obj, prefabEffect);
        }
        if (0 < _cash)
        {
            GameObject obj = NGUITools.AddChild(grid.gameObject, prefabCard);
            ItemCard card = obj.GetComponent<ItemCard>();

            Item item_ = new Item();
            item_._designId = 2;
            item_._count = cash;
            item_._isCondition = true;
            card.setCard(item_, BaseCard.CardType.Item_Normal);

            NGUITools.AddChild(obj, prefabEffect);
        }
        if (0 < _ap)
        {
            GameObject obj = NGUITools.AddChild(grid.gameObject, prefabCard);
            ItemCard card = obj.GetComponent<ItemCard>();

            Item item_ = new Item();
            item_._designId = 3;
            item_._count = ap;
            item_._isCondition = true;
            card.setCard(item_, BaseCard.CardType.Item_Normal);

            NGUITools.AddChild(obj, prefabEffect);
        }
        if (0 < _pvpAp)
        {
            GameObject obj = NGUITools.AddChild(grid.gameObject, prefabCard);
            ItemCard card = obj.GetComponent<ItemCard>();

            Item item_ = new Item();
            item_._designId = 4;
            item_._count = pvpAp;
            item_._isCondition = true;
            card.setCard(item_, BaseCard.CardType.Item_Normal);

            NGUITools.AddChild(obj, prefabEffect);
        }

        foreach (Item item in _recvList)
        {
            // Merged items whose count is below 1 get no card.
            if (item._count < 1)
            {
                continue;
            }
            if (item._designId == 1)
            {
                continue;
            }
            if (item._designId == 2 || item._designId == 9)
            {
                continue;
            }
            if (item._designId == 3)
            {
                continue;
            }
            if (item._designId == 4)
            {
                continue;
            }

            GameObject obj = NGUITools.AddChild(grid.gameObject, prefabCard);
            ItemCard card = obj.GetComponent<ItemCard>();
            card.setCard(item, BaseCard.CardType.Item_Normal);

            NGUITools.AddChild(obj, prefabEffect);
        }

        // Arranges all the newly added cards in the grid in one pass, after every child has been
        // created.
        grid.Reposition();
    }

    public override void Message(UIButton btn)
    {
        string name = btn.gameObject.name;

        // Any button other than No or Close is ignored.
        if (name.Equals("No") || name.Equals("Close"))
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
    }
}
