/*
 * Shows an honor-rank event: the target honor range, the time left, and one CompHonorSet row per
 * reward level in a scroll list. init builds the rows and keeps them in a dictionary keyed by
 * reward honor. This lets SetDataReawrd update a single row, and lets NextFocus, invoked 0.3
 * seconds after init, scroll to the level above the highest claimed one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CompEventHonor : CompEvent {
	public CompEventHonor() {
	}

	private UIScrollView _scrollView;

	private UIGrid _grid;

	/// <summary>
	/// Keyed by each reward's _rewardHonor. Dictionary.Add throws on a duplicate key, so the reward
	/// honors within one event must differ.
	/// </summary>
	private Dictionary<int, CompHonorSet> _compHonorEventList = new Dictionary<int, CompHonorSet>();

	private EventHonor _data {
		get {
			EventHonor result = (EventHonor)Global.Instance._eventManager.GetEvent(this._eventIdx);
			return result;
		}
	}

	public override void AttachPrefab(int eventIdx) {
		base.SetEventObj(NGUITools.AddChild(base.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_EventList_LevelUp", false)), eventIdx);
	}

	protected override void init() {
		if(this._data == null) {
			base.ClosePopup();
			return;
		}
		DesignHonor min = TableManager.Instance.GetDesignHonorByPoint(this._data._honorMin);
		DesignHonor max = TableManager.Instance.GetDesignHonorByPoint(this._data._honorMax);

		UILabel timeTargetlabel = null;
		UILabel timeTDaylabel = null;

		timeTargetlabel = this._eventObj.transform.Find("Labels").Find("EventTarget").GetComponent<UILabel>();
		timeTargetlabel.text = string.Format(TableManager.String(100931),
			TableManager.String(min._name), TableManager.String(min._subName),               
			TableManager.String(max._name), TableManager.String(max._subName));

		timeTDaylabel = this._eventObj.transform.Find("Labels").Find("EventDay").GetComponent<UILabel>();
		// Uses the span's components, not its totals, so 1 day 5 hours shows as 1 day and the
		// hours are dropped.
		TimeSpan endTime = (this._data._endTime - DateTime.UtcNow.AddHours(9.0));
		if(endTime.Days > 0) {
			timeTDaylabel.text = string.Format(TableManager.String(100942), endTime.Days);
		}
		else if(endTime.Hours > 0) {
			timeTDaylabel.text = string.Format(TableManager.String(100943), endTime.Hours);
		}
		else if(endTime.Minutes > 0) {
			timeTDaylabel.text = string.Format(TableManager.String(100944), endTime.Minutes);
		}
		else if(endTime.Milliseconds > 0) {
			timeTDaylabel.text = string.Format(TableManager.String(100945), endTime.Hours);
		}
		else {
			timeTDaylabel.text = string.Format(TableManager.String(100941), endTime.Hours);
		}
		SceneDirector.BuildButtonMessage( this.gameObject, this, "Message" );

		GameObject prefab = ResManager.GetObject("Prefab/Object/", "Prefab_EventList_LevelUpSet", false);
		this._scrollView = this._eventObj.transform.Find("RewardList").Find("ScrollView").GetComponent<UIScrollView>();

		PopupEventList popup = PopupManager.Instance.GetPopupScript<PopupEventList>(PopupManager.PopupType.EventList);

		// Lifts the scroll panel ten depth steps above the EventList popup's panel.
		this._scrollView.panel.depth = popup.gameObject.GetComponent<UIPanel>().depth + 10;

		this._grid = this._scrollView.transform.Find("Grid").GetComponent<UIGrid>();

		GameObject obj = null;

		int i=0;
		foreach(EventHonor.rewardData r in this._data._honorRewardList) {
			i++;

			obj = NGUITools.AddChild(this._grid.gameObject, prefab);
			// Rows are named and numbered from 1 in list order. The number becomes the
			// CompHonorSet slot, which indexes the user's reward list.
			obj.name = i.ToString();

			CompHonorSet honorSet = obj.AddComponent<CompHonorSet>();
			honorSet.InitData(r, i, _data._eventIdx);

			this._compHonorEventList.Add(r._rewardHonor, honorSet);
		}

		// Runs NextFocus 0.3 seconds later instead of immediately.
		base.Invoke("NextFocus", 0.3f);
	}

	/// <summary>
	/// An honor with no row is ignored.
	/// </summary>
	public void SetDataReawrd(int rewardHonor) {
		CompHonorSet com = null;

		if( this._compHonorEventList.TryGetValue( rewardHonor, out com ) ) {
			com.SetReward();
		}
	}

	private void NextFocus() {
		if(this._data == null) {
			base.ClosePopup();
			return;
		}

		// 명예레벨 체크
		int rewardMin = 0;
		EventHonorUserData userData = (EventHonorUserData)this._data._userData;
		// Reads the user's rewards and the event's rewards in parallel by position, stopping at
		// the end of the shorter list.
		for(int i=0;i<userData._rewardList.Count && i < this._data._honorRewardList.Count;++i) {
			if(userData._rewardList[i]._result) {
				rewardMin = Math.Max(rewardMin, this._data._honorRewardList[i]._rewardHonor);
			}
		}
		// Targets the honor just above the highest claimed one, capped at the last reward's honor.
		// Example: with rewards at 3, 5 and 7 and the first two claimed, the target is 5 + 1 = 6.
		// No row has the key 6, so the scroll stays where it is. With nothing claimed, the target
		// is 1.
		rewardMin = Math.Min(rewardMin + 1, this._data._honorRewardList[this._data._honorRewardList.Count-1]._rewardHonor);

		// 해당 레벨 레벨검색
		CompHonorSet obj = null;
		this._compHonorEventList.TryGetValue(rewardMin, out obj);

		if(obj != null) {
			// 포커스땡겨주기
			Util.MoveScrollView( this._scrollView, obj.transform );
		}
	}

	/// <summary>
	/// Handles GetRewardBtn clicks reported to this object with a request for this event index and
	/// day 0.
	/// </summary>
	public void Message(UIButton btn) {
		if(this._data == null) {
			base.ClosePopup();
			return;
		}
		if( btn.gameObject.name.Equals("GetRewardBtn") ) {
			var www = WebConnector.Instance.Add<WWWEventLoginReward>();
			www._reqButton = btn;
			www._inputParam._eventIdx = this._data._eventIdx;
			www._inputParam._day = 0;
			www.Req();
		}
	}
}
