/// <summary>
/// The start web page popup (PopupType.WebView_Start) as the callers name it: PopupWebViewStart,
/// closable from outside.
/// </summary>
public class PopupUniWebViewStart : PopupWebViewStart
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
