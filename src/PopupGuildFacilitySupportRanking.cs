/*
 * Shows guild facility build-support rankings in two tabs, one for the current week and one for
 * the previous week. Fetched lists and "already fetched" flags live in static arrays, so they
 * outlive a single popup instance. Request redraws from the cache or sends a web request for the
 * week number. While that request is pending, tab switching is blocked until UpdateList(list)
 * stores the result or ResetBlock lifts the block. The static ResetUpdate methods clear the flags
 * so that the next Request fetches again.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupGuildFacilitySupportRanking : PopupBase
{
    public enum Tab
    {
        TabRanking = 0,
        TabLastWeekRanking,

        Max,
    }

    public enum eWeek
    {
        cur = 0,
        prev,

        max
    }

    /// <summary>
    /// Indexed by (int)Tab, which lines up with eWeek: 0 is the current week and 1 is the previous
    /// week.
    /// </summary>
    static bool[] _isUpdate = new bool[2];
    static List<GetAgitFacilityBuildSupportRankingPramOutPutData>[] _ranking = new List<GetAgitFacilityBuildSupportRankingPramOutPutData>[2];

    GameObject _prefab = null;
    UIScrollView _scrollView = null;
    UIGrid _grid = null;

    /// <summary>
    /// True while a request is outstanding. ChangeTab ignores clicks then, so _curTab still names
    /// the tab the response belongs to.
    /// </summary>
    bool _isUpdateBlock = false;

    /// <summary>
    /// Starts at Max so that the first ChangeTab(TabRanking) is not skipped by the same-tab check.
    /// </summary>
    Tab _curTab = Tab.Max;

    public void InitPopup()
    {
        _prefab = transform.Find("SupportRankingPrefab").gameObject;
        _prefab.SetActive(false);

        _scrollView = transform.Find("ScrollView").GetComponent<UIScrollView>();
        _grid = _scrollView.transform.Find("Grid").GetComponent<UIGrid>();


        ChangeTab(Tab.TabRanking);
    }

    void ChangeTab(Tab tab)
    {
        if (_isUpdateBlock)
            return;

        if (_curTab == tab)
            return;

        _curTab = tab;

        for (Tab iTab = Tab.TabRanking; iTab < Tab.Max; iTab++)
        {
            // Tab objects must be named exactly like the enum values, such as "TabRanking".
            transform.Find(iTab.ToString()).Find("On").gameObject.SetActive(_curTab == iTab);
            transform.Find(iTab.ToString()).Find("Off").gameObject.SetActive(!(_curTab == iTab));
        }

        Request();
    }

    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("Off"))
        {
            if (btn.transform.parent.name.Equals("TabRanking"))
            {
                ChangeTab(Tab.TabRanking);
            }
            else if (btn.transform.parent.name.Equals("TabLastWeekRanking"))
            {
                ChangeTab(Tab.TabLastWeekRanking);
            }
        }
    }

    public void ResetBlock()
    {
        _isUpdateBlock = false;
        // Lifts the block and marks the current tab stale, so the next Request sends a new fetch.
        _isUpdate[(int)_curTab] = false;
        InstanceMsg.Instance.AddMsg(63510, InstanceMsg.Position.Top, 1f);
    }

    public static void ResetUpdate()
    {
        _isUpdate[(int)eWeek.cur] = false;
        _isUpdate[(int)eWeek.prev] = false;
    }

    public static void ResetUpdateCur()
    {
        _isUpdate[(int)eWeek.cur] = false;
    }

    public void Request()
    {
        int iWeek = Util.getweekofyear();
        
        // Cached tab: just redraw, with no web request.
        if (_isUpdate[(int)_curTab])
        {
            UpdateList();
            return;
        }

        // The flag is set before any response arrives. Until UpdateList(list) or ResetBlock runs,
        // tab clicks stay ignored.
        _isUpdate[(int)_curTab] = true;
		_isUpdateBlock = true;

        int iPrevWeek = Util.getprevweekofyear();

        WWWGetAgitFacilityBuildSupportRanking param = WebConnector.Instance.Add<WWWGetAgitFacilityBuildSupportRanking>();

        if (_curTab == Tab.TabRanking)
        {
            param._inputParam._weekofyear = iWeek;
        }
        else
        {
            param._inputParam._weekofyear = iPrevWeek;
        }
        param.Req();
    }

    public void UpdateList(List<GetAgitFacilityBuildSupportRankingPramOutPutData> ranking)
	{
		// The list is created lazily and stored under the current tab, which cannot change while
		// the block is set.
		if(null == _ranking[(int)_curTab])
			_ranking[(int)_curTab] = new List<GetAgitFacilityBuildSupportRankingPramOutPutData>();

		_ranking[(int)_curTab].Clear();
		_ranking[(int)_curTab].AddRange(ranking);

        UpdateList();

        _isUpdateBlock = false;
    }

    public void UpdateList()
	{
		// Clears the previous rows before building new ones from the prefab.
		Util.RemoveChild(_grid.transform, true);

		UILabel label = null;

		GameObject obj = null;        
        DesignTitle data = null;
		foreach(GetAgitFacilityBuildSupportRankingPramOutPutData ranking in _ranking[(int)_curTab])
		{
			obj = NGUITools.AddChild(_grid.gameObject, _prefab);
            obj.SetActive(true);
			label = obj.transform.Find("Ranking").GetComponent<UILabel>();
            label.text = string.Format(TableManager.String(107087), ranking._rank);

            data = TableManager.Instance.GetTitle(ranking._titleId);
			label = obj.transform.Find("TitleName").GetComponent<UILabel>();
			// A title id with no table row shows "-".
			label.text = data == null ? "-" : TableManager.String(data._name);

			label = obj.transform.Find("Name").GetComponent<UILabel>();
			label.text = ranking._userName;

			label = obj.transform.Find("Contribution").GetComponent<UILabel>();
            label.text = string.Format(TableManager.String(107088), ranking._point);
		}

		// Lays out the new rows, then scrolls back to the top.
		_grid.Reposition();
		_scrollView.ResetPosition();
	}
}
