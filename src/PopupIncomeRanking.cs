/*
 * Shows income rankings in three tabs (this week, last week, and this week's per-turn income),
 * plus a panel for the player's own entry. A tab switch goes UpdateTab, then Request. Request
 * either redraws from the static per-tab cache or sends a web request and sets _isUpdateBlock.
 * UpdateList(ranking) stores a received list in the cache, redraws and lifts the block. The cache
 * and its flags are static, so they outlive the popup and are shared by every instance until
 * ResetUpdate or ResetUpdateCur clears them.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupIncomeRanking : PopupBase
{
    /// <summary>
    /// Per-tab flag indexed by eWeek. It becomes true once a request for that tab has been sent,
    /// after which Request redraws from _ranking instead of asking again.
    /// </summary>
    private static bool[] _isUpdate = new bool[(int)eWeek.max];
    /// <summary>
    /// Per-tab cached rows, created on first use in UpdateList(ranking) and reused across openings
    /// of the popup.
    /// </summary>
    private static List<GetIncomeRankingPramOutPutData>[] _ranking = new List<GetIncomeRankingPramOutPutData>[(int)eWeek.max];

    //my
    private Transform _myRecord;
    private UILabel _myRecordRank;
    private UILabel _myRecordTitle;
    private UILabel _myRecordName;
    private UILabel _myRecordGuild;
    private UILabel _myRecordProfit;

    private UIScrollView _scrollView;
    private UIGrid _grid;

    private GameObject _prefab;

    private GameObject[] _tabOn = new GameObject[(int)eWeek.max];
    private GameObject[] _tabOff = new GameObject[(int)eWeek.max];
    /// <summary>
    /// Starts at max, which no tab button maps to, so the first UpdateTab(cur) in InitPopup is not
    /// swallowed by the same-tab check.
    /// </summary>
    private eWeek _tab = eWeek.max;

    /// <summary>
    /// Rows created by the last draw, destroyed at the start of the next one.
    /// </summary>
    private List<GameObject> _objList = new List<GameObject>();

    /// <summary>
    /// While set, UpdateTab ignores clicks, so no second request starts until UpdateList(ranking)
    /// or ResetBlock clears it.
    /// </summary>
    private bool _isUpdateBlock;

    public PopupIncomeRanking()
    {

    }

    /// <summary>
    /// Caches the label and tab references, then opens the current-week tab. It must run before the
    /// other methods, since they all use these fields.
    /// </summary>
    public void InitPopup()
    {
        _myRecord = this.transform.Find("MyRecord");
        _myRecordRank = _myRecord.Find("Ranking").GetComponent<UILabel>();
        _myRecordTitle = _myRecord.Find("TitleName").GetComponent<UILabel>();
        _myRecordName = _myRecord.Find("Name").GetComponent<UILabel>();
        _myRecordGuild = _myRecord.Find("Guild").GetComponent<UILabel>();
        _myRecordProfit = _myRecord.Find("Record").GetComponent<UILabel>();
        
        _scrollView = this.transform.Find("ScrollView").GetComponent<UIScrollView>();
        _grid = _scrollView.transform.Find("Grid").GetComponent<UIGrid>();

        _prefab = ResManager.GetObject("Prefab/Object/", "Prefab_IncomeRankingSet");

        _tabOn[(int)eWeek.cur] = this.transform.Find("TabThisWeek").Find("On").gameObject;
        _tabOff[(int)eWeek.cur] = this.transform.Find("TabThisWeek").Find("Off").gameObject;
        _tabOn[(int)eWeek.prev] = this.transform.Find("TabLastWeek").Find("On").gameObject;
        _tabOff[(int)eWeek.prev] = this.transform.Find("TabLastWeek").Find("Off").gameObject;
        _tabOn[(int)eWeek.cur_turn] = this.transform.Find("TabTurnIncomeThisWeek").Find("On").gameObject;
        _tabOff[(int)eWeek.cur_turn] = this.transform.Find("TabTurnIncomeThisWeek").Find("Off").gameObject;

        UpdateTab(eWeek.cur);
    }

    /// <summary>
    /// Clears the in-flight block and the tab's _isUpdate flag, and shows message 63510.
    /// </summary>
    public void ResetBlock()
    {
        _isUpdateBlock = false;
        // Because this flag is cleared, the next visit to this tab sends a new request instead of
        // drawing the cache.
        _isUpdate[(int)_tab] = false;
        InstanceMsg.Instance.AddMsg(63510, InstanceMsg.Position.Top);
    }

    public static void ResetUpdate()
    {
        _isUpdate[(int)eWeek.cur] = false;
        _isUpdate[(int)eWeek.prev] = false;
        _isUpdate[(int)eWeek.cur_turn] = false;
    }

    /// <summary>
    /// Clears only the two tabs tied to the current week, so last week's cached ranking stays in
    /// use.
    /// </summary>
    public static void ResetUpdateCur()
    {
        _isUpdate[(int)eWeek.cur] = false;
		_isUpdate[(int)eWeek.cur_turn] = false;
    }

    public void UpdateTab(eWeek tab)
    {
        if (_isUpdateBlock)
            return;
        
        // Clicking the tab that is already active does nothing, not even a refresh.
        if (_tab == tab)
            return;

        _tab = tab;

        _tabOn[(int)eWeek.cur].SetActive(_tab == eWeek.cur);
        _tabOff[(int)eWeek.cur].SetActive(_tab != eWeek.cur);

        _tabOn[(int)eWeek.prev].SetActive(_tab == eWeek.prev);
        _tabOff[(int)eWeek.prev].SetActive(_tab != eWeek.prev);

		_tabOn[(int)eWeek.cur_turn].SetActive(_tab == eWeek.cur_turn);
        _tabOff[(int)eWeek.cur_turn].SetActive(_tab != eWeek.cur_turn);


        Request();
    }

    public void Request()
    {
        int weekofyearCur = Util.getweekofyear();

        if (_isUpdate[(int)_tab])
        {
            UpdateList();
            return;
        }

        // The flag is set before the request goes out, so the tab counts as fetched while waiting.
        // ResetBlock clears it again.
        _isUpdate[(int)_tab] = true;
        _isUpdateBlock = true;

        int weekofyearPrev = Util.getprevweekofyear();

        // The two weekly tabs share WWWGetIncomeRanking and differ only in the week number. The
        // per-turn tab uses WWWGetIncomeEachTurnRanking with the current week.
        if (_tab == eWeek.cur || _tab == eWeek.prev)
        {
            WWWGetIncomeRanking api = WebConnector.Instance.Add<WWWGetIncomeRanking>();

            if (_tab == eWeek.cur)
                api._inputParam._weekofyear = weekofyearCur;
            else
                api._inputParam._weekofyear = weekofyearPrev;

            api.Req();
        }
        else
        {
            WWWGetIncomeEachTurnRanking api = WebConnector.Instance.Add<WWWGetIncomeEachTurnRanking>();

            if (_tab == eWeek.cur_turn)
                api._inputParam._weekofyear = weekofyearCur;
            else
                api._inputParam._weekofyear = weekofyearPrev;

            api.Req();
        }
    }

    public void UpdateList(List<GetIncomeRankingPramOutPutData> ranking)
    {
        if (_ranking[(int)_tab] == null)
            _ranking[(int)_tab] = new List<GetIncomeRankingPramOutPutData>();

        _ranking[(int)_tab].Clear();
        // Copies the entries into the cached list, so the caller's list object itself is not kept.
        _ranking[(int)_tab].AddRange(ranking);

        UpdateList();

        _isUpdateBlock = false;
    }

    public void UpdateList()
    {
        foreach (GameObject obj in _objList)
            Destroy(obj);
        _objList.Clear();

        bool checkMyRecord = false;

        DesignTitle title = null;

        //랭킹
        foreach (GetIncomeRankingPramOutPutData data in _ranking[(int)_tab])
        {
            // The player's own entry always fills the MyRecord panel, whatever its rank.
            if (Global.Instance._GameData._userId == data._userId)
            {
                _myRecordRank.text = string.Format(TableManager.String(63509), data._rank);

                title = TableManager.Instance.GetTitle(data._titleId);
                _myRecordTitle.text = title == null ? "-" : TableManager.String(title._name);

                _myRecordName.text = data._userName;
                _myRecordGuild.text = data._guildName;
                _myRecordProfit.text = string.Format("{0:N0}", data._profit);

                checkMyRecord = true;

                //상위 100위 안에 없다면 패스한다
                if (100 < data._rank)
                    continue;
            }

            // Reached for every entry except the player's own when ranked below 100. For example,
            // the player at rank 150 appears only in MyRecord, while at rank 7 they appear both
            // there and in the list.
            GameObject obj = NGUITools.AddChild(_grid.gameObject, _prefab);
            _objList.Add(obj);

            Transform on = obj.transform.Find("On");
            on.gameObject.SetActive(true);

            UILabel lable = on.Find("Info").Find("Ranking").GetComponent<UILabel>();
            lable.text = string.Format(TableManager.String(63509), data._rank);
            
            title = TableManager.Instance.GetTitle(data._titleId);
            lable = on.Find("Info").Find("TitleName").GetComponent<UILabel>();
            lable.text = title == null ? "-" : TableManager.String(title._name);

            lable = on.Find("Info").Find("Name").GetComponent<UILabel>();
            lable.text = data._userName;

            lable = on.Find("Info").Find("Guild").GetComponent<UILabel>();
            lable.text = data._guildName;

            lable = on.Find("Info").Find("Income").GetComponent<UILabel>();
            lable.text = string.Format("{0:N0}", data._profit);

            // Rows are always shown in their "On" state, with the "Off" child hidden.
            obj.transform.Find("Off").gameObject.SetActive(false);
        }

        //내자신의 기록이 없다면
        if (!checkMyRecord)
        {
            // Every field shows a dash when the player is not in the received list.
            _myRecordRank.text = "-";
            _myRecordTitle.text = "-";
            _myRecordName.text = "-";
            _myRecordGuild.text = "-";
            _myRecordProfit.text = "-";
        }

        // The grid is repositioned before the scroll reset, so the scroll view measures the newly
        // placed rows.
        _grid.Reposition();
        _scrollView.ResetPosition();

        _grid.enabled = true;
    }

    public override void Message( UIButton btn )
    {
        if (btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.transform.parent.gameObject.name.Equals("TabThisWeek"))
        {
            // Tab buttons are recognized by their parent's name, which is the same tab object name
            // InitPopup looks up.
            UpdateTab(eWeek.cur);
        }
        else if (btn.transform.parent.gameObject.name.Equals("TabLastWeek"))
        {
            UpdateTab(eWeek.prev);
        }
        else if (btn.transform.parent.gameObject.name.Equals("TabTurnIncomeThisWeek"))
        {
            UpdateTab(eWeek.cur_turn);
        }
        else if (btn.gameObject.name.Equals("Search"))
        {
            // Search opens an input popup on top of this one.
            PopupInput popup = PopupManager.Instance.Show<PopupInput>( PopupManager.PopupType.Input, Define.PopupAnimation.Open, true );
            popup.InitPopup();
        }
    }

    /// <summary>
    /// Indexes the per-tab arrays. max is their length and also the "no tab yet" value of _tab.
    /// </summary>
    public enum eWeek
    {
        cur,
        prev,
        cur_turn,

        max
    }
}
