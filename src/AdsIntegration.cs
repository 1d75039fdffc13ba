using UnityEngine;

/// <summary>
/// Plays rewarded video ads through the ad network (AdNetwork). Show reports the result to the
/// caller's ADsMessage: 0 when no ad could be shown, 1 when the ad was watched to the end. The
/// callers send the reward request on any value other than 0 and 2.
/// </summary>
public class AdsIntegration : MonoBehaviour
{
	/// <summary>
	/// The ad placements. The value is the type the server's playAds request takes.
	/// </summary>
	public enum eType
	{
		Free4LimitBoost = 0,
		Free4LimitBoostOver = 1,
		Free4BoostCoin = 2,
		dungeon_event = 3,
		generalstore_refresh_all = 4,
		pub_refresh_1hour = 5,
		monster_catch = 6,
		world_intimacy = 7,
		expedition = 8,
		dungeon_nagotiate = 9,
	}

	public delegate void ADsMessage(int isShow);

	private static AdsIntegration _instance = null;
	private static GameObject _container;
	public static AdsIntegration Instance
	{
		get
		{
			if (_instance == null)
			{
				_container = new GameObject("AdsIntegration");
				DontDestroyOnLoad(_container);
				_instance = _container.AddComponent(typeof(AdsIntegration)) as AdsIntegration;
			}
			return _instance;
		}
	}

	/// <summary>
	/// Called after each server login; ads can be shown from then on.
	/// </summary>
	public void Initialize()
	{
		AdNetwork.Initialize();
	}

	public void Show(eType type, ADsMessage del)
	{
		AdNetwork.Show(type.ToString(), watched => del(watched ? 1 : 0));
	}
}
