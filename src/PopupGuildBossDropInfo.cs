/*
 * Shows one guild boss's reward items as cards in a scrolling grid, with all cards sharing a
 * single tooltip component added to the popup; Message closes the popup on No or Close.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupGuildBossDropInfo : PopupBase
{
    ItemCardToolTip _itemToolTip;

    public void InitPopup(int monsterId)
    {
        _itemToolTip = gameObject.AddComponent<ItemCardToolTip>();
        // Raises the tooltip's depth by the popup panel's depth plus 5 so tooltips draw above the
        // cards. Calling InitPopup again adds another tooltip and more cards.
        _itemToolTip._panelDepth += gameObject.GetComponent<UIPanel>().depth + 5;

        DesignBossMonster designBossMonster = TableManager.Instance.getBossMonster(monsterId);
        UIScrollView scrollView = transform.FindChild("ScrollView").GetComponent<UIScrollView>();
        UIGrid grid = scrollView.transform.FindChild("Grid").GetComponent<UIGrid>();
        GameObject prefObject = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");

        // Each reward key is an item design id and its value supplies the count; the grid is
        // repositioned only after all the cards exist.
        foreach (KeyValuePair<int, DesignBossReward> loop in designBossMonster._rewardItemList)
        {
            GameObject iconObject = NGUITools.AddChild(grid.gameObject, prefObject);
            ItemCard iconItem = iconObject.GetComponent<ItemCard>();
            Item designItem = new Item();
            designItem._designId = loop.Key;
            designItem._count = loop.Value._count;
            designItem._isCondition = true;
            iconItem.setCard(designItem, BaseCard.CardType.Item_BossDrop, false, _itemToolTip);
        }

        grid.Reposition();
        scrollView.ResetPosition();
    }

    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("No") ||
            btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
    }
}
