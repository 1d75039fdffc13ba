/*
 * Shows one of two login-reward event views, chosen by the event's type: a scrolling list of
 * time-window rewards (access) or a fixed chain of up to ten sequential rewards (accessKeep).
 * AttachPrefab picks the matching prefab. init then dispatches to initAccess or initAccessKeep,
 * which cache UI references and draw once, and On redraws on each later activation after
 * refreshing the UTC+9 clock. Event data is fetched again from the event manager on every access,
 * and each handler closes the popup when the event is gone. Reward buttons send a request carrying
 * the event index, the entry id and the request time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CompEventAccess : CompEvent {
	public CompEventAccess() {
	}

	/// <summary>
	/// Set at the end of both init paths. On skips redrawing until it is true, because the UI
	/// references are still null before then.
	/// </summary>
	private bool _init;

	private UILabel _timeLabel;

	private GameObject _prefab;

	private UIScrollView _scrollview;

	private UIGrid _grid;

	private GameObject _prefabItemCard;

	/// <summary>
	/// Fixed UTC+9 reference clock for the remaining-time labels. It is set when the component is
	/// created and refreshed only in On, so the first draw from init uses the creation time.
	/// </summary>
	private DateTime _curTime = DateTime.UtcNow.AddHours(9.0);

	private UILabel _resetTimeLabel;

	/// <summary>
	/// Looked up again on each read, so it becomes null if the event manager no longer holds this
	/// index; callers check for that and close the popup.
	/// </summary>
	private EventAccess _data {
		get {
			EventAccess result = (EventAccess)Global.Instance._eventManager.GetEvent(this._eventIdx);
			return result;
		}
	}

	private EventAccessUserData _userData {
		get {
			return (EventAccessUserData)this._data._userData;
		}
	}

	/// <summary>
	/// A missing event or an unknown type closes the popup instead of attaching a view. Otherwise
	/// the chosen prefab is instantiated under this object and handed to SetEventObj together with
	/// the index.
	/// </summary>
	public override void AttachPrefab(int eventIdx) {
		GameObject prefab = null;
		EventAccess data = (EventAccess)Global.Instance._eventManager.GetEvent(eventIdx);
		if(data == null) {
			base.ClosePopup();
			return;
		}
		switch(data._eventType) {
			case EventList.eventType.access: {
				prefab = ResManager.GetObject("Prefab/Object/", "Prefab_EventList_TimeLogin", false);
				break;
			}
			case EventList.eventType.accessKeep: {
				prefab = ResManager.GetObject("Prefab/Object/", "Prefab_EventList_RepeatTimeReward", false);
				break;
			}
			default: {
				base.ClosePopup();
				return;
			}
		}
		base.SetEventObj(NGUITools.AddChild(base.gameObject, prefab), eventIdx);
	}

	protected override void init() {
		if(this._data == null ) {
			base.ClosePopup();
			return;
		}

		switch(this._data._eventType) {
			case EventList.eventType.access: {
				this.initAccess();
				break;
			}
			case EventList.eventType.accessKeep: {
				this.initAccessKeep();
				break;
			}
			default: {
				base.ClosePopup();
				return;
			}
		}
	}

	private void initAccess() {

		Transform labels = this._eventObj.transform.Find("Labels");
		UILabel title = labels.Find("Title").GetComponent<UILabel>();

		// The title format takes the tab name in the current language; any language without its
		// own field falls back to the default _tabName.
		if( this._language == Option.Language.Korean ) {
			title.text = string.Format(TableManager.String(100951), this._data._tabName);
		}
		else if( this._language == Option.Language.Japanese ) {
			title.text = string.Format(TableManager.String(100951), this._data._tabNameJpn);
		}
		else if( this._language == Option.Language.English ) {
			title.text = string.Format(TableManager.String(100951), this._data._tabNameEng);
		}
		else if( this._language == Option.Language.Chinese ) {
			title.text = string.Format(TableManager.String(100951), this._data._tabNameChn);
		}
		else {
			title.text = string.Format(TableManager.String(100951), this._data._tabName);
		}

		this._timeLabel = labels.Find("TimeLabel").GetComponent<UILabel>();

		this._prefab = ResManager.GetObject( "Prefab/Object/", "Prefab_EventList_TimeLoginSet", false );

		this._scrollview = this._eventObj.transform.Find("RewardList").Find("ScrollView").GetComponent<UIScrollView>();
		this._grid = this._eventObj.transform.Find("RewardList").Find("ScrollView").Find("Grid").GetComponent<UIGrid>();

		this._prefabItemCard = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard", false);

		PopupEventList popup = PopupManager.Instance.GetPopupScript<PopupEventList>(PopupManager.PopupType.EventList);

		// Draws the reward list's panel ten depth steps above the EventList popup's panel.
		this._scrollview.panel.depth = popup.gameObject.GetComponent<UIPanel>().depth + 10;

		this.updateListAccess();

		this._init = true;
	}

	/// <summary>
	/// Spawns no rows. It binds the fixed grid children named "1" to "10", and their order in
	/// _accessKeepList is the slot order that updateListAccessKeep and MessageAccessKeep rely on.
	/// </summary>
	private void initAccessKeep() {
		Transform labels = this._eventObj.transform.Find("Labels");
		UILabel title = labels.Find("Title").GetComponent<UILabel>();

		if( this._language == Option.Language.Korean ) {
			title.text = string.Format(TableManager.String(100971), this._data._tabName);
		}
		else if( this._language == Option.Language.Japanese ) {
			title.text = string.Format(TableManager.String(100971), this._data._tabNameJpn);
		}
		else if( this._language == Option.Language.English ) {
			title.text = string.Format(TableManager.String(100971), this._data._tabNameEng);
		}
		else if( this._language == Option.Language.Chinese ) {
			title.text = string.Format(TableManager.String(100971), this._data._tabNameChn);
		}
		else {
			title.text = string.Format(TableManager.String(100971), this._data._tabName);
		}

		this._timeLabel = labels.Find("TimeLabel").GetComponent<UILabel>();

		this._resetTimeLabel = labels.Find("ResetLabel").GetComponent<UILabel>();

		Transform grid = this._eventObj.transform.Find("RewardList").Find("Grid");

		this._prefabItemCard = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard", false);

		// Fills the slot list once. updateListAccessKeep indexes it from 0 to MAX_COUNT-1, so it
		// must not run before this loop.
		for(int i=1;i<=CompEventAccess.MAX_COUNT;i++) {
			this._accessKeepList.Add(grid.Find(i.ToString()).gameObject);
		}

		this.updateListAccessKeep();

		// Registers MessageAccessKeep as the button handler for this whole object, so the slot
		// reward buttons reach it.
		SceneDirector.BuildButtonMessage( this.gameObject, this, "MessageAccessKeep" );

		this._init = true;
	}

	/// <summary>
	/// Redraws with whichever view matches the event type and closes the popup for any other type.
	/// Unlike On, it does not refresh _curTime.
	/// </summary>
	public void updateList() {
		if( this._data._eventType == EventList.eventType.access ) {
			this.updateListAccess();
		}
		else if( this._data._eventType == EventList.eventType.accessKeep ) {
			this.updateListAccessKeep();
		}
		else {
			base.ClosePopup();
			return;
		}
	}

	/// <summary>
	/// Rebuilds the whole grid on every call: it recalculates completion with CalcAccess, sorts,
	/// destroys the old rows and spawns one row per entry.
	/// </summary>
	public void updateListAccess() {
		TimeSpan ts = this._data._eventEndTime - this._curTime;

		// Picks the largest unit that is still under its limit. Example: with 90 minutes left,
		// TotalMinutes is 90 and TotalHours is 1.5, so the hours format is used with 1.5. A
		// negative span (event over) falls into the first branch.
		if( ts.TotalMinutes < 1 ) {
			this._timeLabel.text = string.Format("{0}: {1}", TableManager.String(100941), TableManager.String(100945));
		}
		else if( ts.TotalHours < 1 ) {
			this._timeLabel.text = string.Format("{0}: {1}", TableManager.String(100941), string.Format(TableManager.String(100944), ts.TotalMinutes));
		}
		else if( ts.TotalDays < 1 ) {
			this._timeLabel.text = string.Format("{0}: {1}", TableManager.String(100941), string.Format(TableManager.String(100943), ts.TotalHours));
		}
		else {
			this._timeLabel.text = string.Format("{0}: {1}", TableManager.String(100941), string.Format(TableManager.String(100942), ts.TotalDays));
		}

		bool updated = false;
		// The updated flag is not read afterwards; only the effect on the event's entries matters
		// here.
		EventAccess.CalcAccess(this._data, this._userData, ref updated);

		this._data._list.Sort(EventAccess.EventAccessData.Sort);

		// Old rows are removed before respawning, so repeated calls don't duplicate rows.
		Util.RemoveChild(this._grid.transform, true);

		foreach(EventAccess.EventAccessData r in this._data._list) {
			GameObject obj = NGUITools.AddChild(this._grid.gameObject, this._prefab);
			// The row name is the entry id; MessageAccess parses the clicked button's parent name
			// back into this id.
			obj.name = string.Format("{0}", r._id);

			UILabel timeLabel = obj.transform.Find("TimeLabel").GetComponent<UILabel>();
			// The format takes eight values: the month, day, hour and minute of the entry's start,
			// then the same four of its end.
			timeLabel.text = string.Format(TableManager.String(100954), r._startTime.Month, r._startTime.Day, r._startTime.Hour, r._startTime.Minute, r._endTime.Month, r._endTime.Day, r._endTime.Hour, r._endTime.Minute);

			// 이미지 추가
			Transform objImg = obj.transform.Find("ItemIconPosition");
			Util.RemoveChild(objImg, true);

			DesignItem dItem = TableManager.Instance.GetDesignItem( r._itemId );
			// An entry whose item id has no design row gets no card, but its row is still shown.
			if( dItem != null ) {
				GameObject itemCardObj = NGUITools.AddChild( objImg.gameObject, this._prefabItemCard );
				ItemCard itemCard = itemCardObj.GetComponent<ItemCard>();
				Item item = new Item();
				item._designId = r._itemId;
				item._count = r._itemValue;
				item._isCondition = true;
				itemCard.setCard(item, BaseCard.CardType.Item_Normal);
			}

			// 달성상태 이미지 추가
			GameObject staticLabel = obj.transform.Find("StaticLabel").gameObject;
			// Each row has three states with exactly one element active: incomplete shows the
			// status label, complete and unclaimed shows the claim button, and complete and
			// claimed shows the after-claim button.
			staticLabel.SetActive( !r._isComplete );

			// 보상받기 버튼 추가
			GameObject getRewardBtn = obj.transform.Find("GetRewardBtn").gameObject;
			getRewardBtn.SetActive( r._isComplete && !r._isReward );

			// 보상받은 뒤 버튼 추가
			GameObject afterRewardBtn = obj.transform.Find("AfterRewardBtn").gameObject;
			afterRewardBtn.SetActive( r._isComplete && r._isReward );

		}
		// 그리드 포지션 세팅
		this._grid.Reposition();

		// 포커스땡겨주기
		this._scrollview.ResetPosition();

		// 버튼 이벤트 전달
		SceneDirector.BuildButtonMessage( this._grid.gameObject, this, "MessageAccess" );
	}

	/// <summary>
	/// Redraws the fixed slots in place. Slots beyond the entry count are hidden, and an arrow on
	/// each shown slot links it to the next shown slot.
	/// </summary>
	public void updateListAccessKeep() {
		// Shows the event's start and end as month and day.
		this._timeLabel.text = string.Format(TableManager.String(100972), this._data._eventStartTime.Month, this._data._eventStartTime.Day, this._data._eventEndTime.Month, this._data._eventEndTime.Day);

		TimeSpan ts = this._data._eventEndTime - this._curTime;
		// This view has no day unit, unlike the access view, so two days left reads as 48 hours.
		if( ts.TotalMinutes < 1 ) {
			this._resetTimeLabel.text = string.Format(TableManager.String(100983));
		}
		else if( ts.TotalHours < 1 ) {
			this._resetTimeLabel.text = string.Format(TableManager.String(100982), ts.TotalMinutes);
		}
		else {
			this._resetTimeLabel.text = string.Format(TableManager.String(100981), ts.TotalHours);
		}

		bool updated = false;
		EventAccess.CalcAccessKeep(this._data, this._userData, ref updated);

		// isTimer records that a countdown has already been shown, and isReward that an earlier
		// slot is claimable. Once either is set, every later incomplete slot shows a fixed text
		// instead of its own countdown.
		bool isTimer = false;
		bool isReward = false;

		GameObject preObj = null;

		for(int i=0;i<MAX_COUNT;i++) {
			GameObject obj = this._accessKeepList[i];

			// When the list runs out, the last shown slot loses its arrow because nothing follows
			// it.
			if( i >= this._data._list.Count ) {
				if( null != preObj ) {
					preObj.transform.Find("Arrow").gameObject.SetActive(false);
				}
				obj.SetActive(false);
				continue;
			}

			EventAccess.EventAccessData r = this._data._list[i];

			if( null != preObj ) {

				// The slot before index 5 never shows its arrow, so the chain breaks between the
				// fifth and sixth slots.
				if( i == 5 ) {
					preObj.transform.Find("Arrow").gameObject.SetActive(false);
				}
				else {
					preObj.transform.Find("Arrow").gameObject.SetActive(true);
				}
			}

			// 이미지 추가
			Transform objImg = obj.transform.Find("ItemIconPosition");
			Util.RemoveChild(objImg, true);

			DesignItem dItem = TableManager.Instance.GetDesignItem( r._itemId );
			if( dItem != null ) {
				GameObject itemCardObj = NGUITools.AddChild( objImg.gameObject, this._prefabItemCard );
				ItemCard itemCard = itemCardObj.GetComponent<ItemCard>();
				Item item = new Item();
				item._designId = r._itemId;
				item._count = r._itemValue;
				item._isCondition = true;
				itemCard.setCard(item, BaseCard.CardType.Item_Normal);
			}

			// 남은 시간 레이블 설정
			GameObject remainTimeLabelObj = obj.transform.Find("RemainTimeLabel").gameObject;
			remainTimeLabelObj.SetActive( !r._isComplete );

			if( !r._isComplete) {
				UILabel remainTimeLabel = remainTimeLabelObj.GetComponent<UILabel>();
				// Example: slots that are complete-and-claimed, complete-and-unclaimed, then
				// incomplete. isReward is set at the second slot, so the third shows the fixed
				// text rather than a countdown. With no earlier claimable slot, the first
				// incomplete slot counts down.
				if( ( isTimer || isReward ) ) {
					remainTimeLabel.text = string.Format(TableManager.String(100703));
				}
				else {
					// Under 60 seconds a separate text is used; otherwise the value shown is
					// _remainSeconds divided by 60.
					if(60 > r._remainSeconds) {
						remainTimeLabel.text = string.Format(TableManager.String(100987));
					}
					else {
						remainTimeLabel.text = string.Format(TableManager.String(100986), r._remainSeconds/60);
					}
					isTimer = true;
				}
			}
			// 보상받기 버튼 추가
			GameObject getRewardBtn = obj.transform.Find("GetRewardBtn").gameObject;
			getRewardBtn.SetActive( r._isComplete && !r._isReward );

			if(r._isComplete && !r._isReward ) {
				isReward = true;
			}

			// 보상받은 뒤 버튼 추가
			GameObject afterRewardBtn = obj.transform.Find("AfterRewardBtn").gameObject;
			afterRewardBtn.SetActive( r._isComplete && r._isReward );

			// Re-activates slots that an earlier call hid when the list was shorter.
			obj.SetActive(true);

			preObj = obj;
		}
	}

	/// <summary>
	/// Before init has run this only calls the base. Afterwards it refreshes the clock and redraws
	/// the current view.
	/// </summary>
	public override void On() {
		base.On();

		if(!this._init) {
			return;
		}

		this._curTime = DateTime.UtcNow.AddHours(9.0);

		if(this._data == null ) {
			base.ClosePopup();
			return;
		}

		if( this._data._eventType == EventList.eventType.access ) {
			this.updateListAccess();
		}
		else if( this._data._eventType == EventList.eventType.accessKeep ) {
			this.updateListAccessKeep();
		}
		else {
			base.ClosePopup();
			return;
		}
	}

	public override void Off() {
		base.Off();
	}

	/// <summary>
	/// Only GetRewardBtn clicks act. The id comes from the row name set in updateListAccess, and an
	/// id that is no longer in the list is ignored.
	/// </summary>
	public void MessageAccess(UIButton btn) {
		if(this._data == null ) {
			base.ClosePopup();
			return;
		}
		if( btn.gameObject.name.Equals("GetRewardBtn") ) {

			// int.Parse throws if the parent name isn't numeric, so this relies on the button
			// sitting directly under a row.
			int id = int.Parse(btn.transform.parent.name);

			EventAccess.EventAccessData data = null;
			foreach(EventAccess.EventAccessData elem in this._data._list) {
				if(elem._id == id) {
					data = elem;
					break;
				}
			}

			if(data == null) {
				return;
			}

			// The request time uses the same UTC+9 clock as the labels, converted by
			// Util.gettimeof64bit.
			DateTime now = DateTime.UtcNow.AddHours(9.0);

			var www = WebConnector.Instance.Add<WWWEventAccessReward>();
			www._inputParam._eventIdx = this._data._eventIdx;
			www._inputParam._id = data._id;
			www._inputParam._requestTimeDouble = Util.gettimeof64bit(now);
			www._reqButton = btn;
			www.Req();
		}
	}

	/// <summary>
	/// The slot number in the parent name is 1-based, so slot "3" claims _list[2]; slot order must
	/// therefore match list order.
	/// </summary>
	public void MessageAccessKeep(UIButton btn) {
		if(this._data == null ) {
			base.ClosePopup();
			return;
		}
		if( btn.gameObject.name.Equals("GetRewardBtn") ) {
			int id = int.Parse(btn.transform.parent.name);

			EventAccess.EventAccessData data = this._data._list[id-1];

			DateTime now = DateTime.UtcNow.AddHours(9.0);

			var www = WebConnector.Instance.Add<WWWEventAccessKeepReward>();
			www._inputParam._eventIdx = this._data._eventIdx;
			www._inputParam._id = data._id;
			www._inputParam._requestTimeDouble = Util.gettimeof64bit(now);
			www._reqButton = btn;
			www.Req();
		}
	}

	private const int MAX_COUNT = 10;
	
	private List<GameObject> _accessKeepList = new List<GameObject>();
}
