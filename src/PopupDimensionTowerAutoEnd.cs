/*
 * Shows the summary when auto dimension play ends or is paused, with the run count in the caption
 * and one card for each entry in the summed reward totals. The isPause flag chooses the caption
 * string and whether the "AutoEnd" or "Pause" child is visible. Close only closes this popup,
 * while Yes runs the same shutdown as CancelAuto(false).
 */
using UnityEngine;

public class PopupDimensionTowerAutoEnd : PopupBase
{
	public void InitPopup(bool isPause)
	{
		UILabel label = transform.Find("Label").GetComponent<UILabel>();
		if (isPause) {
			label.text = string.Format(TableManager.String(64406), Global.Instance._GameData._autoCurDimensionPlayCount);
		} else {
			label.text = string.Format(TableManager.String(64405), Global.Instance._GameData._autoCurDimensionPlayCount);
		}

		GameObject target = ResManager.GetObject("Prefab/Object/" , "Prefab_ItemCard");
		UIGrid grid = transform.Find("ItemPosition").GetComponent<UIGrid>();

		foreach(Item v in Global.Instance._GameData._sumDimensionRewardList.Values)
		{
			GameObject obj = NGUITools.AddChild(grid.gameObject, target);
			ItemCard card = obj.GetComponent<ItemCard>();
			
			// Each card gets a new Item carrying only the design ID and count with _isCondition
			// set, so the summed entries are not given to the card.
			Item temp = new Item();
			temp._designId = v._designId;
			temp._count = v._count;
			temp._isCondition = true;
			
			card.setCard(temp, BaseCard.CardType.Item_Normal, false);
		}
		// Reposition lays out the cards just added to the grid.
		grid.Reposition ();

		transform.Find ("AutoEnd").gameObject.SetActive (!isPause);
		transform.Find ("Pause").gameObject.SetActive (isPause);
	}
	
	public override void Message(UIButton btn)
	{
		if( btn.gameObject.name.Equals("Close") )
		{
			// Closing leaves the auto state and the overlay as they are.
			PopupManager.Instance.Close(gameObject);
		}
		else if( btn.gameObject.name.Equals("Yes"))
		{
			PopupManager.Instance.Close(gameObject);

			// Resets the auto state, clears the battle auto check, and cancels and closes the
			// overlay, matching CancelAuto without its popup.
			Global.Instance._GameData.ResetAutoDimensionPlay ();
			
			PopupBattle battle = PopupManager.Instance.GetPopupScript<PopupBattle>(PopupManager.PopupType.Battle);
			if (battle != null) {
				battle._autoPlayCheck.SetActive(false);
			}

			PopupDimensionTowerAuto autoPopup = PopupManager.Instance.GetPopupScript<PopupDimensionTowerAuto>( PopupManager.PopupType.DimensionTowerAuto );
			
			if (autoPopup != null) {
				autoPopup.CancelInvoke ();
				PopupManager.Instance.Close (autoPopup.gameObject, Define.PopupAnimation.None);
			}
		}
	}
}
