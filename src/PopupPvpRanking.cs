/*
 * Shows a paged PvP leaderboard in a recycling scroll list, with the player's own record pinned
 * above it. InitPopup takes the page stored in the static _listData beforehand, merges it through
 * addList and builds the wrap content with one slot more than the row count; that extra slot is
 * the "More" footer. Pressing it sends a page request and disables the button, and recvEnd later
 * merges the reply and resizes the list. While rows are drawn, UpdateList also copies a newer
 * record for the player's own name into the cached PvpInfo.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupPvpRanking : PopupBase
{
	public PopupPvpRanking(){}
	/// <summary>
	/// Static hand-off slot, filled before InitPopup runs; InitPopup nulls it after reading so the
	/// next opening starts clean.
	/// </summary>
	public static List<pvpRank> _listData = null;
	private UIScrollView		_scrollView;
	private GameObject			_prefab;
	private UIButton			_nextBtn;
	/// <summary>
	/// True once a received page has fewer than 20 rows, which is taken to mean no further pages
	/// exist.
	/// </summary>
	private bool				_listEmpty;
	private List<pvpRank>		_rankList = new List<pvpRank>();

	public void InitPopup()
	{
		// addList needs a non-null list here; _listData must be set before this popup is
		// initialised.
		addList(_listData);
		_listData = null;
		
		_prefab = ResManager.GetObject("Prefab/Object/", "Prefab_PvpRecordList");
		_scrollView = transform.Find("ScrollView").GetComponent<UIScrollView>();
		
		SceneDirector.BuildButtonMessage(_prefab, this, "SelectObject");
		// Count+1 items: the last index is the footer slot handled in UpdateList.
		Util.SetupWrapContentItem(_scrollView, _prefab, _rankList.Count+1, new UIWrapContent.OnInitializeItem(UpdateList));

		updateMyRecord();
	}

	void updateMyRecord()
	{
		PvpInfo pvpInfo = Global.Instance._GameData._curPvpInfo;
		Transform myInfo = transform.Find("MyRecord");
		UILabel lbRank		= myInfo.Find("Ranking").GetComponent<UILabel>();
		UILabel lbName		= myInfo.Find("Name").GetComponent<UILabel>();
		UILabel lbGuild		= myInfo.Find("Guild").GetComponent<UILabel>();
		UILabel lbGrade		= myInfo.Find("Grade").GetComponent<UILabel>();
		UILabel lbRecord	= myInfo.Find("Record").GetComponent<UILabel>();
		UILabel lbRankPoint	= myInfo.Find("RankPoint").GetComponent<UILabel>();
		DesignRankingMode rankingMode = TableManager.Instance.getRankByPoint(pvpInfo._rankPoint);
		// A rank of 0 is shown as the unranked text instead of a number.
		if(pvpInfo._rank == 0)lbRank.text = TableManager.String(58201)+" "+TableManager.String(8201);
		else lbRank.text = string.Format(TableManager.String(58208),pvpInfo._rank);
		lbName.text = Global.Instance._GameData._userName;
		if(string.IsNullOrEmpty(Global.Instance._GameData._guildName))lbGuild.text = string.Format("{0}", "-");
		else lbGuild.text = Global.Instance._GameData._guildName;
		lbGrade.text = TableManager.String(rankingMode._rankName);
		lbRecord.text = string.Format(TableManager.String(58209),pvpInfo._winCount,pvpInfo._loseCount,pvpInfo._drawCount);
		// The displayed point is floored at 1000 (850 shows as 1000), while the grade above is
		// looked up from the raw value.
		lbRankPoint.text = string.Format(TableManager.String(58210), System.Math.Max(1000,pvpInfo._rankPoint));
	}

	void UpdateList(GameObject obj, int wrapIndex, int realIndex)
	{
		// Mathf.Abs maps the wrap content's real index onto a row number, whichever sign it
		// carries.
		int index = Mathf.Abs(realIndex);
		// Items are recycled, so every call first resets On/Off, active state and name before
		// deciding what the slot shows.
		obj.transform.Find("On").gameObject.SetActive(true);
		obj.transform.Find("Off").gameObject.SetActive(false);
		obj.SetActive(true);
		obj.name = index.ToString();
		if(index > _rankList.Count || _rankList.Count == 0 || (index == _rankList.Count && _rankList.Count >= 300))
		{
			obj.SetActive(false);
			return;
		}

		// The footer is only offered below 300 rows; at 300 or more that last slot is hidden
		// above.
		if(index == _rankList.Count && _rankList.Count < 300)
		{
			obj.transform.Find("On").gameObject.SetActive(false);
			obj.transform.Find("Off").gameObject.SetActive(true);
			// The footer's button is cached here; SelectObject and recvEnd use _nextBtn, so the
			// footer must have been drawn once before they run.
			_nextBtn = obj.transform.Find("Off").Find("More").GetComponent<UIButton>();
			if(_listEmpty)
				_nextBtn.transform.parent.gameObject.SetActive(false);
			return;
		}

		pvpRank data = _rankList[index];
		Transform info = obj.transform.Find("On").Find("Info");
		UILabel lbRank		= info.Find("Ranking").GetComponent<UILabel>();
		UILabel lbName		= info.Find("Name").GetComponent<UILabel>();
		UILabel lbGuild		= info.Find("Guild").GetComponent<UILabel>();
		UILabel lbGrade		= info.Find("Grade").GetComponent<UILabel>();
		UILabel lbRecord	= info.Find("Record").GetComponent<UILabel>();
		UILabel lbRankPoint	= info.Find("RankPoint").GetComponent<UILabel>();
		DesignRankingMode rankingMode = TableManager.Instance.getRankByPoint(data._rankPoint);
		lbRank.text = string.Format(TableManager.String(58208),data._rank);
		lbName.text = data._name;
		if(string.IsNullOrEmpty(data._guildName))
			lbGuild.text = string.Format("{0}", "-");
		else
			lbGuild.text = string.Format("{0}", data._guildName);
		lbGrade.text = TableManager.String(rankingMode._rankName);
		lbRecord.text = string.Format(TableManager.String(58209),data._winCount,data._loseCount,data._drawCount);
		lbRankPoint.text = string.Format(TableManager.String(58210), data._rankPoint);

		// Outside the ranking calculation window, a row carrying the player's name with more total
		// games than the cached record replaces that record, then both this popup's header and an
		// open PvP popup are refreshed.
		if(!Util.isRankCalcTime(Global.Instance._GameData._curPvpInfo._endTime)
		   && data._name.Equals(Global.Instance._GameData._userName) 
		   && (data._winCount+data._loseCount+data._drawCount) > (Global.Instance._GameData._curPvpInfo._winCount+Global.Instance._GameData._curPvpInfo._loseCount+Global.Instance._GameData._curPvpInfo._drawCount))
		{
			Global.Instance._GameData._curPvpInfo._winCount = data._winCount;
			Global.Instance._GameData._curPvpInfo._loseCount = data._loseCount;
			Global.Instance._GameData._curPvpInfo._drawCount = data._drawCount;
			Global.Instance._GameData._curPvpInfo._rankPoint = data._rankPoint;
			Global.Instance._GameData._curPvpInfo._rank = data._rank;
			updateMyRecord();
			PopupPvp popup = PopupManager.Instance.GetPopupScript<PopupPvp>(PopupManager.PopupType.Pvp);
			if(null != popup)
			{
				popup.updatePvpInfo();
			}
		}
	}

	void addList(List<pvpRank> list)
	{
		// Incoming entries whose name matches an existing row are dropped; iterating over a copy
		// lets list.Remove run mid-loop, and the break removes at most one match per existing row.
		if(list.Count < 20) _listEmpty = true;

		foreach(pvpRank pData in _rankList)
			foreach(pvpRank data in new List<pvpRank>(list))
		{
			if(pData._name.Equals(data._name))
			{
				list.Remove(data);
				break;
			}
		}
		
		_rankList.AddRange(list);
		if(_rankList.Count < 1) return;
		
		// After sorting, rows equal in points, wins and losses share a rank and the next group
		// skips ahead by the group size: points 1500, 1400, 1400, 1300 get ranks 1, 2, 2, 4.
		_rankList.Sort(SortByRank);
		int rank = 1;
		List<pvpRank> listSame = new List<pvpRank>();
		foreach(pvpRank p in _rankList)
		{
			if(listSame.Count > 0 && listSame[0]._rankPoint == p._rankPoint && listSame[0]._winCount == p._winCount && listSame[0]._loseCount == p._loseCount)
			{
				listSame.Add(p);
				continue;
			}
			
			foreach(pvpRank pd in listSame)
			{
				pd._rank = rank;
			}
			// The first pass runs with listSame empty, adding 0, so numbering starts at 1.
			rank += listSame.Count;
			listSame.Clear();
			listSame.Add(p);
		}
		
		// The final tie group is never followed by a differing row, so it is ranked here.
		if(listSame.Count > 0)
		{
			foreach(pvpRank pd in listSame)
			{
				pd._rank = rank;
			}
		}
	}

	/// <summary>
	/// Orders by points descending, then wins descending, then losses ascending.
	/// </summary>
	int SortByRank(pvpRank a, pvpRank b)
	{
		int result = b._rankPoint.CompareTo(a._rankPoint);
		if(0 == result)
		{
			result = b._winCount.CompareTo(a._winCount);
			if(0 == result)
			{
				result = a._loseCount.CompareTo(b._loseCount);
			}
		}
		return result;
	}

	void SelectObject(UIButton btn)
	{
		if(btn.gameObject.name.Equals("More"))
		{
			// 다음 랭킹 요청
			WWWGetPvpRank www = WebConnector.Instance.Add<WWWGetPvpRank>();
			www._reqButton = btn;
			www.Req();
			
			_nextBtn.isEnabled = false;
			UILabel label = _nextBtn.transform.Find("Label").GetComponent<UILabel>();
			// The label stays grey until recvEnd re-enables the button for a full page.
			label.color = _nextBtn.isEnabled?Color.white:Color.gray;
		}
	}

	public void recvEnd(List<pvpRank> list)
	{
		if(list.Count < 20)
		{
			_listEmpty = true; 
			_nextBtn.transform.parent.gameObject.SetActive(false);
		}
		else
		{
			_nextBtn.isEnabled = true;
			UILabel label = _nextBtn.transform.Find("Label").GetComponent<UILabel>();
			label.color = _nextBtn.isEnabled?Color.white:Color.gray;
		}
		// An empty reply only updates the footer; the list is not resized.
		if(list.Count < 1) return;

		addList(list);

		Util.UpdateWrapContentItem(_scrollView, _rankList.Count+1, new UIWrapContent.OnInitializeItem(UpdateList));
	}

	public override void Message(UIButton btn)
	{
		if(btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
		}
	}
}
