/*
 * Informational popup that shows the total, used and refunded material and a card for each
 * refunded item. Close and OK both just close it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PopupSuppressorFuelRefund : PopupBase
{
	/// <summary>
	/// all, use and refund are filled in that order into the table format string. Each refundList
	/// entry becomes one card.
	/// </summary>
	public void InitPopup(int all, int use, int refund, Dictionary<int , Item> refundList)
	{
		UILabel label = transform.Find("Value").GetComponent<UILabel>();
		label.text = string.Format(TableManager.String(106593), all, use, refund);

		GameObject itemObject = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
		UIGrid itemGrid = transform.Find("ItemIconPosition").Find("Grid").GetComponent<UIGrid>();
		// Clears earlier cards so that a repeated InitPopup does not duplicate them.
		Util.RemoveChild(itemGrid.transform);
		ItemCard itemCard = null;
		foreach (Item item in refundList.Values)
		{
			Item temp = new Item
			{
				_designId = item._designId,
				_count = item._count,
				_isCondition = true
			};
			itemCard = NGUITools.AddChild(itemGrid.gameObject, itemObject).GetComponent<ItemCard>();
			itemCard.setCard(temp, BaseCard.CardType.Item_Normal);
		}
		itemGrid.Reposition();
	}
	
	public override void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close(this.gameObject);
		}
		else if (btn.gameObject.name.Equals("OK"))
		{
			PopupManager.Instance.Close(this.gameObject);
		}
	}
}
