/*
 * Shows a scrollable PvP ranking board whose rows are recycled by a wrap-content scroll view. Init
 * and recvEnd merge pages of pvpRank2 entries into one list through addList, which drops entries
 * whose name is already listed, sorts the list and reassigns shared ranks. UpdateList fills each
 * recycled row, or turns the slot after the last entry into a footer holding the "more" button.
 * SelectObject requests the next page and greys that button until recvEnd handles the reply.
 * MoveMyRank scrolls so the local player's row comes into view.
 */
using UnityEngine;
using System.Collections.Generic;

public class PvpRankingList : MonoBehaviour
{
	/// <summary>
	/// Values match the integer _type of each PvpObj, so characters (1) sort before monsters (2) in
	/// SortByAvgStatA.
	/// </summary>
	public enum ObjType
	{
		Character = 1,
		Monster = 2,
	};
	private UIScrollView _scrollView;		// 랭킹리스트

	private GameObject _prefab;

	List<pvpRank2> _rankList = new List<pvpRank2>();
	private UIButton _nextBtn;
	/// <summary>
	/// True once a received page had fewer than 20 entries, meaning no further pages are expected;
	/// the more button is then hidden.
	/// </summary>
	private bool _listEmpty = false;
	/// <summary>
	/// When set, the more button is hidden in UpdateList and not re-enabled by recvEnd.
	/// </summary>
	public bool _isLockMore = false;
	/// <summary>
	/// Offset added to each entry's computed _rank when the rank label is drawn.
	/// </summary>
	private int _startRank;
	/// <summary>
	/// The footer row with the more button is offered only while fewer than this many entries are
	/// loaded.
	/// </summary>
	private const int _maxRankCount = 100;

	public void Init(List<pvpRank2> listData, int startRank = 0)
	{
		_rankList.Clear();
		// Reset before addList so that addList can set it again from the size of this first page.
		_listEmpty = false;
		addList(listData);
		_startRank = startRank;
		
		// 프리팹 가져오기
		_prefab = ResManager.GetObject("Prefab/Object/", "Prefab_PvpRankItem");
		// 스크롤뷰
		_scrollView = transform.Find("ScrollView").GetComponent<UIScrollView>();

		SceneDirector.BuildButtonMessage(_prefab, this, "SelectObject");			
		// One slot more than the entries, because the last slot is the footer row.
		Util.SetupWrapContentItem(_scrollView, _prefab, _rankList.Count + 1, new UIWrapContent.OnInitializeItem(UpdateList));
	}

