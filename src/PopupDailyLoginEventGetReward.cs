/*
 * Shows one claimed login-event reward as an item card with a pickup effect. On Close it reports
 * the claimed day back, to the open daily login event popup if there is one, otherwise to the
 * event component at the stored index.
 */
using System;
using UnityEngine;

public class PopupDailyLoginEventGetReward : PopupBase
{
    byte _rewardDay;
    int _eventIdx;

    /// <summary>
    /// rewardType is the item design id and rewardValue the count. eventIdx defaults to 0 and is
    /// used only when no daily login popup is open.
    /// </summary>
    public void InitPopup(byte rewardDay, int rewardType, int rewardValue, int eventIdx = 0)
    {
        _rewardDay = rewardDay;
        _eventIdx = eventIdx;

        Item rewardItem = new Item();
        rewardItem._designId = rewardType;
        rewardItem._count = rewardValue;
        rewardItem._isCondition = true;

        UIGrid _rewardGrid = transform.Find("RewardList").Find("Grid").GetComponent<UIGrid>();
        GameObject itemPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
        GameObject effPrefab = ResManager.GetObject("FxData/", "Prefab_Fx_GetItem");

        GameObject itemCard = NGUITools.AddChild(_rewardGrid.gameObject, itemPrefab);
        ItemCard script = itemCard.GetComponent<ItemCard>();
        script.setCard(rewardItem, BaseCard.CardType.Item_Normal, false, null);

        // The effect is parented to the card itself rather than to the grid.
        NGUITools.AddChild(itemCard, effPrefab);
        _rewardGrid.Reposition();
    }

    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Close"))
        {
            // Day 0 makes the receiver stamp the final reward; other days update that day's row.
            PopupDailyLoginEvent popup = PopupManager.Instance.GetPopupScript<PopupDailyLoginEvent>(PopupManager.PopupType.DailyLoginEvent);
            if(popup != null)
            {
                popup.SetLoginEventDataReward(_rewardDay);
            }
            else
            {
               CompEventLogin eventLogin = (CompEventLogin)CompEvent.GetCompEvent(_eventIdx);
               if (null != eventLogin)
                    eventLogin.SetLoginEventDataReward(_rewardDay);
            }
            PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
        }
    }
}
