/*
 * Shows a just-claimed mission reward. InitPopup adds an item card, fills it from a mission group
 * row or a single mission row depending on isGroup, sets the label and plays the Ani_GetMail
 * sequence; Close dismisses the popup.
 */
using UnityEngine;

public class PopupMissionRewardGet : PopupBase {
	public void InitPopup(int missionID, bool isGroup) {
		Transform itemPos = transform.Find("ItemPosition");
		GameObject obj = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
		// The card is added before the reward is checked, so a row with no reward or an unknown
		// item still shows an unfilled card.
		GameObject i = NGUITools.AddChild(itemPos.gameObject, obj);
		ItemCard card = i.GetComponent<ItemCard>();
		UILabel label = transform.Find("Label").GetComponent<UILabel>();

		if(isGroup) {
			DesignMissionGroup design = TableManager.Instance.GetMissionGroup(missionID);

			// A reward id of 0 or less leaves the card unfilled.
			if(design._rewardID > 0) {
				DesignItem item = TableManager.Instance.GetDesignItem(design._rewardID);
				if(item != null) {
					Item ii = new Item();
					ii._designId = design._rewardID;
					ii._count = design._rewardValue;
					ii._isCondition = true;
					card.setCard(ii, BaseCard.CardType.Item_Normal);
				}
			}
			label.text = TableManager.String(100011);
		} else {
			DesignMission design = TableManager.Instance.GetMission(missionID);

			if(design._rewardID > 0) {
				DesignItem item = TableManager.Instance.GetDesignItem(design._rewardID);
				if(item != null) {
					Item ii = new Item();
					ii._designId = design._rewardID;
					ii._count = design._rewardValue;
					ii._isCondition = true;
					card.setCard(ii, BaseCard.CardType.Item_Normal);
				}
			}
			// 미션이름
			label.text = design.GetDesc();
		}

		// A new AnimationSequence component is added on every InitPopup call.
		AnimationSequence anim = gameObject.AddComponent<AnimationSequence>();
		anim.PlaySequence("Ani_GetMail", AnimationEnd);
	}

	void AnimationEnd(GameObject obj)
	{	
	}

	public override void Message(UIButton btn) {
		if( btn.gameObject.name.Equals("Close") ) {
			PopupManager.Instance.Close( gameObject, Define.PopupAnimation.Close );
		}
	}
}
