/*
 * Shows one of three web pages in an embedded web view, chosen by tabs. InitPopup computes the
 * view rect once from the BG/White sprite and opens the starting tab. ChangeTab, which a tab's Off
 * button also reaches, looks up the link in game config, swaps each tab button's On and Off
 * children and opens the web view with that rect. The Close button stays hidden until
 * LoadComplete, and clicks on it are ignored while it is hidden.
 */
using UnityEngine;

public class PopupWebViewStart : PopupBase
{
	/// <summary>
	/// Member names must match the child names under Buttons, because ChangeTab finds buttons by
	/// ToString and Message maps a button's parent name back to a value. Max only ends the loop.
	/// </summary>
	public enum Tab
	{
		Event = 0,
		News,
		Guide,
		Max
	}

	public Tab		_tab = Tab.Event;

	private Transform	_buttonRoot	= null;
	private int			_posX;
	private int			_posY;
	private int			_sizeX;
	private int			_sizeY;
	private	EndCall		_delegate = null;

	private GameObject	_indicator	= null;
	private GameObject 	_close		= null;

	public void InitPopup(Tab tab, EndCall del = null)
	{
		_delegate			= del;
		_indicator			= transform.Find("Indicator").gameObject;
		_close				= transform.Find("Close").gameObject;

		if(_indicator != null) _indicator.SetActive(true);
		if(_close != null) _close.SetActive(false);

		_buttonRoot = transform.Find("Buttons");

		UISprite whiteBG = transform.Find("BG").Find("White").GetComponent<UISprite>();
		_posX = (int)(Screen.width * 0.5f) - (int)(whiteBG.width * 0.5f) + (int)whiteBG.transform.localPosition.x;
		_posY = (int)(Screen.height * 0.5f) - (int)(whiteBG.height * 0.5f) - (int)whiteBG.transform.localPosition.y;
		_sizeX = whiteBG.width;
		_sizeY = whiteBG.height;

		ChangeTab(tab);
	}

	public void ChangeTab(Tab tab)
	{
		_tab = tab;

		string url = string.Empty;
		if(_tab == Tab.Event)
		{
			url = TableManager.GameConfig("LINK_EVENT");
		}
		else if(_tab == Tab.News)
		{
			url = TableManager.GameConfig("LINK_NOTICE");
		}
		else if(_tab == Tab.Guide)
		{
			url = TableManager.GameConfig("LINK_HELP");
		}

		for(Tab t=Tab.Event; t<Tab.Max; t++)
		{
			_buttonRoot.Find(t.ToString()).Find("On").gameObject.SetActive((t == _tab) ? true : false);
			_buttonRoot.Find(t.ToString()).Find("Off").gameObject.SetActive((t != _tab) ? true : false);
		}

		// Max or an empty config link leaves the page as it is, though the buttons are still
		// switched.
		if(url.Length > 0)
			LoadURL(url);
	}

	private void LoadURL(string url)
	{
		string newURL = url;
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
			if(btn.gameObject.activeInHierarchy == false)
				return;

			if(_delegate != null)
				_delegate();

			WebViewForVoxelBusters.Close();

			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.None);
		}
		else if(btn.gameObject.name.Equals("Off"))
		{
			Tab tab = Util.FindEnumValue<Tab>(btn.transform.parent.name);
			ChangeTab(tab);
		}
	}

	public delegate void EndCall();
}
