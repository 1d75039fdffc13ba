using UnityEngine;
using System;
using System.Globalization;

/// <summary>
/// Shared helpers: child handling, NGUI list and scroll helpers, colours, bits, random numbers,
/// server times (UTC+9) and the refill of the action points.
/// </summary>
public static class Util
{
	private static System.Random _random = new System.Random();

	/// <summary>
	/// Destroys every child of parent; immediate destroys them at once so a following Reposition
	/// or Find no longer sees them.
	/// </summary>
	public static void RemoveChild(Transform parent, bool immediate = false)
	{
		if (parent == null)
			return;

		for (int i = parent.childCount - 1; i >= 0; --i)
		{
			GameObject child = parent.GetChild(i).gameObject;
			if (immediate)
				UnityEngine.Object.DestroyImmediate(child);
			else
				UnityEngine.Object.Destroy(child);
		}
	}

	public static void RemoveChild(GameObject parent, bool immediate = false)
	{
		if (parent != null)
			RemoveChild(parent.transform, immediate);
	}

	/// <summary>
	/// Sets the active state of each direct child.
	/// </summary>
	public static void ActiveChild(Transform parent, bool active)
	{
		if (parent == null)
			return;

		for (int i = 0; i < parent.childCount; ++i)
			parent.GetChild(i).gameObject.SetActive(active);
	}

	public static void ActiveChild(GameObject parent, bool active)
	{
		if (parent != null)
			ActiveChild(parent.transform, active);
	}

	/// <summary>
	/// Destroys the object if there is one and clears the reference.
	/// </summary>
	public static void SafeDestroy(ref GameObject obj)
	{
		if (obj != null)
		{
			UnityEngine.Object.Destroy(obj);
			obj = null;
		}
	}

	/// <summary>
	/// Colours every widget under parent, the parent included.
	/// </summary>
	public static void setChildColor(Transform parent, Color color)
	{
		if (parent == null)
			return;

		foreach (UIWidget widget in parent.GetComponentsInChildren<UIWidget>(true))
			widget.color = color;
	}

	/// <summary>
	/// A colour from 0-255 components, e.g. GetColor(255, 128, 0) is orange.
	/// </summary>
	public static Color GetColor(float r, float g, float b, float a = 255f)
	{
		return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
	}

	/// <summary>
	/// Angle in degrees from from to to, counted clockwise from the x axis, so that
	/// Quaternion.Euler(0, 0, -angle) turns the x axis towards to.
	/// </summary>
	public static float GetAngleVector2(Vector2 from, Vector2 to)
	{
		Vector2 dir = to - from;
		return Mathf.Atan2(-dir.y, dir.x) * Mathf.Rad2Deg;
	}

	/// <summary>
	/// The enum value whose name is name; the default value (0) when none matches.
	/// </summary>
	public static T FindEnumValue<T>(string name) where T : struct
	{
		foreach (T value in Enum.GetValues(typeof(T)))
		{
			if (value.ToString() == name)
				return value;
		}
		return default(T);
	}

	/// <summary>
	/// An EventDelegate parameter that passes obj as the given type.
	/// </summary>
	public static EventDelegate.Parameter MakeParameter(UnityEngine.Object obj, Type type)
	{
		EventDelegate.Parameter parameter = new EventDelegate.Parameter(obj, string.Empty);
		parameter.expectedType = type;
		return parameter;
	}

	public static bool isBit(byte value, int bit)
	{
		return (value & (1 << bit)) != 0;
	}

	public static byte setBit(byte value, int bit)
	{
		return (byte)(value | (1 << bit));
	}

	/// <summary>
	/// A random number from 0 to max - 1.
	/// </summary>
	public static int Next(int max)
	{
		return _random.Next(max);
	}

	public static string GetVersion()
	{
		return Application.version;
	}

	public static string GetUnityVersion()
	{
		return Application.unityVersion;
	}

	/// <summary>
	/// A screen diagonal of 6.5 inches or more counts as a tablet.
	/// </summary>
	public static bool IsTablet()
	{
		if (Screen.dpi <= 0f)
			return false;

		float width = Screen.width / Screen.dpi;
		float height = Screen.height / Screen.dpi;
		return Mathf.Sqrt(width * width + height * height) >= 6.5f;
	}

	//--------------------------------------------------------------------------
	// NGUI lists and scrolling

