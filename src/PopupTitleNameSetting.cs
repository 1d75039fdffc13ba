/*
 * Title selection screen. It sorts every design title, splits them into pages of _rowCount rows,
 * and lets the player pick an obtained title and send it to the server with OK. _titleList holds
 * the pages. _objList maps title id to the row object on the current page and is used to move the
 * selection highlight.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupTitleNameSetting : PopupBase
{
	GameObject _prefabList = null;

	Dictionary<int, List<DesignTitle>> _titleList = new Dictionary<int, List<DesignTitle>>();
	Dictionary<int, GameObject> _objList = new Dictionary<int, GameObject>();

	const int _rowCount = 7;
	int _curPage = 0;
	int _selectTitleID = 0;

	UIGrid _grid = null;
	UILabel _page = null;

	public void InitPopup()
	{
		_prefabList = ResManager.GetObject("Prefab/Object/", "Prefab_TitleNameSettingList");
		_grid = transform.Find("Grid").GetComponent<UIGrid>();
		_page = transform.Find("Page").Find("Page_Number").GetComponent<UILabel>();
		// -1 means no selection yet. It is replaced in the loop below by the first title in sort
		// order, whether or not that title has been obtained.
		_selectTitleID = -1;

		Dictionary<int, DesignTitle> titleList = TableManager.Instance.GetTitleList();
		List<DesignTitle> sortList = new List<DesignTitle>();
		foreach (DesignTitle designTitle in titleList.Values)
		{
			sortList.Add(designTitle);
		}
		sortList.Sort(SortList);
		_curPage = 0;
		
		int page = 0;
		int cnt = 0;
		List<DesignTitle> pageTitleList = null;
		foreach (DesignTitle designTitle in sortList)
		{
			// 원하는 갯수에 타이틀 이름이 표시되도록 한다.
			page = cnt/_rowCount;
			if (!_titleList.TryGetValue(page, out pageTitleList))
			{
				pageTitleList = new List<DesignTitle>();
				_titleList.Add(page, pageTitleList);
			}

			// 선택타이틀이 기본타이틀이면 획득한 타이틀 중에 가장 첫 순위로
			if(-1 == _selectTitleID)
				_selectTitleID = designTitle._id;

			pageTitleList.Add(designTitle);

			++cnt;
		}
		
		UpdateInfo();
	}

	public void UpdateInfo()
	{
		// 현재 세팅한 타이틀 이름 표시
		UILabel label = transform.Find("NowTitleName").Find("Label").GetComponent<UILabel>();
		if (Global.Instance._GameData._titleId == 0)
			label.text = TableManager.String(50356);
		else
			label.text = string.Format(TableManager.String(50355) , Global.Instance._GameData.GetTitleName());

		UpdatePage(_curPage);
	}

	/// <summary>
	/// 타이틀 표시 페이지 갱신
	/// </summary>
	private void UpdatePage(int page)
	{
		_curPage = page;
		List<DesignTitle> temp = null;
		_titleList.TryGetValue(_curPage, out temp);
		_objList.Clear();

		Util.RemoveChild(_grid.transform);
		
		GameObject obj = null;
		UILabel label = null;
		UIButton btn = null;
		
		bool isEnableTitle = false;
		foreach (DesignTitle item in temp)
		{
			obj = NGUITools.AddChild(_grid.gameObject, _prefabList);
			obj.name = item._id.ToString();
			btn = obj.GetComponent<UIButton>();

			isEnableTitle = CheckEnableTitle(item);
			label = obj.transform.Find("Label").GetComponent<UILabel>();
			// 이름을 획득한 칭호의 경우 그 값으로 아직 획득하지 못한 경우 ??? - 로만 표시
			if (isEnableTitle)
				label.text = string.Format(TableManager.String(50357) , TableManager.String(item._name));
			else
				label.text = string.Format(TableManager.String(50358) , TableManager.String(item._name));
			// The Info child button is shown only for titles not yet obtained.
			obj.transform.Find("Info").gameObject.SetActive(!isEnableTitle);

			obj.transform.Find("New").gameObject.SetActive(Global.Instance._GameData._newTitleList.Contains(item._id));
			SceneDirector.BuildButtonMessage(obj, this, "SelectTitle");
			
			_objList.Add(item._id, obj);
		}
		_grid.Reposition();
		// Shows a 1-based page number out of the total page count.
		_page.text = string.Format(TableManager.String(50360), _curPage + 1, _titleList.Count);
		
		UpdateSelect();
	}
	
	/// <summary>
	/// 타이틀 선택 갱신
	/// </summary>
	private void UpdateSelect()
	{
		foreach (KeyValuePair<int, GameObject> obj in _objList)
		{
			obj.Value.transform.Find("Select").gameObject.SetActive(obj.Key == _selectTitleID);
		}
	}

	private void SelectTitle(UIButton btn)
	{
		// For the Info button, the title id comes from the parent row's name.
		if (btn.gameObject.name.Equals("Info"))
		{
			int id = int.Parse(btn.transform.parent.name);
			PopupTitleNameGetInfo popup = PopupManager.Instance.Show<PopupTitleNameGetInfo>(PopupManager.PopupType.TitleNameGetInfo);
			popup.InitPopup(id);
			return;
		} 

		int titleId = int.Parse(btn.gameObject.name);
		DesignTitle designTitle = TableManager.Instance.GetTitle(titleId);
		// Only obtained titles can be selected. Others show a message and keep the current
		// selection.
		if (!CheckEnableTitle(designTitle))
		{
			// 아직 해당 이름을 획득하지 못했습니다
			InstanceMsg.Instance.AddMsg(50363, InstanceMsg.Position.Top);
			return;
		}

		_selectTitleID = titleId;
		UpdateSelect();
	}

	/// <summary>
	/// 현재 타이틀 표시 가능여부 체크
	/// </summary>
	private bool CheckEnableTitle(DesignTitle designTitle)
	{
		if (designTitle._getType == DesignTitle.GetType.Base)
			return true;
		else if (designTitle._getType == DesignTitle.GetType.Mission)
		{
			Mission mission = Global.Instance.GetInventory().GetMission(designTitle._getValue);
			if (mission != null && mission._isReward == true)
				return true;
		}
		else if (designTitle._getType == DesignTitle.GetType.Union)
		{
			UnionDataParam unionTitle = UnionManager.Instance.GetUnion(designTitle._getValue);
			if (unionTitle != null && unionTitle._isEstablished)
				return true;
		}
		else if (designTitle._getType == DesignTitle.GetType.Collection)
		{
			// 이미 획득했는지
			if (Global.Instance._GameData._collectionRewards.Contains(designTitle._getValue))
				return true;
		}

		return false;
	}
	
	/// <summary>
	/// 리스트 정렬
	/// </summary>
	/// <returns>가장 먼저 나올 순서 int</returns>
	/// <param name="a">A.</param>
	/// <param name="b">B.</param>
	public int SortList(DesignTitle a, DesignTitle b)
	{
		int compare = 0;

		// 새로운 이름이 먼저
		compare = Global.Instance._GameData._newTitleList.Contains(b._id).CompareTo(Global.Instance._GameData._newTitleList.Contains(a._id));
		if (compare != 0)
			return compare;

		// 획득한 이름이 획득하지 못한 이름보다 먼저
		compare = CheckEnableTitle(b).CompareTo(CheckEnableTitle(a));
		if (0 != compare)
			return compare;

		//  오더순
		compare = a._order.CompareTo(b._order);
		if (0 != compare)
			return compare;
		
		return compare;
	}
	
	public override void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("Close"))
		{
			// 새로운 이름 리스트 초기화
			Global.Instance._GameData._newTitleList.Clear();
			WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
			if(worldScene != null) worldScene._globalTop.UpdateTitleNew ();
			OtherWorldScene factionScene = SceneDirector.GetCurScene() as OtherWorldScene;
			if(factionScene != null) factionScene._globalTop.UpdateTitleNew ();

			PopupManager.Instance.Close(this.gameObject);
		}
		else if (btn.gameObject.name.Equals("OK"))
		{
			// 변경하고자 하는 타이틀과 동일
			if (_selectTitleID == Global.Instance._GameData._titleId)
				return;
			WWWTitleChange wwwTitleChange = WebConnector.Instance.Add<WWWTitleChange>();
			wwwTitleChange._inputParam._titleId = _selectTitleID;
			wwwTitleChange.Req();
		}
		else if (btn.gameObject.name.Equals("Icon"))
		{
			if (btn.transform.parent.name.Equals("Next"))
			{
				int page = _curPage + 1;
				// Next wraps from the last page back to page 0, and Before wraps from page 0 to
				// the last page.
				if (page >= _titleList.Count)
					page = 0;
				UpdatePage(page);
			}
			else if (btn.transform.parent.name.Equals("Before"))
			{
				int page = _curPage -1;
				if (page < 0)
					page = _titleList.Count - 1;
				UpdatePage(page);
			}
		}
	}
}
