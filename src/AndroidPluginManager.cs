/// <summary>
/// State shared with the Android billing bridge.
/// </summary>
public static class AndroidPluginManager
{
	/// <summary>
	/// True from the start of a store purchase until the server has taken its receipt
	/// (WWWBuyItem); while set, the shop popups ignore Buy and Close on mobile.
	/// </summary>
	public static bool _billingLock = false;
}
