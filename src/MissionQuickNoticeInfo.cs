/*
 * A short-lived notice for one mission or mission group. InitInfo fills the description and reward
 * card from the design tables, plays a show animation, and schedules closing 3 seconds after that
 * animation ends. Closing plays a close animation, then destroys the object and removes it from
 * QuickNotice. Pressing GotoMission closes the notice if the reward is already claimed; otherwise
 * it sends a reward request and closes. MissionQuickNoticeData holds the same id and group pair.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionQuickNoticeData
{
	public bool _isGroup;
	public int _missionID;
}

public class MissionQuickNoticeInfo : MonoBehaviour
{
	/// <summary>
	/// Makes the close animation run once, even if both the timer and a button press reach
	/// ClosePopup.
	/// </summary>
	bool _isClose = false;
	int _missionID;
	bool _isGroup;

	public void InitInfo(int missionID, bool isGroup)
	{
		this._missionID = missionID;
		this._isGroup = isGroup;

		GameObject go = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
		Transform itemPosition = transform.Find("Root").Find("ItemPosition");

		// Desc
		UILabel labelDesc = transform.Find("Root").Find("Desc").GetComponent<UILabel>();

		// isGroup picks the group table, with its description from the title string, or the
		// mission table, with its description from GetDesc; both build the reward card the same
		// way.
		if (isGroup)
		{
			DesignMissionGroup dmg = TableManager.Instance.GetMissionGroup(missionID);
			labelDesc.text = TableManager.String(dmg._title);

			// RewardLabel
			if (dmg._rewardID > 0)
			{
				GameObject ctNew = NGUITools.AddChild(itemPosition.gameObject, go);
				ItemCard compItemCard = ctNew.GetComponent<ItemCard>();
				DesignItem designItem = TableManager.Instance.GetDesignItem(dmg._rewardID);
				if(designItem != null) {
					Item item = new Item();
					item._designId = dmg._rewardID;
					item._count = dmg._rewardValue;
					item._isCondition = true;

					compItemCard.setCard(item, BaseCard.CardType.Item_Normal);
				}
			}
		}
		else
		{
			DesignMission dm = TableManager.Instance.GetMission(missionID);
			labelDesc.text = dm.GetDesc();

			// RewardLabel
			if (dm._rewardID > 0)
			{
				GameObject ctNew = NGUITools.AddChild(itemPosition.gameObject, go);
				ItemCard compItemCard = ctNew.GetComponent<ItemCard>();
				DesignItem designItem = TableManager.Instance.GetDesignItem(dm._rewardID);
				if(designItem != null) {
					Item item = new Item();
					item._designId = dm._rewardID;
					item._count = dm._rewardValue;
					item._isCondition = true;

					compItemCard.setCard(item, BaseCard.CardType.Item_Normal);
				}
			}
		}

		SceneDirector.BuildButtonMessage(gameObject, this, "Message");

		// A new AnimationSequence component is added for each animation, and EndShow is its
		// completion callback.
		AnimationSequence aniSeq = gameObject.AddComponent<AnimationSequence>();
		aniSeq.PlaySequence("Ani_MissionQuickNotice_Show", EndShow);
	}

	void EndShow(GameObject obj)
	{
		// The delay counts from the end of the show animation, not from InitInfo.
		Invoke("ClosePopup", 3.0f);
	}

	void ClosePopup()
	{
		if (_isClose == true)
			return;
		_isClose = true;
		AnimationSequence aniSeq = gameObject.AddComponent<AnimationSequence>();
		aniSeq.PlaySequence("Ani_MissionQuickNotice_Close", EndClose);
	}

	void EndClose(GameObject obj)
	{
		Destroy(gameObject);
		QuickNotice.Remove(gameObject);
	}

	void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("Close"))
		{
			ClosePopup();
		}
		else if (btn.gameObject.name.Equals("GotoMission"))
		{
			// 완료했다면 보상 수령 처리
			Mission mission = Global.Instance.GetInventory().GetMission(_missionID, _isGroup);
			if (mission != null && mission._isReward)
			{
				ClosePopup();
			}
			else
			{
				WWWMissionReward www = WebConnector.Instance.Add<WWWMissionReward>();
				www._inputParam._isGroup = _isGroup;
				www._inputParam._missionID = _missionID;
				www._inputParam._completedDailyMissionCount = Global.Instance.GetInventory().GetCompletedDailyMissionCount();
				www._reqButton = btn;
				www.Req();
				// Closes right after sending, without waiting for the reply.
				ClosePopup();
			}
		}
	}
}
