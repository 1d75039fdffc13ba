/*
 * Popup for choosing how the friend list is sorted. The chosen order and direction live in static
 * fields, which the Order and IsDesc getters read from Option on first access and the setters
 * write back at once, so Sort works without the popup being open. InitPopup binds an On and an Off
 * object per order to the child named in orderName. Message switches or flips the order and
 * UpdateButton redraws. Closing tells the friends popup to rebuild its list.
 */
using UnityEngine;
using System;

public class PopupFriendsFilter : PopupBase
{
	/// <summary>
	/// Entries match eOrder by position; each names a child transform holding On and Off objects.
	/// </summary>
	public string[] orderName = new string[] { "friendRegistration", "Connection", "Rank" };

	// 정렬순서
	private static eOrder _order = (eOrder)Enum.ToObject(typeof(eOrder), 0);
	public static eOrder Order
	{
		get { Load(); return _order; }
		set { _order = value; Save(); }
	}

	// 오름차순 / 내림차순
	private static bool _isDesc = false;
	public static bool IsDesc
	{
		get { Load(); return _isDesc; }
		set { _isDesc = value; Save(); }
	}

	public class SortData
	{
		public DateTime _registration = DateTime.MinValue;
		public DateTime _connection = DateTime.MinValue;
		public int _honorPoint;
	}

	/// <summary>
	/// The selected field decides, and descending swaps the operands; e.g. honor points 10 against
	/// 20 gives -1 ascending and 1 descending. Any other order value returns 0.
	/// </summary>
	public static int Sort(ref SortData a, ref SortData b)
	{
		int rtn = 0;

		switch (Order)
		{
			case eOrder.registration:
				rtn = IsDesc ? b._registration.CompareTo(a._registration) : a._registration.CompareTo(b._registration);
				break;
			case eOrder.connection:
				rtn = IsDesc ? b._connection.CompareTo(a._connection) : a._connection.CompareTo(b._connection);
				break;
			case eOrder.honorPoint:
				rtn = IsDesc ? b._honorPoint.CompareTo(a._honorPoint) : a._honorPoint.CompareTo(b._honorPoint);
				break;
		}

		return rtn;
	}

	// 로드 완료시점
	private static bool _isLoad = false;
	public static bool IsLoad { get { return _isLoad; } set { _isLoad = value; } }

	// 로드
	private static void Load()
	{
		// Options are read only while IsLoad is false; setting it back to false makes the next
		// getter call read them again.
		if (IsLoad) return;
		IsLoad = true;

		int order = Option.GetOption(Option.OptionType.FriendsFilterOrder, 0);
		_order = (eOrder)Enum.ToObject(typeof(eOrder), order);

		int isDesc = Option.GetOption(Option.OptionType.FriendsFilterDesc, 0);
		// Only a stored 1 means descending; any other value reads as ascending.
		_isDesc = isDesc == 1 ? true : false;
	}

	// 세이브
	private static void Save()
	{
		// GetHashCode of an int-backed enum is its numeric value, so the order is stored as 0, 1
		// or 2.
		Option.SetOption(Option.OptionType.FriendsFilterOrder, _order.GetHashCode());
		Option.SetOption(Option.OptionType.FriendsFilterDesc, _isDesc ? 1 : 0);
	}

	public enum eOrder
	{
		registration,							// 등록순
		connection,								// 최근 접속순
		honorPoint,								// 명예점수 순
		max,
	}
	
	/// <summary>
	/// eOrder.max is 3, giving one slot per sort order.
	/// </summary>
	private GameObject[] _On = new GameObject[eOrder.max.GetHashCode()];
	private UISprite[] _OnArrow = new UISprite[eOrder.max.GetHashCode()];
	
	private GameObject[] _Off = new GameObject[eOrder.max.GetHashCode()];
	private UISprite[] _OffArrow = new UISprite[eOrder.max.GetHashCode()];

	//----------------------------------------------------------------
	public void InitPopup()
	{
		Load();

		// 컨탠츠
		for (int i = 0; i < eOrder.max.GetHashCode(); ++i)
		{
			Transform contents = null;
			contents = transform.Find(string.Format("{0}", orderName[i]));

			int n = i;

			_On[n] = contents.Find("On").gameObject;
			_OnArrow[n] = _On[n].transform.Find("Arrow").GetComponent<UISprite>();
			
			_Off[n] = contents.Find("Off").gameObject;
			_OffArrow[n] = _Off[n].transform.Find("Arrow").GetComponent<UISprite>();
		}

		// 버튼을 업데이트한다.
		UpdateButton();
	}

	public void UpdateButton()
	{
		for (int i = 0; i < eOrder.max.GetHashCode(); ++i)
		{
			int n = i;

			// Only the current order shows its On object; its arrows show "tri" when descending,
			// and every other arrow shows "tri-up".
			bool isOn = i == Order.GetHashCode();
			
			_On[n].SetActive(isOn);
			_Off[n].SetActive(!isOn);

			string spriteName = "tri-up";
			if (i == Order.GetHashCode())
				spriteName = IsDesc ? "tri" : "tri-up";

			_OnArrow[n].spriteName = spriteName;
			_OffArrow[n].spriteName = spriteName;
		}
	}

	public override void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("No")
			|| btn.gameObject.name.Equals("Close"))
		{
			PopupFriends popupScript = PopupManager.Instance.GetPopupScript<PopupFriends>(PopupManager.PopupType.Friends);
			if (null != popupScript)
			{
				popupScript.UpdateFriendList();
			}

			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if (btn.gameObject.name.Equals("On")
			|| btn.gameObject.name.Equals("Off"))
		{
			// The On and Off buttons carry no order of their own; their parent's name, one of
			// orderName, identifies the column.
			string name = btn.transform.parent.name;
			for (int i = 0; i < eOrder.max.GetHashCode(); ++i)
			{
				if (!name.Equals(orderName[i]))
					continue;

				// Picking a new column starts it ascending, and picking the current one flips the
				// direction; each setter saves at once.
				if (i != Order.GetHashCode())
				{
					IsDesc = false;
					Order = (eOrder)Enum.ToObject(typeof(eOrder), i);
				}
				else
				{
					IsDesc = !IsDesc;
					Order = (eOrder)Enum.ToObject(typeof(eOrder), i);
				}
			}

			UpdateButton();
		}
	}
}