	/// <summary>
	/// Rebuilds the rows of the UIWrapContent under scrollView from rowPrefab, one row for each of
	/// the count items, and moves the list back to its start.
	/// </summary>
	public static void SetupWrapContentItem(UIScrollView scrollView, GameObject rowPrefab, int count, UIWrapContent.OnInitializeItem onInitializeItem)
	{
		UIWrapContent wrap = scrollView.GetComponentInChildren<UIWrapContent>(true);
		RemoveChild(wrap.transform, true);

		// The template is often a hidden row, so each copy is switched on.
		for (int i = 0; i < count; ++i)
			NGUITools.AddChild(wrap.gameObject, rowPrefab).SetActive(true);

		SetWrapIndex(wrap, scrollView.movement == UIScrollView.Movement.Vertical, count, onInitializeItem);
		wrap.SortBasedOnScrollMovement();
		scrollView.ResetPosition();
	}

	/// <summary>
	/// Sets a new item count and fills the existing rows again where they stand, so the list keeps
	/// its scroll position.
	/// </summary>
	public static void UpdateWrapContentItem(UIScrollView scrollView, int count, UIWrapContent.OnInitializeItem onInitializeItem)
	{
		UIWrapContent wrap = scrollView.GetComponentInChildren<UIWrapContent>(true);
		bool vertical = scrollView.movement == UIScrollView.Movement.Vertical;
		SetWrapIndex(wrap, vertical, count, onInitializeItem);

		Transform wrapTransform = wrap.transform;
		for (int i = 0; i < wrapTransform.childCount; ++i)
		{
			Transform row = wrapTransform.GetChild(i);
			float pos = vertical ? row.localPosition.y : row.localPosition.x;
			int realIndex = (wrap.itemSize > 0) ? Mathf.RoundToInt(pos / wrap.itemSize) : i;
			onInitializeItem(row.gameObject, i, realIndex);
		}
	}

	/// <summary>
	/// Vertical lists grow downwards, so their real indexes run from 0 to -(count - 1).
	/// </summary>
	private static void SetWrapIndex(UIWrapContent wrap, bool vertical, int count, UIWrapContent.OnInitializeItem onInitializeItem)
	{
		int last = Mathf.Max(0, count - 1);
		wrap.minIndex = vertical ? -last : 0;
		wrap.maxIndex = vertical ? 0 : last;
		wrap.onInitializeItem = onInitializeItem;
	}

	/// <summary>
	/// Scrolls so that target sits in the middle of the panel (its clip centre, along the scroll
	/// direction only).
	/// </summary>
	public static void MoveScrollView(UIScrollView scrollView, Transform target, bool isSpring = false, bool isRestrict = false)
	{
		if (scrollView == null || target == null)
			return;

		UIPanel panel = scrollView.panel;
		Transform panelTransform = panel.transform;
		Vector3 targetPos = ToLocal(panelTransform, target.position);
		Vector2 offset = panel.clipOffset;

		Vector3 move = new Vector3(targetPos.x - offset.x, targetPos.y - offset.y, 0f);
		if (scrollView.movement == UIScrollView.Movement.Vertical)
			move.x = 0f;
		else if (scrollView.movement == UIScrollView.Movement.Horizontal)
			move.y = 0f;

		Vector3 start = panelTransform.localPosition;
		MoveScrollView(scrollView, start, start - move, isSpring, isRestrict);
	}

	/// <summary>
	/// Moves the scroll view from start to end (its local positions), springing there or at once,
	/// and keeps the content inside the panel when isRestrict.
	/// </summary>
	public static void MoveScrollView(UIScrollView scrollView, Vector3 start, Vector3 end, bool isSpring, bool isRestrict)
	{
		if (isSpring)
		{
			SpringPanel spring = SpringPanel.Begin(scrollView.panel.gameObject, end, 8f);
			if (isRestrict)
				spring.onFinished = delegate { scrollView.RestrictWithinBounds(false); };
		}
		else
		{
			scrollView.MoveRelative(end - start);
			if (isRestrict)
				scrollView.RestrictWithinBounds(true);
		}
	}

	/// <summary>
	/// Moves a dragged map so that target sits at its parent's origin (the screen centre);
	/// isSpring slides it there.
	/// </summary>
	public static void MoveScrollItem(ScrollItem scrollItem, Transform target, bool isCenter, bool isSpring)
	{
		if (scrollItem == null || target == null || !isCenter)
			return;

		Transform itemTransform = scrollItem.transform;
		Vector3 targetPos = ToLocal(itemTransform.parent, target.position);
		Vector3 end = itemTransform.localPosition - new Vector3(targetPos.x, targetPos.y, 0f);

		if (isSpring)
			SpringPosition.Begin(scrollItem.gameObject, end, 8f);
		else
			itemTransform.localPosition = end;
	}

