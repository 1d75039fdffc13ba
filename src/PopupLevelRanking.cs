/*
 * Shows the honor ranking list, with the player's own entry pinned in a separate MyRecord row.
 * Ranking lists are cached per week in static arrays shared by every instance, so reopening the
 * popup redraws from cache until ResetUpdate marks the current week stale. Request sends a web
 * request and sets _isUpdateBlock. The reply is expected to come back through UpdateList(list),
 * which stores the data, redraws and lifts the block. ResetBlock also lifts the block and shows a
 * message.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupLevelRanking : PopupBase
{
	public enum eWeek{ cur, max };
	/// <summary>
	/// Both arrays are sized by eWeek.max and indexed by week.
	/// </summary>
	static bool[]	_isUpdate	= new bool[(int)eWeek.max];
	static List<GetHonorRankingPramOutPutData>[] _ranking	= new List<GetHonorRankingPramOutPutData>[(int)eWeek.max];

	private Transform	_myRecord;
	private UILabel		_myRecordRank;
	private UILabel		_myRecordName;
	private UILabel		_myRecordGuild;
	private UILabel		_myRecordProfit;

	private UIScrollView _scrollView;
	private UIGrid _grid;
	private GameObject _prefab;
	/// <summary>
	/// Starts at max, so the first UpdateTab(cur) passes the same-tab check and sends a request.
	/// </summary>
	private eWeek _tab = eWeek.max;
	private List<GameObject> _objList = new List<GameObject>();

	/// <summary>
	/// While true, UpdateTab ignores calls so a second request is not sent before the reply.
	/// </summary>
	private bool _isUpdateBlock;

	public void InitPopup()
	{
		_myRecord			= transform.Find("MyRecord");
		_myRecordRank		= _myRecord.Find("Ranking").GetComponent<UILabel>();
		_myRecordName		= _myRecord.Find("Name").GetComponent<UILabel>();
		_myRecordGuild		= _myRecord.Find("Guild").GetComponent<UILabel>();
		_myRecordProfit		= _myRecord.Find("Record").GetComponent<UILabel>();
		
		_scrollView = transform.Find("ScrollView").GetComponent<UIScrollView>();
		_grid = _scrollView.transform.Find("Grid").GetComponent<UIGrid>();
		_prefab = ResManager.GetObject("Prefab/Object/", "Prefab_LevelRankingSet");

		UpdateTab(eWeek.cur);
	}

	public void ResetBlock()
	{
		_isUpdateBlock = false;
		InstanceMsg.Instance.AddMsg(63510, InstanceMsg.Position.Top);
	}
	/// <summary>
	/// Marks the current week stale so its next Request fetches again instead of using the cache.
	/// </summary>
	public static void ResetUpdate()
	{
		_isUpdate[(int)eWeek.cur] = false;
	}

	public static void ResetUpdateCur()
	{
		_isUpdate[(int)eWeek.cur] = false;
	}

	public void UpdateTab(eWeek tab)
	{
		if(_isUpdateBlock)	return;

		if(_tab == tab)	return;
		_tab = tab;
		
		Request();
	}
	
	public void Request()
	{
		int thisTime 	= Util.getweekofyear();
		// A week already marked as updated and holding a cached list is redrawn from cache with no new request.
		if(_isUpdate[(int)_tab] && _ranking[(int)_tab] != null)
		{
			UpdateList();
			return;
		}

		// Marked before the reply arrives; once a list is cached, a repeat Request only redraws the
		// cache and does not send again.
		_isUpdate[(int)_tab] = true;
		_isUpdateBlock = true;
		
		int historyTime	= Util.getprevweekofyear();
		WWWGetHonorRanking webRequest = WebConnector.Instance.Add<WWWGetHonorRanking>();
		// The current tab asks for this week; any other tab asks for the previous week.
		if(_tab == eWeek.cur)
		{
			webRequest._inputParam._weekofyear = thisTime;
		}
		else
		{
			webRequest._inputParam._weekofyear = historyTime;
		}
		
		webRequest.Req();
	}

	/// <summary>
	/// Stores the reply for the tab that is open when it arrives, reusing the cached list object if
	/// one exists.
	/// </summary>
	public void UpdateList(List<GetHonorRankingPramOutPutData> ranking)
	{
		if(_ranking[(int)_tab] == null)
		{
			_ranking[(int)_tab] = new List<GetHonorRankingPramOutPutData>();
		}
		_ranking[(int)_tab].Clear();
		_ranking[(int)_tab].AddRange(ranking);
		
		UpdateList();
		_isUpdateBlock = false;
	}
	
	/// <summary>
	/// Destroys the rows from the previous draw before building new ones from the cached list of
	/// the current tab.
	/// </summary>
	public void UpdateList()
	{
		foreach(GameObject obj in _objList)
		{
			Destroy(obj);
		}
		_objList.Clear();

		bool notMyRecord = true;
		foreach(GetHonorRankingPramOutPutData data in _ranking[(int)_tab])
		{
			DesignHonor honor	= TableManager.Instance.GetDesignHonorByPoint(data._honorPoint);
			if(Global.Instance._GameData._userId == data._userId)
			{
				_myRecordRank.text		= string.Format(TableManager.String(63509), data._rank);
				_myRecordName.text		= data._userName;
				_myRecordGuild.text		= data._guildName;
				_myRecordProfit.text	= string.Format("{0} {1}", TableManager.String(honor._name), TableManager.String(honor._subName));
				notMyRecord 			= false;

				// The player's own entry always fills MyRecord. It gets a grid row only at rank
				// 100 or better, so rank 150 shows in MyRecord alone.
				if(100 < data._rank)	continue;
			}

			GameObject obj	= NGUITools.AddChild(_grid.gameObject, _prefab);
			_objList.Add(obj);

			Transform	tr			= obj.transform.Find("On");
			tr.gameObject.SetActive(true);

			UILabel		label		= tr.Find("Info").Find("Ranking").GetComponent<UILabel>();
			label.text	= string.Format(TableManager.String(63509), data._rank);
			DesignTitle	title		= TableManager.Instance.GetTitle(data._titleId);
			label		= tr.Find("Info").Find("TitleName").GetComponent<UILabel>();
			label.text	= title == null ? "-" : TableManager.String(title._name);
			label		= tr.Find("Info").Find("Name").GetComponent<UILabel>();
			label.text	= data._userName;
			label		= tr.Find("Info").Find("Guild").GetComponent<UILabel>();
			label.text	= data._guildName;
			label		= tr.Find("Info").Find("Level").GetComponent<UILabel>();
			label.text	= string.Format("{0} {1}", TableManager.String(honor._name), TableManager.String(honor._subName));
			
			obj.transform.Find("Off").gameObject.SetActive(false);
		}

		// If the player is not in the list, MyRecord shows dashes, not stale text from an earlier
		// draw.
		if(notMyRecord)
		{
			_myRecordRank.text	= "-";
			_myRecordName.text	= "-";
			_myRecordGuild.text	= "-";
			_myRecordProfit.text	= "-";
		}

		_grid.Reposition();
		_scrollView.ResetPosition();
		_grid.enabled = true;
	}

	public override void Message(UIButton btn)
	{
		if(btn.gameObject.name.Equals("No") ||
		   btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if(btn.gameObject.name.Equals("Search"))
		{
			PopupInput popup = PopupManager.Instance.Show<PopupInput>(PopupManager.PopupType.Input, Define.PopupAnimation.Open, true);
			popup.InitPopup();
		}
	}
}
