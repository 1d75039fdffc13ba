/*
 * Shows the player's PvP match history as a paged, recycling scroll list, capped at 100 entries.
 * The data flow matches the ranking popup: InitPopup appends the first page and builds Count+1
 * wrap slots, the last being a "More" footer; the footer button requests another page, and recvEnd
 * appends it and resizes the list. Each row can open the opponent's party popup through its
 * GetParty button.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupPvpRecord : PopupBase
{
	public PopupPvpRecord(){}
	
	UIScrollView		_scrollView;
	GameObject			_prefab;
	UIButton			_nextBtn;
	bool				_listEmpty;
	/// <summary>
	/// Rows at index 100 or above, including a footer at that index, are hidden.
	/// </summary>
	const int 			_maxCount = 100;

	private List<pvpRecord>		_recordList = new List<pvpRecord>();

	public void InitPopup(List<pvpRecord> list)
	{
		addList(list);
		
		_prefab = ResManager.GetObject("Prefab/Object/", "Prefab_PvpRecordObject");
		_scrollView = transform.Find("ScrollView").GetComponent<UIScrollView>();
		
		SceneDirector.BuildButtonMessage(_prefab, this, "SelectObject");
		Util.SetupWrapContentItem(_scrollView, _prefab, _recordList.Count+1, new UIWrapContent.OnInitializeItem(UpdateList));
	}

	void UpdateList(GameObject obj, int wrapIndex, int realIndex)
	{
		int index = Mathf.Abs(realIndex);
		obj.transform.Find("On").gameObject.SetActive(true);
		obj.transform.Find("Off").gameObject.SetActive(false);
		obj.SetActive(true);
		obj.name = index.ToString();
		// The first test hides every slot past the footer; the last stops display and paging at
		// 100 records.
		if(index > _recordList.Count || _recordList.Count == 0 || index >= _maxCount)
		{
			obj.SetActive(false);
			return;
		}
		
		if(index == _recordList.Count && _recordList.Count < _maxCount) //max100
		{
			obj.transform.Find("On").gameObject.SetActive(false);
			obj.transform.Find("Off").gameObject.SetActive(true);
			_nextBtn = obj.transform.Find("Off").Find("More").GetComponent<UIButton>();
			if(_listEmpty)
				_nextBtn.transform.parent.gameObject.SetActive(false);
			return;
		}
		
		pvpRecord data = _recordList[index];
		Transform info = obj.transform.Find("On").Find("Info");
		UILabel lbText	= info.Find("Time").GetComponent<UILabel>();
		UILabel lbTitle	= info.Find("TitleName").GetComponent<UILabel>();
		UILabel lbName	= info.Find("Name").GetComponent<UILabel>();
		UILabel lbWay	= info.Find("BattleWay").GetComponent<UILabel>();
		UILabel lbResult= info.Find("Result").GetComponent<UILabel>();
		UILabel lbRank	= info.Find("RankPoint").GetComponent<UILabel>();
		
		// Elapsed time is measured against UTC shifted nine hours, so the stored time string is
		// read as a UTC+9 clock time.
		data._eventTime = System.Convert.ToDateTime(data._strEventTime);
		System.TimeSpan elapsedTime = System.DateTime.UtcNow.AddHours(9) - data._eventTime;
		
		// Shows whole days, else hours, else minutes; 26 hours shows 1 day, and a future time
		// shows 0 minutes.
		if(elapsedTime.Days > 0) lbText.text = string.Format(TableManager.String(58466), elapsedTime.Days);
		else if(elapsedTime.Hours > 0) lbText.text = string.Format(TableManager.String(58465), elapsedTime.Hours);
		else lbText.text = string.Format(TableManager.String(58464), System.Math.Max(0,elapsedTime.Minutes));
		
		DesignTitle design = TableManager.Instance.GetTitle(data._otherTitleId);
		lbTitle.text = design == null ? "-" : TableManager.String(design._name);
		lbName.text = data._otherName;
		
		lbWay.text = data._playType == 0 ? TableManager.String(58457) : TableManager.String(58458);
		
		// A zero point change shows "-", a positive one gets a "+": 1520 with +15 shows "1,520 (
		// +15 )".
		if(data._getRankPoint == 0)
			lbRank.text = string.Format("{0:N0} ( {1} )", data._rankPoint, "-");
		else
			lbRank.text = string.Format("{0:N0} ( {1} )", data._rankPoint, data._getRankPoint>0?"+"+data._getRankPoint.ToString():data._getRankPoint.ToString());

		// Only results 0, 1 and 2 set the label.
		if(data._result == 0)lbResult.text = TableManager.String(58463);
		else if(data._result == 1)lbResult.text = TableManager.String(58459);
		else if(data._result == 2)lbResult.text = TableManager.String(58460);
	}
	
	void addList(List<pvpRecord> list)
	{
		// Pages are appended as received, with no dedupe or sorting; a page of fewer than 20 marks
		// the end.
		_recordList.AddRange(list);
		if(list.Count < 20) _listEmpty = true; 
	}
	
	private int SortByRank(pvpRank a, pvpRank b)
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
			WWWGetPvpRecord www = WebConnector.Instance.Add<WWWGetPvpRecord>();
			www._reqButton = btn;
			www.Req();
			
			_nextBtn.isEnabled = false;
			UILabel label = _nextBtn.transform.Find("Label").GetComponent<UILabel>();
			label.color = _nextBtn.isEnabled?Color.white:Color.gray;
		}
		else if(btn.gameObject.name.Equals("GetParty"))
		{
			// The row index comes from the item three levels up, whose name UpdateList set to its
			// index; indexes past the list are ignored.
			int index = System.Convert.ToInt32(btn.transform.parent.parent.parent.name);
			pvpRecord data = _recordList.Count > index?_recordList[index]:null;
			if(data != null)
			{
				PopupPvpRecordParty popup = PopupManager.Instance.Show<PopupPvpRecordParty>(PopupManager.PopupType.PvpRecordParty, Define.PopupAnimation.Open, true);
				popup.InitPopup(data);
			}
		}
	}
	
	public void recvEnd(List<pvpRecord> list)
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
		
		Util.UpdateWrapContentItem(_scrollView, _recordList.Count+1, new UIWrapContent.OnInitializeItem(UpdateList));
	}
	
	public override void Message (UIButton btn)
	{
		if(btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
		}
	}
}