	/// <summary>
	/// A world position in space's local coordinates (UI objects are not rotated).
	/// </summary>
	private static Vector3 ToLocal(Transform space, Vector3 position)
	{
		Vector3 scale = space.lossyScale;
		Vector3 pos = position - space.position;
		return new Vector3(scale.x != 0f ? pos.x / scale.x : pos.x, scale.y != 0f ? pos.y / scale.y : pos.y, scale.z != 0f ? pos.z / scale.z : pos.z);
	}

	//--------------------------------------------------------------------------
	// Times. The server counts in Korean time (UTC+9).

	private static DateTime Now()
	{
		return DateTime.UtcNow.AddHours(9);
	}

	/// <summary>
	/// A server time in milliseconds since 1970 as a DateTime; below 1 means no time
	/// (DateTime.MinValue).
	/// </summary>
	public static DateTime gettimeof64bit(double milliseconds)
	{
		if (milliseconds < 1)
			return DateTime.MinValue;

		return new DateTime(1970, 1, 1).AddMilliseconds(milliseconds);
	}

	/// <summary>
	/// The other way round: milliseconds since 1970, 0 for DateTime.MinValue.
	/// </summary>
	public static double gettimeof64bit(DateTime time)
	{
		if (time == DateTime.MinValue)
			return 0;

		return (time - new DateTime(1970, 1, 1)).TotalMilliseconds;
	}

	/// <summary>
	/// The last time at or before time that falls on hour o'clock, e.g. 03:10 with hour 5 gives
	/// 05:00 of the day before.
	/// </summary>
	public static DateTime gettimeoftruncate(DateTime time, int hour)
	{
		DateTime truncate = time.Date.AddHours(hour);
		if (time < truncate && time.Date > DateTime.MinValue)
			truncate = truncate.AddDays(-1);
		return truncate;
	}

	/// <summary>
	/// Week number of the year, weeks starting on Sunday.
	/// </summary>
	public static int getweekofyear(DateTime time)
	{
		return CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(time, CalendarWeekRule.FirstDay, DayOfWeek.Sunday);
	}

	public static int getweekofyear()
	{
		return getweekofyear(Now());
	}

	/// <summary>
	/// Week number where a week starts on changeDay (0 Sunday .. 6 Saturday) at changeTime o'clock.
	/// </summary>
	public static int getweekofyear(DateTime time, int changeTime, int changeDay)
	{
		return getweekofyear(time.AddHours(-changeTime).AddDays(-changeDay));
	}

	public static int getweekofyear(int changeTime, int changeDay)
	{
		return getweekofyear(Now(), changeTime, changeDay);
	}

	public static int getprevweekofyear()
	{
		return getweekofyear(Now().AddDays(-7));
	}

	/// <summary>
	/// Remaining time as hours:minutes:seconds; a passed time shows 00:00:00.
	/// </summary>
	public static string getStrCampRemainTime(TimeSpan remain)
	{
		if (remain < TimeSpan.Zero)
			remain = TimeSpan.Zero;

		return string.Format("{0:00}:{1:00}:{2:00}", (int)remain.TotalHours, remain.Minutes, remain.Seconds);
	}