	void UpdateList(GameObject obj, int wrapIndex, int realIndex)
	{
		// realIndex can be negative, so its absolute value is used as the list index.
		int index = Mathf.Abs(realIndex);
		BoxCollider box = obj.GetComponent<BoxCollider>();
		if(null != box)
		{
			box.enabled = true;
		}
		obj.transform.Find("On").gameObject.SetActive(true);
		obj.transform.Find("Off").gameObject.SetActive(false);
		obj.SetActive(true);
		obj.name = index.ToString();

		// Slots past the footer, or any slot while the list is empty, are hidden.
		if(index > _rankList.Count || _rankList.Count == 0)
		{
			obj.SetActive(false);
			return;
		}
		// At index == Count this slot is the footer; its button is cached in _nextBtn for recvEnd
		// and SelectObject.
		if(index == _rankList.Count && _rankList.Count < _maxRankCount)
		{
			if(null != box)
			{
				box.enabled = false;
			}
			obj.transform.Find("On").gameObject.SetActive(false);
			obj.transform.Find("Off").gameObject.SetActive(true);
			_nextBtn = obj.transform.Find("Off").Find("MoreBtn").GetComponent<UIButton>();
			if(_listEmpty || _isLockMore)
			{
				_nextBtn.transform.parent.gameObject.SetActive(false);
			}
			return;
		}
		// Reached when the footer slot comes up with 100 or more entries loaded: the footer shows
		// without its button.
		if(index < 0 || index >= _rankList.Count)
		{
			if(null != box)
			{
				box.enabled = false;
			}
			obj.transform.Find("On").gameObject.SetActive(false);
			obj.transform.Find("Off").gameObject.SetActive(true);
			obj.transform.Find("Off").Find("MoreBtn").gameObject.SetActive(false);
			return;
		}
		pvpRank2 data = _rankList[index];

		Transform root = obj.transform.Find("On");
		UISprite backgroundSprite = root.Find("Background").GetComponent<UISprite>();
		// The local player's own row gets a different frame sprite.
		if(data._userId == Global.Instance._GameData._userId)
		{
			backgroundSprite.spriteName = "character_4_frame";
		}
		else
		{
			backgroundSprite.spriteName = "character_3_frame";
		}
		UILabel RankingLabel = root.Find("RankingLabel").GetComponent<UILabel>();
		UIGrid NameGrid = root.Find("NameGrid").GetComponent<UIGrid>();
		UILabel TitleName = NameGrid.transform.Find("TitleName").GetComponent<UILabel>();
		UILabel Name = NameGrid.transform.Find("Name").GetComponent<UILabel>();
		UILabel Point = root.Find("Point").GetComponent<UILabel>();
		Transform Characters = root.Find("CharacterList");

		RankingLabel.text = string.Format(TableManager.String(58006), _startRank + data._rank);
		DesignTitle titleData = TableManager.Instance.GetTitle(data._titleId);
		if(titleData != null)
		{
			TitleName.gameObject.SetActive(true);
			TitleName.text = TableManager.String(titleData._name);
		}
		else
		{
			TitleName.gameObject.SetActive(false);
		}
		Name.text = data._name;
		NameGrid.Reposition();
		Point.text = string.Format(TableManager.String(58033), data._rankPoint);

		// 대전중 전적이 변경되었을 경우 메인씬에 표시될 정보도 변경
		if(Util.isRankCalcTime(Global.Instance._GameData._curPvpInfo._endTime) == false && 
			data._name.Equals(Global.Instance._GameData._userName) && 
			data._winCount + data._loseCount + data._drawCount > Global.Instance._GameData._curPvpInfo._winCount + Global.Instance._GameData._curPvpInfo._loseCount + Global.Instance._GameData._curPvpInfo._drawCount)
		{
			Global.Instance._GameData._curPvpInfo._winCount = data._winCount;
			Global.Instance._GameData._curPvpInfo._loseCount = data._loseCount;
			Global.Instance._GameData._curPvpInfo._drawCount = data._drawCount;
			Global.Instance._GameData._curPvpInfo._rankPoint = data._rankPoint;
			Global.Instance._GameData._curPvpInfo._rank = data._rank;
			PopupPvp popup = PopupManager.Instance.GetPopupScript<PopupPvp>(PopupManager.PopupType.Pvp);
			if(null != popup)
			{
				popup.updatePvpInfo();
			}
		}

		UIGrid grid = Characters.Find("Grid").GetComponent<UIGrid>();
		// The row is recycled, so cards from its previous entry are removed before new ones are
		// added.
		Util.RemoveChild(grid.transform, true);
		GameObject LocalPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCharacterCard");
		data._objList.Sort(SortByAvgStatA);
		foreach(PvpObj obj1 in data._objList)
		{
			Item item = new Item();
			
			if(obj1._type == (int)ObjType.Character)
			{				
				// Character card id is 100000 + id*100 + grade; for example id 12, grade 3 gives
				// 101203.
				item._designId = (int)(100000 + ((ulong)obj1._characterId * 100 + obj1._characterGrade));
				item._enchantLevel = obj1._characterEnchantLevel;
			}
			else if(obj1._type == (int)ObjType.Monster)
			{
				// Monster card id is 200000 + id; for example id 45 gives 200045.
				item._designId = (int)(200000 + (ulong)obj1._characterId);
				item._enchantLevel = obj1._characterEnchantLevel;
			}
			item._isCondition = true;

			GameObject cardObj= NGUITools.AddChild(grid.gameObject, LocalPrefab);
			ItemCharacterCard card = cardObj.GetComponent<ItemCharacterCard>();
			if(obj1._type == (int)ObjType.Character)
			{
				card.setCard(item, global::BaseCard.CardType.Item_Normal, false, null, obj1._honorVestiture0, obj1._honorVestiture1, obj1._honorVestiture2, obj1._honorVestiture3, obj1._honorVestiture4, obj1._honorVestiture5);
			}
			else
			{
				card.setCard(item, global::BaseCard.CardType.Item_Normal, false, null, 0, 0, 0, 0, 0, 0);
			}
		}
		grid.Reposition();
	}

	void addList(List<pvpRank2> list)
	{
		// A page of fewer than 20 entries is taken to be the last one.
		if(list.Count < 20)
		{
			_listEmpty = true;
		}
		// Incoming entries whose name is already listed are removed from the caller's list itself,
		// so only new names are appended.
		foreach(pvpRank2 data in _rankList)
		{
			foreach(pvpRank2 data2 in new List<pvpRank2>(list))
			{
				if(data._name.Equals(data2._name))
				{
					list.Remove(data2);
					break;
				}
			}
		}

		_rankList.AddRange(list);
		if(_rankList.Count < 1)
		{
			return;
		}

		// Entries with equal points, wins and losses share one rank, and the next group's rank
		// skips by the group's size: points 100, 90, 90, 80 give ranks 1, 2, 2, 4.
		_rankList.Sort(SortByRank);
		int rank = 1;
		List<pvpRank2> shareRankList = new List<pvpRank2>();
		foreach(pvpRank2 data in _rankList)
		{
			if(shareRankList.Count > 0 && shareRankList[0]._rankPoint == data._rankPoint && shareRankList[0]._winCount == data._winCount && shareRankList[0]._loseCount == data._loseCount)
			{
				shareRankList.Add(data);
			}
			else
			{
				// The finished group is ranked before the current entry starts a new group; on the
				// first entry the group is empty, so rank stays 1.
				foreach(pvpRank2 share in shareRankList)
				{
					share._rank = rank;
				}
				rank += shareRankList.Count;
				shareRankList.Clear();
				shareRankList.Add(data);
			}
		}
		// The last group gets no later entry to close it, so it is ranked here.
		if(shareRankList.Count > 0)
		{
			foreach(pvpRank2 share in shareRankList)
			{
				share._rank = rank;
			}
		}
	}

