/*
 * Lists the rewards of a guild boss schedule in seven item-card grids. InitPopup looks up the
 * schedule and then its reward set. It turns each reward group into a sorted Item list through
 * GetRewardItemList and SortRewardItem, and fills the grids under RankingRewardItem in key order.
 * One tooltip component added to the popup is shared by every card.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupGuildBossCurrentReward : PopupBase
{
    private ItemCardToolTip _itemCardToolTip = null;

    public void InitPopup(int schedule)
    {
        DesignGuildBossSchedule gbs = TableManager.Instance.GetGuildBossSchedule(schedule);

        DesignGuildBossReward rewards = TableManager.Instance.GetGuildBossReward(gbs._guildBossRewardId);

        GameObject prefab = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");

        _itemCardToolTip = gameObject.AddComponent<ItemCardToolTip>();
        // Adds the popup panel's depth plus 5 to the tooltip's own depth so tooltips draw above
        // this popup.
        _itemCardToolTip._panelDepth += gameObject.GetComponent<UIPanel>().depth + 5;

        UIGrid grid = null;
        ItemCard itemCard = null;

        Transform guadeRoot = this.transform.Find("GuideRoot").Find("RankingRewardItem");
        Dictionary<int, List<Item>> allRewardList = new Dictionary<int, List<Item>>();

        // Keys 0 to 6 are also child indexes under RankingRewardItem, and the fill loop reads them
        // by counting up from 0, so the keys must stay contiguous.
        allRewardList.Add(0, GetRewardItemList(rewards._guildRewards));
        allRewardList.Add(1, GetRewardItemList(rewards._battleBonuss));
        allRewardList.Add(2, GetRewardItemList(rewards._rageGainBonuss));
        // Rank rewards are read with keys 1, 2 and 3 of _rankRewards.
        allRewardList.Add(3, GetRewardItemList(rewards._rankRewards[1]));
        allRewardList.Add(4, GetRewardItemList(rewards._rankRewards[2]));
        allRewardList.Add(5, GetRewardItemList(rewards._rankRewards[3]));

        Dictionary<int, DesignBossReward> dbr = new Dictionary<int, DesignBossReward>();
        // The last grid is not read from the table. It is built here as one reward of design id
        // 206 with count 1, wrapped in a dictionary so it passes through the same conversion.
        DesignBossReward back = new DesignBossReward();
        back._id = 206;
        back._count = 1;

        dbr.Add(back._id, back);
        allRewardList.Add(6, GetRewardItemList(dbr));

        for (int itemCount = 0; itemCount < allRewardList.Count; itemCount++)
        {
            List<Item> list = allRewardList[itemCount];
            grid = guadeRoot.GetChild(itemCount).Find("ScrollView").Find("Grid").GetComponent<UIGrid>();
            Util.RemoveChild(grid.transform, true);

            foreach (Item item in list)
            {
                itemCard = NGUITools.AddChild(grid.gameObject, prefab).GetComponent<ItemCard>();
                itemCard.setCard(item, BaseCard.CardType.Item_Reward, false, _itemCardToolTip);
                itemCard.HideStackLabel();
            }

            grid.Reposition();
        }
    }

    /// <summary>
    /// Turns each table reward into an Item with its design id and count and _isCondition set, then
    /// sorts the list. An empty dictionary yields an empty list and an empty grid.
    /// </summary>
    private List<Item> GetRewardItemList(Dictionary<int, DesignBossReward> rewards)
    {
        List<Item> returnList = new List<Item>();
        foreach (DesignBossReward rItem in rewards.Values)
        {
            Item rewardItem = new Item();
            rewardItem._designId = rItem._id;
            rewardItem._count = rItem._count;
            rewardItem._isCondition = true;

            returnList.Add(rewardItem);
        }

        returnList.Sort(SortRewardItem);
        return returnList;
    }

    /// <summary>
    /// Orders by item type ascending, then by grade descending within a type. Two items of type 2
    /// with grades 3 and 5 come out grade 5 first, and any type 1 item comes before both.
    /// </summary>
    private int SortRewardItem(Item a, Item b)
    {
        int returnValue = 0;
        DesignItem aItem = a.getDesignData();
        DesignItem bItem = b.getDesignData();

        returnValue = aItem._type.CompareTo(bItem._type);
        if (0 == returnValue)
            returnValue = bItem._grade.CompareTo(aItem._grade);

        return returnValue;
    }

    public override void Message(UIButton btn)
    {
        if (btn.transform.name.Equals("Close"))
        {
            // 닫기
            PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
        }
    }
}
