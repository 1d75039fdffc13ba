using UnityEngine;

/// <summary>
/// One day card of the daily login event popup: the day's reward, whether it is today, and its
/// claim state from the inventory's login event record.
/// </summary>
public class CompLoginEvent : MonoBehaviour
{
	private LoginEventData _loginEventData = null;

	public void InitData(LoginEventData loginEventData, byte toDay)
	{
		_loginEventData = loginEventData;

		SceneDirector.BuildButtonMessage(this.gameObject, this, "Message");

		Item placeholderItem = new Item();
		placeholderItem._designId = loginEventData._rewardType;
		placeholderItem._count = loginEventData._rewardValue;
		placeholderItem._isCondition = true;

		GameObject itemCard = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
		GameObject instance = NGUITools.AddChild(transform.Find("ItemPosition").gameObject, itemCard);
		ItemCard card = instance.GetComponent<ItemCard>();
		card.setCard(placeholderItem, BaseCard.CardType.Item_Normal);

		// Exactly one of NotToday and Today is shown, both with the day number.
		GameObject notToday = transform.Find("NotToday").gameObject;
		notToday.SetActive(toDay != _loginEventData._day);
		notToday.transform.Find("Labels/CountLabel").GetComponent<UILabel>().text = _loginEventData._day.ToString();

		GameObject today = transform.Find("Today").gameObject;
		today.SetActive(toDay == _loginEventData._day);
		today.transform.Find("Labels/CountLabel").GetComponent<UILabel>().text = _loginEventData._day.ToString();

		UpdateData();
		UpdateComplete();
	}

	/// <summary>
	/// The claim button shows for an attended, unclaimed day; the claimed mark after the claim.
	/// </summary>
	void UpdateData()
	{
		GameObject rewardButton = transform.Find("GetRewardBtn").gameObject;
		GameObject afterReward = transform.Find("AfterRewardBtn").gameObject;
		rewardButton.SetActive(false);
		afterReward.SetActive(false);

		GetLoginEventOutPutData data = Global.Instance.GetInventory().GetLoginEventReward(_loginEventData._day);
		if (data == null)
			return;

		if (data._checkDayReward)
			afterReward.SetActive(true);
		else if (data._checkDay)
			rewardButton.SetActive(true);
	}

	void UpdateComplete()
	{
		GetLoginEventOutPutData data = Global.Instance.GetInventory().GetLoginEventReward(_loginEventData._day);
		transform.Find("CompleteMark").gameObject.SetActive(data != null && data._checkDayReward);
	}

	/// <summary>
	/// Plays the stamp on the day just claimed.
	/// </summary>
	public void SetReward()
	{
		GameObject completeMark = transform.Find("CompleteMark").gameObject;
		completeMark.SetActive(true);
		Animation anim = completeMark.transform.Find("axis_ani").GetComponent<Animation>();
		anim.Play("Ani_DailyLoginEventStamp");
		UpdateData();
	}

	public void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("GetRewardBtn"))
		{
			WWWLoginEventReward www = WebConnector.Instance.Add<WWWLoginEventReward>();
			www._reqButton = btn;
			www._inputParam._day = _loginEventData._day;
			www.Req();
		}
	}
}
