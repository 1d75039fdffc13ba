/*
 * Lists the ranking rewards for one reward type. InitPopup caches the UI nodes and row prefab and
 * fetches the type's reward rows from the table. It then sets the title texts and builds one row
 * per reward, with an item card per rewarded item.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupPvpReward : PopupBase
{
    private UILabel _titleLabel;
    private UILabel _noticeLabel;

    private GameObject  _prefab;

    List<DesignRankingReward>       _rewardList;
    /// <summary>
    /// Holds the type chosen in InitPopup; updateTitle reads it, so InitPopup sets it first.
    /// </summary>
    DesignRankingReward.eType       _rewardType = DesignRankingReward.eType.size;

    private UIScrollView _scrollView;
    private UIGrid _grid;

    public void InitPopup(DesignRankingReward.eType type)
    {
        _rewardType = type;
        _titleLabel = transform.Find("Title").Find("Label").GetComponent<UILabel>();
        _noticeLabel = transform.Find("Notice").Find("Label").GetComponent<UILabel>();
        _grid = transform.Find("RewardList").Find("ScrollView").Find("Grid").GetComponent<UIGrid>();
        _scrollView = transform.Find("RewardList").Find("ScrollView").GetComponent<UIScrollView>();
        _prefab = ResManager.GetObject("Prefab/Object/", "Prefab_PvpReward");
        _rewardList = TableManager.Instance.getRankReward(type);
        updateTitle();
        updateList();
    }

    /// <summary>
    /// Maps the reward type to a title and notice string id; weeklyGrade and weeklyRank share one
    /// notice. Any other type leaves both ids at 0.
    /// </summary>
    void updateTitle()
    {
        int titleString = 0;
        int noticeString = 0;

        if (_rewardType == DesignRankingReward.eType.weeklyGrade)
        {
            titleString = 58101;
            noticeString = 58105;
        }
        else if (_rewardType == DesignRankingReward.eType.weeklyRank)
        {
            titleString = 58102;
            noticeString = 58105;
        }
        else if (_rewardType == DesignRankingReward.eType.weeklyPlay)
        {
            titleString = 58103;
            noticeString = 58106;
        }
        else if (_rewardType == DesignRankingReward.eType.dailyGrade)
        {
            titleString = 58104;
            noticeString = 58107;
        }

        _titleLabel.text = TableManager.String(titleString);
        _noticeLabel.text = TableManager.String(noticeString);
    }

    void updateList()
    {
        // Nothing is built when the table returned no rows or the grid is missing.
        if (_rewardList.Count < 1 || null == _grid)
            return;

        foreach (DesignRankingReward designReward in _rewardList)
        {
            GameObject item = NGUITools.AddChild(_grid.gameObject, _prefab);

            UILabel label = item.transform.Find("RankingLabel").GetComponent<UILabel>();
            label.text = TableManager.String(designReward._description);

            UIGrid grid = item.transform.Find("ItemList").Find("Grid").GetComponent<UIGrid>();
            // _rewardItem and _rewardValue are parallel lists: the count at index i belongs to the
            // item at index i, so _rewardValue needs at least as many entries. Items with no
            // design entry get no card.
            for (int i = 0; i < designReward._rewardItem.Count; i++)
            {
                DesignItem di = TableManager.Instance.GetDesignItem(designReward._rewardItem[i]);
                if (di != null)
                {
                    GameObject itemCard = NGUITools.AddChild(grid.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard"));
                    ItemCard card = itemCard.GetComponent<ItemCard>();
                    Item reward = new Item();
                    reward._designId = di._index;
                    reward._count = designReward._rewardValue[i];
                    reward._isCondition = true;
                    card.setCard(reward, BaseCard.CardType.Item_Normal, false);
                }
            }

            // Each row's inner grid is laid out after its cards are added; the outer grid and
            // scroll view are reset once all rows exist, so the list starts at its first row.
            grid.Reposition();
        }

        _grid.Reposition();
        _scrollView.ResetPosition();
    }

    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
    }
}
