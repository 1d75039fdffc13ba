/*
 * Shows an other-world report built from a server response: one row per guard post with its
 * explore profit, a total card, and an inventory-full warning. Every row and the total use a
 * single item type, taken from the first guard post found in the table, so all rewards are shown
 * as that item.
 */
using System;
using UnityEngine;

public class PopupOtherWorldReport : PopupBase
{
    private ReportOtherWorldParamOutput _response;

    private Transform _formAllTab;


    public void InitPopup(ReportOtherWorldParamOutput response)
    {
        _response = response;

        _formAllTab = transform.Find("AllRoot");

        UILabel label = null;

        // An empty list shows only the NoGain marker, and no rows or total card are built.
        if (_response._list.Count == 0)
        {
            _formAllTab.Find("WatchHouseProfit").Find("NoGain").gameObject.SetActive(true);
        }
        else
        {
            GameObject cardPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
            GameObject objectPrefab = ResManager.GetObject("OtherWorld/Prefab/", "Prefab_OtherWorldReportItem");

            UIScrollView scrollView = _formAllTab.Find("WatchHouseProfit").Find("ItemList").GetComponent<UIScrollView>();
            UIGrid grid = scrollView.transform.Find("Grid").GetComponent<UIGrid>();

            GameObject cardObject = null;
            ItemCard itemCard = null;


            // -1 means no item type has been chosen yet.
            int pickupItemId = -1;
            long totalCount = 0;
            foreach (GuardpostPramOutPutData outputData in _response._list)
            {
                // Profit is added before the table lookup, so a post missing from the table still
                // counts in the total but gets no row. For example, profits 10 and 20 with the
                // second post missing give one row of 10 and a total of 30.
                totalCount += outputData._exploreProfit;
                DesignGuardPost guardpost = TableManager.Instance.getGuardPost(outputData._guardpostId);
                if(guardpost == null)
                    continue;

                if (pickupItemId == -1)
                    pickupItemId = guardpost._rewardItemType;

                cardObject = NGUITools.AddChild(grid.gameObject, objectPrefab);
                label = cardObject.transform.Find("Name").GetComponent<UILabel>();
                label.text = TableManager.String(guardpost._name);
                // The item card goes under the row's ItemCardPosition child, and cardObject is
                // reused to hold it.
                cardObject = NGUITools.AddChild(cardObject.transform.Find("ItemCardPosition").gameObject, cardPrefab);

                itemCard = cardObject.GetComponent<ItemCard>();

                Item item = new Item();
                item._designId = pickupItemId;
                item._count = outputData._exploreProfit;
                item._isCondition = true;
                itemCard.setCard(item, BaseCard.CardType.Item_Normal);
            }

            // Reposition and reset happen after all rows are added so that the list starts at the
            // top.
            grid.Reposition();

            scrollView.ResetPosition();

            Transform mapCardPosition = _formAllTab.Find("IncomeProfit").Find("ItemCard");
            // The total slot is cleared first so that it holds a single card.
            Util.RemoveChild(mapCardPosition);

            cardObject = NGUITools.AddChild(mapCardPosition.gameObject, cardPrefab);
            itemCard = cardObject.GetComponent<ItemCard>();

            Item totalItem = new Item();
            totalItem._designId = pickupItemId;
            totalItem._count = totalCount;
            totalItem._isCondition = true;
            itemCard.setCard(totalItem, BaseCard.CardType.Item_Normal);
        }

        int maxItem = Global.Instance._GameData.getItemInventoryMax();
        int curItem = Global.Instance._GameData._inventory.GetItemCount();
        // The warning appears when the item count reaches or passes the maximum. The label's own
        // text serves as the format and is filled with the current and maximum counts.
        if (maxItem <= curItem)
        {
            label = transform.Find("Warning").Find("Label").GetComponent<UILabel>();
            label.text = string.Format(label.text, curItem, maxItem);
            transform.Find("Warning").gameObject.SetActive(true);
        }
        else
        {
            transform.Find("Warning").gameObject.SetActive(false);
        }
    }

    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Close") || btn.gameObject.name.Equals("OK"))
        {
            PopupManager.Instance.Close(gameObject);
        }
        else if (btn.gameObject.name.Equals("GoInvenBtn"))
        {
            PopupItemInfo popup = PopupManager.Instance.Show<PopupItemInfo>(PopupManager.PopupType.ItemInfo, Define.PopupAnimation.Open);
            popup.InitPopup(false);
        }
    }
}