	/// <summary>
	/// Takes the next page; it relies on _nextBtn having been assigned when UpdateList built the
	/// footer row.
	/// </summary>
	public void recvEnd(List<pvpRank2> list)
	{
		if(list.Count < 20)
		{
			_listEmpty = true;
			_nextBtn.transform.parent.gameObject.SetActive(false);
		}
		else if(_isLockMore == false)
		{
			_nextBtn.isEnabled = true;
			UILabel BtnLabel = _nextBtn.transform.Find("Label").GetComponent<UILabel>();
			BtnLabel.color = _nextBtn.isEnabled ? Color.white : Color.gray;
		}

		if(list.Count < 1)
		{
			return;
		}
		// The entry count changes, so the wrap content is resized, again with one extra slot for
		// the footer.
		addList(list);
		Util.UpdateWrapContentItem(_scrollView, _rankList.Count + 1, new UIWrapContent.OnInitializeItem(UpdateList));
	}

	public void SelectObject(UIButton btn)
	{
		// Every button in a row prefab is routed here by BuildButtonMessage in Init; only MoreBtn
		// acts.
		if(btn.gameObject.name.Equals("MoreBtn"))
		{
			// WWW
			WWWGetPvpRank2 www = WebConnector.Instance.Add<WWWGetPvpRank2>();
			www._reqButton = btn;
			www._inputParam._loadedPageNumber = Global.Instance._loadedPageNumberPvp;
			www._inputParam._startRank = 0;
			www._inputParam._endRank = 0;
			www._inputParam._isMyRank = false;
			www.Req();
			// Disabled and greyed while the request is pending; recvEnd enables it again if more
			// pages may follow.
			_nextBtn.isEnabled = false;
			UILabel BtnLabel = _nextBtn.transform.Find("Label").GetComponent<UILabel>();
			BtnLabel.color = _nextBtn.isEnabled ? Color.white : Color.gray;

			return;
		}
	}

	/// <summary>
	/// Orders by rank points descending, then wins descending, then losses ascending.
	/// </summary>
	int SortByRank(pvpRank2 a, pvpRank2 b)
	{
		int ret = b._rankPoint.CompareTo(a._rankPoint);
		if(ret == 0)
		{
			ret = b._winCount.CompareTo(a._winCount);
			if(ret == 0)
			{
				ret = a._loseCount.CompareTo(b._loseCount);
			}
		}
		return ret;
	}

	public bool isEmpty()
	{
		if(_rankList == null)
		{
			return true;
		}
		return _rankList.Count == 0;
	}

	// 내 랭킹으로 이동하기
	public void MoveMyRank()
	{
		// With fewer than 6 rows, no scrolling is done.
		if(_rankList.Count < 6)
		{
			return;
		}

		int index = 0;
		bool isInit = false;
		foreach(pvpRank2 data in _rankList)
		{
			if(data._userId == Global.Instance._GameData._userId)
			{
				isInit = true;
				break;
			}
			index++;
		}

		// No scrolling if the player is among the first three rows or isn't listed.
		if(index < 3 || isInit == false)
		{
			return;
		}
		// For the last row the index is pulled back by two.
		if(index > _rankList.Count - 2)
		{
			index -= 2;
		}

		Vector3 start = _scrollView.transform.localPosition;
		Vector3 end = start;
		// Moves 100 units per row; for example index 10 gives an offset of 800.
		end.y += 100 * (index - 2);
		if(_scrollView.movement == UIScrollView.Movement.Vertical)
		{
			end.x = _scrollView.transform.localPosition.x;
		}
		else if(_scrollView.movement == UIScrollView.Movement.Horizontal)
		{
			end.y = _scrollView.transform.localPosition.y;
		}
		Util.MoveScrollView(_scrollView, start, end, true, true);
	}

	/// <summary>
	/// Orders by type ascending, then by character id descending.
	/// </summary>
	int SortByAvgStatA(PvpObj a, PvpObj b)
	{
		int ret = 0;
		ret = (a._type == b._type) ? 0 : (a._type > b._type) ? 1 : -1;
		if(ret == 0)
		{
			ret = (a._characterId == b._characterId) ? 0 : (a._characterId < b._characterId) ? 1 : -1;
		}
		return ret;
	}
}
