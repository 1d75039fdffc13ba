using UnityEngine;

/// <summary>
/// Popup that shows a single URL in a native web view, positioned over the popup's white
/// background.
/// </summary>
public class PopupWebView : PopupBase
{
	private int		_posX;
	private int		_posY;
	private int		_sizeX;
	private int		_sizeY;
	private EndCall	_delegate = null;

	private GameObject	_indicator	= null;
	private GameObject 	_close		= null;

	public void InitPopup(string url, EndCall del = null)
	{
		string newURL		= url;
		_delegate			= del;
		_indicator			= transform.Find("Indicator").gameObject;
		_close				= transform.Find("Close").gameObject;

		if(_indicator != null) _indicator.SetActive(true);
		// Close stays hidden until the page reports loading complete, so the player cannot leave
		// mid-load.
		if(_close != null) _close.SetActive(false);

		UISprite whiteBG = transform.Find("BG").Find("White").GetComponent<UISprite>();
		// Converts the centred sprite into a top-left screen origin, adding the x offset and
		// subtracting the y offset, since screen y grows downward. For example, screen 1280, width
		// 800 and local x -20 gives 640-400-20 = 220. This
		// assumes sprite units match screen pixels.
		_posX = (int)(Screen.width * 0.5f) - (int)(whiteBG.width * 0.5f) + (int)whiteBG.transform.localPosition.x;
		_posY = (int)(Screen.height * 0.5f) - (int)(whiteBG.height * 0.5f) - (int)whiteBG.transform.localPosition.y;
		_sizeX = whiteBG.width;
		_sizeY = whiteBG.height;

		WebViewForVoxelBusters.Open(newURL, LoadComplete);
		WebViewForVoxelBusters.ChangeWebViewRect(_posX, _posY, _sizeX, _sizeY);
	}

	public void LoadComplete()
	{
		if(_indicator != null) _indicator.SetActive(false);
		if(_close != null) _close.SetActive(true);
	}

	public override void Message(UIButton btn)
	{
		if(btn.gameObject.name.Equals("Close"))
		{
			// Ignores clicks while Close is hidden during loading.
			if(btn.gameObject.activeInHierarchy == false)
				return;

			// The callback runs before the web view and popup are closed.
			if(_delegate != null)
				_delegate();

			WebViewForVoxelBusters.Close();

			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.None);
		}
	}

	

	public delegate void EndCall();
}
