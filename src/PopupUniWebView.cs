/// <summary>
/// The web page popup (PopupType.WebView) as the callers name it: PopupWebView, closable from
/// outside.
/// </summary>
public class PopupUniWebView : PopupWebView
{
	/// <summary>
	/// Closes the web view and the popup without running the end callback.
	/// </summary>
	public void Close()
	{
		WebViewForVoxelBusters.Close();
		PopupManager.Instance.Close(gameObject, Define.PopupAnimation.None);
	}
}
