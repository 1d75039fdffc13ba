/*
 * Fills the skip result popup from the server's skip output: the count and honor labels, then one
 * item card per reward copied under the grid, which is laid out once all are added; Close shuts
 * it.
 */
using UnityEngine;

/// <summary>
/// Result of skipping dimension tower battles: how many were skipped, the honor gained and one
/// card per reward item.
/// </summary>
public class PopupDimensionTowerSkipReward : PopupBase
{
	public void InitPopup(BattleDimensionSkipParamOutput output)
	{
		transform.Find("Count").GetComponent<UILabel>().text = string.Format("x{0}", output._skipCount);
		// N0 groups thousands with no decimals, e.g. 1500 shows as "+1,500" under English
		// formatting.
		transform.Find("Honor").GetComponent<UILabel>().text = string.Format("+{0:N0}", output._getHonorPoint);

		GameObject target = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
		UIGrid grid = transform.Find("ItemPosition").GetComponent<UIGrid>();

		foreach (Item reward in output._rewardList)
		{
			GameObject obj = NGUITools.AddChild(grid.gameObject, target);
			ItemCard card = obj.GetComponent<ItemCard>();

			// The card is given a new Item carrying only the reward's design id and count.
			Item temp = new Item();
			temp._designId = reward._designId;
			temp._count = reward._count;
			temp._isCondition = true;

			card.setCard(temp, BaseCard.CardType.Item_Normal, false);
		}
		grid.Reposition();
	}

	public override void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close(gameObject);
		}
	}
}
