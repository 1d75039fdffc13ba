/*
 * Builds a tab strip from the event manager's list and keeps one tab active at a time. InitTab
 * rebuilds the tabs and an index-to-tab map, then activates the first valid tab. ChangeTab and
 * ChangeTabFromIdx switch the active tab, and the Get methods let other code reach a tab or its
 * event view by event index.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupEventList : PopupBase {
	UIScrollView _tabScrollView;
	UIGrid _tabGrid;
	Transform _viewForm;
	CompEventTab _currentTab;
	Dictionary<int, CompEventTab> _dicEventTab = new Dictionary<int, CompEventTab>();
			
	//---------------------------------------------------------------------------------------------------
	// 초기화
	//---------------------------------------------------------------------------------------------------
	public void InitPopup() {
		_tabScrollView = transform.Find("ScrollView").GetComponent<UIScrollView>();
		_tabGrid = transform.Find("ScrollView").Find("Grid").GetComponent<UIGrid>();
		_viewForm = transform.Find("EventPosition");
		
		InitTab();
	}
	private void InitTab() {
		// Clearing the grid and the map first keeps repeated InitTab calls from stacking tabs or
		// leaving stale entries.
		Util.RemoveChild(_tabGrid.transform, true);
		_dicEventTab.Clear();
		_currentTab = null;
		
		GameObject buttonResource = ResManager.GetObject("Prefab/Object/", "Prefab_EventListButton");
		Option.Language language = Option.GetLanguage();
		List<EventList> listEvent = Global.Instance._eventManager.GetEventList();
		for (int i=0; i<listEvent.Count; ++i) {
		    EventList eventList = listEvent[i];
			// Null entries and indexes below 1 get no tab.
			if (null == eventList || 1 > eventList._eventIdx) continue;
		    	
			GameObject buttonHolder = NGUITools.AddChild(_tabGrid.gameObject, buttonResource);
			CompEventTab eventTab = buttonHolder.AddComponent<CompEventTab>();
			SceneDirector.BuildButtonMessage(buttonHolder, this, "ChangeTab");
			// The view form is assigned before initTab runs.
			eventTab._viewForm = _viewForm;
			eventTab.initTab(eventList);
			if (null == _currentTab) {
			    _currentTab = eventTab;
			}
            // Keyed by _eventIdx; Dictionary.Add throws on a duplicate index, so event indexes
            // must be unique.
            _dicEventTab.Add(eventList._eventIdx, eventTab);
		}

		if (null != _currentTab) {
			// _currentTab already holds the first tab, so ChangeTab turns it off and then back on,
			// leaving it active.
			ChangeTab(_currentTab.gameObject.GetComponent<UIButton>());
		}
		
		_tabGrid.Reposition();
		_tabScrollView.ResetPosition();
	}

	public CompEventTab GetCompEventTab(int eventIdx)
	{
	    CompEventTab result = null;
	    _dicEventTab.TryGetValue(eventIdx, out result);
	    return result;
	}

    public CompEvent GetCompEvent(int eventIdx)
    {
        CompEventTab tab = null;
        CompEvent result = null;
        // Returns null when the index is unknown or its tab is null.
        if (_dicEventTab.TryGetValue(eventIdx, out tab) && null != tab)
        {
            result = tab.GetCompEvent();
        }
        return result;
    }

	public void ChangeTabFromIdx(int eventIdx) {
		CompEventTab tab = null;
		// An unknown index leaves the current tab unchanged.
		if (!_dicEventTab.TryGetValue(eventIdx, out tab))
			return;
	    
		ChangeTab(tab.gameObject.GetComponent<UIButton>());
	}
	/// <summary>
	/// Deactivates the previous tab and activates the CompEventTab on the clicked button; a button
	/// without one leaves no tab active.
	/// </summary>
	void ChangeTab(UIButton btn) {
		if (null != _currentTab) {
			_currentTab.SetTabState(false);
		}
		_currentTab = btn.gameObject.GetComponent<CompEventTab>();
		if (null != _currentTab) {
			_currentTab.SetTabState(true);
		}
	}

	//---------------------------------------------------------------------------------------------------
	// 버튼 메시지
	//---------------------------------------------------------------------------------------------------
	public override void Message (UIButton btn)
	{
	    if ( btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close") )
	    {
	        PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
	    }
	}
}
