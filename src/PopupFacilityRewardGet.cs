/*
 * Lists the given reward items as cards under RewardList/Grid and then plays a reward animation;
 * Message closes the popup on No or Close.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupFacilityRewardGet : PopupBase
{
	public PopupFacilityRewardGet()
	{
	}

	public void InitPopup(List<Item> agitSupportRewardItemList)
	{
		transform.Find("Background").Find("Label").GetComponent<UILabel>().text = TableManager.String(106811);

		foreach (var item in agitSupportRewardItemList)
		{
			// Each passed item is flagged before it is shown, so the caller's Item objects are
			// changed too.
			item._isCondition = true;

			GameObject slot = NGUITools.AddChild(transform.Find("RewardList").Find("Grid").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard"));
			ItemCard card = slot.GetComponent<ItemCard>();
			card.setCard(item, BaseCard.CardType.Item_Normal, false, null);
		}

		// The animation component is added at runtime, and its end callback AnimationEnd does
		// nothing.
		AnimationSequence aniSeq = gameObject.AddComponent<AnimationSequence>();
		aniSeq.PlaySequence("Ani_PvpGetReward", new AnimationSequence.AnimationSequenceDelegate(AnimationEnd));
	}

	private void AnimationEnd(GameObject obj)
	{

	}

	
	public override void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
	}
}
