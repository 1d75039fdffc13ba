using UnityEngine;

/// <summary>
/// Base of every server request. A request is a component (made by WebConnector.Add); the caller
/// fills its input and calls Req(), which builds _webFormat and queues it on the WebConnector.
/// The connector sends the queued requests one at a time, hands each reply to the format's ack and
/// destroys the request once it is answered.
/// </summary>
public class WWWData : MonoBehaviour
{
	/// <summary>
	/// Result codes the server puts in _result. Only STATE_SUCCESS (0) counts as success.
	/// </summary>
	public enum STATE
	{
		STATE_SUCCESS = 0,
		STATE_INVALID_REQUEST_KEY,
		STATE_INVALID_PLATFORM,
		STATE_NOT_SYNC,
		STATE_ALREADY_PLATFORM_INTERGRATION,
		STATE_ALREADY_PLATFORM_INTERGRATION_SELF,
		STATE_USERNAME_EXIST,
		STATE_USERNAME_IMPOSSIBLE,
		STATE_USERNAME_IMPOSSIBLE_LENGTH,
		STATE_USERNAME_PROHIBITION,
		STATE_ADS_SHOP_COUNTPERDAY,
		STATE_AGIT_FACILITY_LIST_UPDATE,
		STATE_AUCTION_ABNORMAL_PAGE,
		STATE_AUCTION_ALREADY_SELL,
		STATE_AUCTION_GOLD_NOT_ENOUGH,
		STATE_AUCTION_MAINTERNANCE,
		STATE_AUCTION_SELL_COUNT_FULL,
		STATE_AUCTION_TIME_LIMIT,
		STATE_BOSSMONSTER_ALREADY_KILL,
		STATE_BOSSMONSTER_CALC_NOT_YET,
		STATE_BOSSMONSTER_TIME_END,
		STATE_DIMENSION_SEASON_NEXT,
		STATE_DIMENSION_SEASON_NOT_EXIST,
		STATE_ESSENCE_DEFENCE_NOT_YET,
		STATE_ESSENCE_UPDATE,
		STATE_EVENT_ALREADY_OCCUPY,
		STATE_EVENT_ESSENCE_ALREADY_REQUEST,
		STATE_EVENT_ESSENCE_DELETED,
		STATE_EVENT_ESSENCE_FULL,
		STATE_EVENT_ESSENCE_REQUEST_FULL,
		STATE_EVENT_NOT_SYNC,
		STATE_EXPEDITION_NOT_MATCH,
		STATE_FRIENDS_MAX_COUNT,
		STATE_FRIENDS_MAX_RECEIVE,
		STATE_FRIENDS_OTHER_MAX_COUNT,
		STATE_GUILD_ALREADY_JOIN,
		STATE_GUILD_JOIN_COOLTIME,
		STATE_GUILD_MEMBER_FULL,
		STATE_GUILD_NAME_EXIST,
		STATE_GUILD_VOTE_PROPOSE_ALREADY,
		STATE_NEWBOSSMONSTER_CALC_NOT_YET,
		STATE_NEWBOSSMONSTER_IS_REWARD,
		STATE_NEWBOSSMONSTER_UPDATE,
		STATE_NEW_ESSENCE_ALREADY_CLOSED,
		STATE_NEW_ESSENCE_DETERMINE,
		STATE_NEW_ESSENCE_IS_FULL,
		STATE_SHOP_BUYLIMIT,
		STATE_SHOP_FREEGACHA_NOT_YET,
		STATE_TIME_INTERVAL_ABNORMAL_STORAGE,
		STATE_TIME_INTERVAL_ABNORMAL_STORAGE_COUNT,
		STATE_TIME_INTERVAL_ABNORMAL_STORAGE_RECV,
	}

	public WebConnector.WebFormat _webFormat;

	/// <summary>
	/// The button that sent this request; it is disabled until the reply is handled, so a second
	/// tap cannot send it twice.
	/// </summary>
	public UIButton _reqButton;

	/// <summary>
	/// Set by the connector once the request is answered or dropped; loaders wait on it.
	/// </summary>
	public bool _isDone = false;

	/// <summary>
	/// Queues the request built by the subclass's Req. A request that checks currency carries the
	/// client's gold and cash, so the server can tell when the two sides are out of sync.
	/// </summary>
	public virtual void Req()
	{
		if (null != _reqButton)
		{
			_reqButton.isEnabled = false;
		}

		if (isCheckCurrency())
		{
			_webFormat._headers["gold"] = Global.Instance._GameData._gold.ToString();
			_webFormat._headers["cash"] = Global.Instance._GameData._cash.ToString();
		}

		WebConnector.Instance.Send(this);
	}

	/// <summary>
	/// Whether the blocking indicator shows while this request is out; by default the flag given
	/// to getWebFormat.
	/// </summary>
	public virtual bool isIndicator()
	{
		return _webFormat._isIndicator;
	}

	/// <summary>
	/// Requests made before the account is loaded, or that set the totals themselves, return false.
	/// </summary>
	protected virtual bool isCheckCurrency()
	{
		return true;
	}

	/// <summary>
	/// Drops a request that will not be sent: it leaves the queue and its component is destroyed.
	/// </summary>
	public void Dispose()
	{
		WebConnector.Instance.Remove(this);
	}

	/// <summary>
	/// Blocks input while a store purchase runs outside the request queue.
	/// </summary>
	public static void createShopIndicator()
	{
		WebConnector.Instance.SetIndicator("ShopIndicator", true, string.Empty);
	}

	public static void removeShopIndicator()
	{
		WebConnector.Instance.SetIndicator("ShopIndicator", false, string.Empty);
	}

	/// <summary>
	/// Blocks input while the network check of PopupCheckNet runs.
	/// </summary>
	public static void createStaticIndicator()
	{
		WebConnector.Instance.SetIndicator("StaticIndicator", true, string.Empty);
	}

	public static void removeStaticIndicator()
	{
		WebConnector.Instance.SetIndicator("StaticIndicator", false, string.Empty);
	}
}
