/*
 * Lists the items a dimension battle needs before it can start and, once the player confirms and
 * holds enough of each, lets the open battle popup continue. InitPopup keeps the map of item ids
 * to counts and rebuilds the ItemPosition grid from it; Message checks the same map against the
 * inventory before calling into PopupBattle.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupDimensionFragmentCost : PopupBase
{
    //--------------------------------------------------------------------------------
    /// Variable
    //--------------------------------------------------------------------------------
	private Dictionary<int, int>     _priceList;

    //--------------------------------------------------------------------------------
    /// Popup Interface
    //--------------------------------------------------------------------------------
	public void InitPopup(Dictionary<int, int> priceList)
	{
        // The map is kept by reference, so Message checks whatever it holds when Ok is pressed.
        _priceList          = priceList;

        UIGrid              itemPosition    = transform.Find("ItemPosition").GetComponent<UIGrid>();
                            Util.RemoveChild(itemPosition.transform, true);

		// 비용 아이템 표시
		GameObject          itemCard        = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
		ItemCard            card            = null;

        foreach(KeyValuePair<int, int>      iter    in _priceList)
        {
            card                            = NGUITools.AddChild(itemPosition.gameObject, itemCard).GetComponent<ItemCard>();

            Item                item        = new Item();
            item._designId                  = iter.Key;
            item._count                     = iter.Value;
            // Each card shows a condition item built from one map entry, with the key as the item
            // id and the value as the count.
            item._isCondition               = true;
            
            card.setCard(item, BaseCard.CardType.Item_Normal, false, null);           
        }
        itemPosition.Reposition();
	}

	public override void Message (UIButton btn)
	{
        if (btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if (btn.gameObject.name.Equals("Ok"))
		{
            // 아이템 검사
            long price				        = 0;

            foreach(KeyValuePair<int, int>      iter    in _priceList)
            {
			    // Every entry must be covered; the first item short of its count shows message
			    // 53503 and leaves the popup open.
			    price				        = Global.Instance.GetInventory().GetItemCount(iter.Key);
			    if ( price < iter.Value )
			    {
				    InstanceMsg.Instance.AddMsg(53503, InstanceMsg.Position.Top, 1f);
				    return;
			    }
            }

            // 전투 진행
            PopupBattle     popup           = PopupManager.Instance.GetPopupScript<PopupBattle>(PopupManager.PopupType.Battle);
            // The battle popup must already be open. Only the tower and fragment battle types
            // continue; for any other type, or no popup, this popup just closes.
            if (null != popup)
            {
                if (popup._battleType == Battle.BattleType.Battle_DimensionTower )
                {
                    popup.ContinueDimensionStartConditionCost();
                }
                else if (popup._battleType == Battle.BattleType.Battle_DimensionFragment)
                {                    
                    popup.ContinueDimensionFragmentStartConditionCost();
                }
            }

            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
            return;
		}
	}
}
