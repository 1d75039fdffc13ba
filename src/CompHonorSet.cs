/*
 * Drives one reward row of the honor event. InitData shows the reward item and the required rank,
 * and UpdataData sets the claim button, the claimed button and the stamp from the player's honor
 * and the event's user data. Clicking the claim button sends a request with the row's reward
 * honor, and SetReward plays the stamp animation before redrawing the row.
 */
using UnityEngine;

public class CompHonorSet : MonoBehaviour {
	private EventHonor.rewardData _rewardData;

	private int _eventIdx;

	/// <summary>
	/// 1-based position of this row; slot 1 reads the user reward list at index 0.
	/// </summary>
	private int _slot;

	public void InitData(EventHonor.rewardData rewardData, int slot, int eventidx) {
		this._rewardData = rewardData;
		this._slot = slot;
		this._eventIdx = eventidx;

		// Registers Message as the handler for this row's buttons.
		SceneDirector.BuildButtonMessage( this.gameObject, this, "Message" );

		Item item = new Item();
		item._designId = rewardData._rewardType;
		item._count = rewardData._rewardValue;
		item._isCondition = true;

		GameObject cardPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard", false);
		GameObject cardObj = NGUITools.AddChild(this.transform.Find("ItemPosition").gameObject, cardPrefab);

		ItemCard card = cardObj.GetComponent<ItemCard>();
		card.setCard(item, BaseCard.CardType.Item_Normal);

		// _rewardHonor is used as the design honor key here and is compared with the current
		// honor's _index in UpdataData.
		DesignHonor designHonor = TableManager.Instance.GetDesignHonor(rewardData._rewardHonor);

		Transform labels = this.transform.Find("RewardInfo").Find("Labels");

		UILabel r = labels.Find("RankLabel").GetComponent<UILabel>();
		r.text = string.Format(TableManager.String(100932), TableManager.String(designHonor._name), TableManager.String(designHonor._subName));

			
		this.UpdataData();
	}

	public void UpdataData() {
		EventHonor data = (EventHonor)Global.Instance._eventManager.GetEvent(this._eventIdx);
		if(data == null) {
			return;
		}

		EventHonorUserData userData = (EventHonorUserData)data._userData;

		GameObject getRewardBtn = this.transform.Find("GetRewardBtn").gameObject;
		GameObject afterRewardBtn = this.transform.Find("AfterRewardBtn").gameObject;
		GameObject stamp = this.transform.Find("CompleteMark").gameObject;

		// All three start hidden, so each call sets the full state anew.
		getRewardBtn.SetActive(false);
		afterRewardBtn.SetActive(false);
		stamp.SetActive(false);

		DesignHonor curHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);

		EventHonorUserData.Reward reward = null;
		int idx = this._slot-1;
		// A missing user entry counts as not yet claimed.
		if(userData._rewardList.Count > idx) {
			reward = userData._rewardList[idx];
		}

		// Reaching the reward's honor shows the claim button. A claimed reward then replaces it
		// with the stamp and the after-claim button.
		if(curHonor._index >= this._rewardData._rewardHonor)
		{
			getRewardBtn.gameObject.SetActive(true);
		}

		if( reward != null && reward._result ) {
			getRewardBtn.gameObject.SetActive(false);
			stamp.SetActive(true);
			afterRewardBtn.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// UpdataData hides the stamp again unless the user data already marks this reward as claimed.
	/// The stamp therefore stays visible only if that data is updated before this call.
	/// </summary>
	public void SetReward() {
		GameObject stamp = this.transform.Find("CompleteMark").gameObject;
		stamp.SetActive(true);

		Animation ani = stamp.transform.Find("axis_ani").GetComponent<Animation>();
		ani.Play("Ani_DailyLoginEventStamp");

		this.UpdataData();
	}

	public void Message(UIButton btn) {
		if( btn.gameObject.name.Equals("GetRewardBtn") ) {

			EventHonor data = (EventHonor)Global.Instance._eventManager.GetEvent(this._eventIdx);
			if(data == null) {
				return;
			}

			// The request carries only the event index and this row's reward honor.
			var www = WebConnector.Instance.Add<WWWEventHonorReward>();
			www._inputParam._eventIdx = data._eventIdx;
			www._inputParam._rewardHonor = this._rewardData._rewardHonor;
			www.Req();
		}
	}
}
