/*
 * Runs the top bar showing gold, total cash, action points, honor rank, title, hot-time buff count
 * and the event icon, all read from Global game data. Awake caches labels by fixed child paths
 * under "Background", attaches an HonorInfo to the "Mark" object with the "HonorInfo" panel, and
 * adds a ScheduleTimer driving the mark sprite. Nothing here polls for changes, so callers must
 * run UpdateTop or a single Update method after the data changes. Button presses arrive in
 * Message, which picks a shop or popup by the button's object name.
 */
using UnityEngine;

public class GlobalTop : MonoBehaviour 
{
	UILabel _money;
	UILabel _cash;
	UILabel _ticket;
	
	UILabel		_honorNameLabel;
	UILabel		_honorGradeLabel;
	UISprite	_honorMarkSprite;
	
	HonorInfo	_honorInfo;
	ScheduleTimer	_scheduleTimer;
	
	GameObject	_hotTimeObj;
	GameObject	_eventListObj;
	
	void Awake()
	{
		// Buttons under this object call Message; dispatch there is by child name, so renaming a
		// child in the scene silently drops its action.
		SceneDirector.BuildButtonMessage(gameObject, this, "Message");
	
		Transform trBg = transform.Find ("Background");
		_money = trBg.Find ("Money").Find ("Count").GetComponent <UILabel>();
		_cash = trBg.Find ("Cash").Find ("Count").GetComponent <UILabel>();
		_ticket = trBg.Find ("Ticket").Find ("Count").GetComponent <UILabel>();
		
		_honorNameLabel = trBg.Find("Honor").Find("HonorLabel").GetComponent<UILabel>();
		_honorGradeLabel = trBg.Find("Honor").Find("SubHonorLabel").GetComponent<UILabel>();
		// HonorInfo is added at runtime rather than found, and init hands it the detail panel,
		// which gets its own GlobalSubMenu.
		_honorInfo = trBg.Find("Mark").gameObject.AddComponent<HonorInfo>();
		_honorInfo.init(transform.Find("HonorInfo").gameObject);
		
		_honorMarkSprite = trBg.Find("Mark").GetComponent<UISprite>();
		_scheduleTimer = gameObject.AddComponent<ScheduleTimer>();
		_scheduleTimer.InitScheduleTimer(_honorMarkSprite);
		
		_hotTimeObj = trBg.Find("HotTime").gameObject;
		_eventListObj = trBg.Find("EventList").gameObject;
		
		InitTop();
	}
	
	public void InitTop()
	{
		Transform trBg = transform.Find ("Background");
		// The name label is not cached, so it is looked up again on each call.
		UILabel name = trBg.Find ("Name").GetComponent <UILabel>();
		name.text = Global.Instance._GameData._userName;
	}
	
	public void UpdateTop()
	{
		UpdateMoney();
		UpdateCash();
		UpdateTicket();
		UpdateHonor();
		UpdateHotTime();
		UpdateNewEvent();
		UpdateTitle();
		UpdateTitleNew();
	}
	
	/// <summary>
	/// Turning the icons on shows them first, then UpdateHotTime and UpdateNewEvent hide them again
	/// when there is nothing to show.
	/// </summary>
	public void SetActive(bool isActive)
	{
		if(null != _hotTimeObj)
			_hotTimeObj.gameObject.SetActive(isActive);
		if(null != _eventListObj)
			_eventListObj.gameObject.SetActive(isActive);
		
		if(isActive)
		{
			UpdateHotTime();
			UpdateNewEvent();
		}
	}
	
	public void UpdateMoney()
	{
		// N0 gives grouped digits with no decimals, for example 1234567 becomes "1,234,567" under
		// an English culture.
		_money.text = string.Format("{0:N0}", Global.Instance._GameData._gold);
	}
	
	public void UpdateCash()
	{
		// The shown cash is paid cash plus event cash, for example 100 and 20 show as "120".
		long cash = Global.Instance._GameData._cash + Global.Instance._GameData._eventCash;
		_cash.text = string.Format("{0:N0}", cash);
	}
	
