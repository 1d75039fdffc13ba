using UnityEngine;

/// <summary>
/// The receiver of the Android billing bridge's results, which the bridge sends by name to the object
/// AndroidPluginManager. SceneDirector.InitIAP makes it before an offer can be bought.
/// </summary>
public class AndroidPluginManager : MonoBehaviour
{
	/// <summary>
	/// True from the start of a store purchase until the server has taken its receipt
	/// (WWWBuyItem) or the store answers it unpaid (OnPurchaseFailed); while set, the shop popups
	/// ignore Buy and Close on mobile.
	/// </summary>
	public static bool _billingLock = false;

	private static AndroidPluginManager _instance = null;

	/// <summary>
	/// Created once and kept across scene loads, under the name the bridge sends to.
	/// </summary>
	public static AndroidPluginManager GetInstance()
	{
		if (_instance == null)
		{
			GameObject obj = new GameObject("AndroidPluginManager");
			_instance = obj.AddComponent<AndroidPluginManager>();
			DontDestroyOnLoad(obj);
		}
		return _instance;
	}

	/// <summary>
	/// The store did not take the payment (failed or cancelled): nothing is granted; the lock is released
	/// and the shop indicator removed, as WWWBuyItem does after a paid one.
	/// </summary>
	public void OnPurchaseFailed(string productId)
	{
		Log.Normal("AndroidPluginManager.OnPurchaseFailed " + productId);
		_billingLock = false;
		WWWData.removeShopIndicator();
	}
}
