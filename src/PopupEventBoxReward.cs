/*
 * Shows the items a box opening returned and, on close, refreshes the event box popup so that its
 * opened states and counts are up to date.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupEventBoxReward : PopupBase
{
    public void InitPopup(List<Item> rewardList)
    {
        UIGrid grid = transform.Find("Reward").Find("Grid").GetComponent<UIGrid>();
        GameObject cardResource = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
        foreach (Item item in rewardList)
        {
            DesignItem reward = TableManager.Instance.GetDesignItem(item._designId);
            // Items whose design id has no table row are left out of the grid.
            if (null == reward) continue;

            GameObject card = NGUITools.AddChild(grid.gameObject, cardResource);
            ItemCard itemCard = card.GetComponent<ItemCard>();
            itemCard.setCard(item, BaseCard.CardType.Item_Normal);
        }
        grid.Reposition();
    }

	//---------------------------------------------------------------------------------------------------
	// 버튼 메시지
	//---------------------------------------------------------------------------------------------------
	public override void Message (UIButton btn)
	{
	    if (btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close"))
	    {
	        PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
            // If the event box popup is no longer open, nothing is refreshed.
            PopupEventBox parentPopup = PopupManager.Instance.GetPopupScript<PopupEventBox>(PopupManager.PopupType.EventBox);
            if (null != parentPopup)
            {
                parentPopup.UpdateBox();
            }
	    }
	}
}