	public void UpdateTicket()
	{
		_ticket.text = string.Format("{0:N0}", Global.Instance._GameData._actionPoint);
	}
	
	public void UpdateHotTime()
	{
		int cnt =  Global.Instance._eventBuffManager.GetClientBuffGroupList(true).Count;
		_hotTimeObj.gameObject.SetActive(cnt > 0);
		
		// The count label is only written when it will be visible.
		if(cnt > 0)
		{
			UILabel label = _hotTimeObj.transform.Find("CountLabel").GetComponent<UILabel>();
			label.text = cnt.ToString();
		}
	}
	
	public void UpdateNewEvent()
	{
		bool showIcon = Global.Instance._eventManager.GetEventList().Count > 0;
		
		_eventListObj.gameObject.SetActive(showIcon);
		// The new badge is only checked when there is at least one event.
		if(showIcon == false)
			return;
		
		bool isNew = Global.Instance._eventManager.CheckNew(0);

		_eventListObj.transform.Find("Icon").Find("New").gameObject.SetActive(isNew);
	}
	
	public void UpdateHonor()
	{
		// The honor entry is chosen from the honor point, and its name and sub-name are table
		// string ids.
		DesignHonor honorInfo = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
		_honorNameLabel.text = string.Format("{0}", TableManager.String(honorInfo._name));
		_honorGradeLabel.text = string.Format("{0}", TableManager.String(honorInfo._subName));
		
		if(null != _honorMarkSprite)
			honorInfo.AddGradeIcon(_honorMarkSprite);
		
		// Runs init on the HonorInfo panel again, which rebuilds its whole contents and hides it.
		_honorInfo.init(transform.Find("HonorInfo").gameObject);
	}
	
	public void UpdateEssenceCount()
	{
		if(null == _honorInfo)
			return;
		
		_honorInfo.UpdateEssenceCount();
	}
	
	public void SetScheduleTimer(float time)
	{
		if(_scheduleTimer == null)
			return;
		
		_scheduleTimer.SetScheduleTimer(time);
	}
	
	public void HideHonorInfo()
	{
		if(null != _honorInfo)
			_honorInfo.HideInfo();
	}
	
	public void UpdateTitle()
	{
		Transform trBg = transform.Find ("Background");
		UILabel _titleName= trBg.Find ("TitleName").GetComponent <UILabel>();
		_titleName.text = Global.Instance._GameData.GetTitleName();
		
		if(null != _honorInfo)
			_honorInfo.UpdateTitle();
	}
	
	public void UpdateTitleNew()
	{
		if(null == _honorInfo)
			return;
		
		// The badge on the mark shows while any title is still in the new-title list, and the
		// panel's own badge is then set the same way.
		_honorInfo.transform.Find("New").gameObject.SetActive(Global.Instance._GameData._newTitleList.Count > 0 ? true : false);
		_honorInfo.UpdateTitleNew();
	}
	
	// 이벤트 처리
	private void Message(UIButton btn)
	{	
		if(btn.gameObject.name.Equals("Money"))
		{
			// 머니 상점
			PopupQuickShopList.QuickShop(1);
		}	
		else if(btn.gameObject.name.Equals("Cash"))
		{
			// 캐시 상점
			PopupQuickShopList.QuickShop(2);
		}
		else if(btn.gameObject.name.Equals("Ticket"))
		{
			// 코인 상점
			PopupQuickShopList.QuickShop(3);
		}
		else if(btn.gameObject.name.Equals("HotTime"))
		{
			PopupHotTimeList popup = PopupManager.Instance.Show<PopupHotTimeList>(PopupManager.PopupType.HotTimeList, Define.PopupAnimation.Open, true);
			popup.InitPopup();
		}
		else if(btn.gameObject.name.Equals("Icon")
		   && btn.transform.parent.name.Equals("EventList"))
		{
			PopupEventList popup = PopupManager.Instance.Show<PopupEventList>(PopupManager.PopupType.EventList, Define.PopupAnimation.Open, true);
			popup.InitPopup();
		}
	}
}