	/// <summary>
	/// The number of camps the player's honor level allows.
	/// </summary>
	public static int getMaxCampCount()
	{
		return TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint)._maxCamp;
	}

	/// <summary>
	/// The ranking is being calculated once the season has ended.
	/// </summary>
	public static bool isRankCalcTime(DateTime endTime)
	{
		return Now() >= endTime;
	}

	/// <summary>
	/// True, and the fetch time stamped, when the rank was last fetched 10 minutes ago or more;
	/// never while the ranking is calculated.
	/// </summary>
	public static bool isRefreshRankTime(DateTime endTime, ref DateTime getTime)
	{
		DateTime now = Now();
		if (isRankCalcTime(endTime) || (now - getTime).TotalMinutes < 10)
			return false;

		getTime = now;
		return true;
	}

	//--------------------------------------------------------------------------
	// Action points. count gets the points refilled since updateTime and time the refill time
	// the count is counted up to; the result is the time left to the next refill (zero when full).

	private static TimeSpan getRefill(DateTime updateTime, int point, int max, double minutes, out int count, out DateTime time)
	{
		count = 0;
		time = updateTime;
		if (point >= max || minutes <= 0)
			return TimeSpan.Zero;

		DateTime now = Now();
		int passed = (int)Math.Floor((now - updateTime).TotalMinutes / minutes);
		count = Mathf.Clamp(passed, 0, max - point);
		time = updateTime.AddMinutes(count * minutes);
		if (point + count >= max)
			return TimeSpan.Zero;

		return time.AddMinutes(minutes) - now;
	}

	/// <summary>
	/// Pvp tickets: one every RANKING_TICKETTIME minutes up to RANKING_MAXTICKET.
	/// </summary>
	public static TimeSpan getPvpActionPointTime(DateTime updateTime, short point, ref short count, ref DateTime time)
	{
		int max = int.Parse(TableManager.GameConfig("RANKING_MAXTICKET"));
		int minutes = int.Parse(TableManager.GameConfig("RANKING_TICKETTIME"));
		int refill;
		TimeSpan remain = getRefill(updateTime, point, max, minutes, out refill, out time);
		count = (short)refill;
		return remain;
	}

	/// <summary>
	/// Search report tickets: one every EXPLORE_GETREPORT minutes up to EXPLORE_MAXREPORT, both
	/// with the union bonuses.
	/// </summary>
	public static TimeSpan getExploreAPTime(DateTime updateTime, int point, ref int count, ref DateTime time)
	{
		int max = UnionManager.CalcUnionValue(int.Parse(TableManager.GameConfig("EXPLORE_MAXREPORT")), DesignUnionLevel.FunctionType.SearchReport_Ticket_Max);
		int minutes = UnionManager.CalcUnionValue(int.Parse(TableManager.GameConfig("EXPLORE_GETREPORT")), DesignUnionLevel.FunctionType.SearchReport_Ticket_Time);
		return getRefill(updateTime, point, max, minutes, out count, out time);
	}

	/// <summary>
	/// Guild boss try points: one every tryPointTime minutes up to tryPointLimit.
	/// </summary>
	public static TimeSpan getNewBossAPTime(DateTime updateTime, int point, ref int count, ref DateTime time)
	{
		int max = int.Parse(TableManager.GameConfig("tryPointLimit"));
		int minutes = int.Parse(TableManager.GameConfig("tryPointTime"));
		return getRefill(updateTime, point, max, minutes, out count, out time);
	}

	/// <summary>
	/// One point at every full hour after updateTime, up to max.
	/// </summary>
	public static TimeSpan getAPJustHourTime(DateTime updateTime, short point, ref short count, ref DateTime time, int max)
	{
		count = 0;
		time = updateTime;
		if (point >= max)
			return TimeSpan.Zero;

		DateTime now = Now();
		DateTime firstHour = updateTime.Date.AddHours(updateTime.Hour + 1);
		int passed = (now < firstHour) ? 0 : (int)Math.Floor((now - firstHour).TotalHours) + 1;
		count = (short)Mathf.Min(passed, max - point);
		if (count > 0)
			time = firstHour.AddHours(count - 1);
		if (point + count >= max)
			return TimeSpan.Zero;

		return now.Date.AddHours(now.Hour + 1) - now;
	}

	/// <summary>
	/// Auction tickets are filled up again each day at 00:00: when a day has begun since
	/// updateTime, count is the new ticket count (AUCTION_DEFAULTTICKET with the union bonus)
	/// and time that day's start. Returns the time left to the next day.
	/// </summary>
	public static TimeSpan getAuctionActionPointTime(DateTime updateTime, short point, ref short count, ref DateTime time)
	{
		DateTime now = Now();
		int ticket = UnionManager.CalcUnionValue(int.Parse(TableManager.GameConfig("AUCTION_DEFAULTTICKET")), DesignUnionLevel.FunctionType.Auction_Free_Charge, 0);
		if (updateTime < now.Date && point < ticket)
		{
			count = (short)ticket;
			time = now.Date;
		}
		return now.Date.AddDays(1) - now;
	}

	/// <summary>
	/// Trades of the other-world trade center are filled up again each day at 00:00 to the
	/// count its level allows (first supply value of its facility level).
	/// </summary>
	public static void getRemainTradeTime(DateTime updateTime, short remainCount, ref short count, ref DateTime time)
	{
		DateTime now = Now();
		if (updateTime >= now.Date)
			return;

		TradeCenterData tradeCenter = Global.Instance.GetInventory().GetOtherTownParam()._tradeCenterData;
		DesignFacilityLevel level = TableManager.Instance.GetFacilityLevel(tradeCenter._id, tradeCenter._level);
		if (level != null && remainCount < level._supply[0])
		{
			count = (short)level._supply[0];
			time = now.Date;
		}
	}
}
