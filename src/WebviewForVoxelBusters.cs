/*
 * Wraps a native web view in a lazily created singleton so that callers can open, reload, resize
 * and close a page through static methods. Open stores a completion callback and, on first use,
 * adds a WebView to the container object, set to show a spinner while loading, appear when loading
 * finishes and fill the screen; it then loads the URL. While the wrapper is enabled it listens to
 * the WebView events. The callback fires when the view is shown, finishes loading or fails, so it
 * can run more than once per page. Close stops and destroys the view and the wrapper component.
 */
using UnityEngine;
using VoxelBusters.NativePlugins;
using VoxelBusters.NativePlugins.Internal;

public class WebViewForVoxelBusters : MonoBehaviour {
	public static WebViewForVoxelBusters _instance = null;
	public static GameObject _container;
	
	public delegate void LoadCompleteDelegate();
	public LoadCompleteDelegate _loadCompleteDelegate = null;

	private WebView _webView;

	public static WebViewForVoxelBusters Instance
	{
		get
		{
			if(_instance == null)
			{
				_container = new GameObject("WebViewForVoxelBusters");
				_instance = _container.AddComponent(typeof(WebViewForVoxelBusters)) as WebViewForVoxelBusters;
			}
			return _instance;
		}
	}

	public static void Open(string url, LoadCompleteDelegate loadCompleteDelegate)
	{
		Instance.OpenWebView (url, loadCompleteDelegate);
	}
	
	public static void Load(string url)
	{
		Instance.LoadWebView (url);
	}

	public static void Close()
	{
		// Nothing was ever opened, so there is nothing to tear down.
		if(_instance == null)
			return;
		
		//Destroy WebView
		WebView webView = _instance.gameObject.GetComponent<WebView>();
		if(webView!=null) 
		{
			webView.StopLoading();
			webView.Destroy();
		}
		webView = null;

		//Destroy WebViewForVoxelBusters
		UnityEngine.Object.Destroy(_instance);
		// Clearing the field lets the next Instance access build a new container and wrapper.
		_instance = null;
	}

	public static void ChangeWebViewRect(int left, int top, int right, int bottom)
	{
		Instance.SetRect (left, top, right, bottom);
	}

	public void OpenWebView(string url, LoadCompleteDelegate loadCompleteDelegate)
	{
		_loadCompleteDelegate = loadCompleteDelegate;
		_webView = gameObject.GetComponent<WebView>();
		// The view is added and configured only once per wrapper; later calls reuse it and just
		// load the new URL.
		if (_webView == null){
			_webView = gameObject.AddComponent<WebView>();
			_webView.ShowSpinnerOnLoad = true;
			_webView.AutoShowOnLoadFinish = true;
			_webView.SetFullScreenFrame();
		}

		LoadWebView(url);
	}

	public void LoadWebView(string url)
	{
		// Without a view from OpenWebView, Load and ChangeWebViewRect do nothing.
		if(_webView == null)
			return;
		_webView.LoadRequest(url);
	}

	public void SetRect(int left, int top, int right, int bottom)
	{
		if(_webView == null)
			return;
		_webView.Frame = new Rect(left, top, right, bottom);
	}

	/*****************************	WebView		*****************************/
	void OnEnable()
	{
		// The events are static and these handlers don't check which view raised them; removing
		// them in OnDisable stops a destroyed wrapper from being called.
		WebView.DidShowEvent += DidShowEvent;
		WebView.DidHideEvent += DidHideEvent;
		WebView.DidDestroyEvent += DidDestroyEvent;
		WebView.DidStartLoadEvent += DidStartLoadEvent;
		WebView.DidFinishLoadEvent += DidFinishLoadEvent;
		WebView.DidFailLoadWithErrorEvent += DidFailLoadWithErrorEvent;
		WebView.DidFinishEvaluatingJavaScriptEvent	+= DidFinishEvaluatingJavaScriptEvent;
		WebView.DidReceiveMessageEvent				+= DidReceiveMessageEvent;
	}	

	void OnDisable()
	{
		WebView.DidShowEvent -= DidShowEvent;
		WebView.DidHideEvent -= DidHideEvent;
		WebView.DidDestroyEvent -= DidDestroyEvent;
		WebView.DidStartLoadEvent -= DidStartLoadEvent;
		WebView.DidFinishLoadEvent -= DidFinishLoadEvent;
		WebView.DidFailLoadWithErrorEvent -= DidFailLoadWithErrorEvent;
		WebView.DidFinishEvaluatingJavaScriptEvent	-= DidFinishEvaluatingJavaScriptEvent;
		WebView.DidReceiveMessageEvent				-= DidReceiveMessageEvent;
	}

	void DidShowEvent(WebView webview)
	{
		if(_loadCompleteDelegate != null) _loadCompleteDelegate();
	}

	void DidHideEvent(WebView webview)
	{
	}
	
	void DidDestroyEvent(WebView webview)
	{
	}
	
	void DidStartLoadEvent(WebView webview)
	{
	}
	
	void DidFinishLoadEvent(WebView webview)
	{
		if(_loadCompleteDelegate != null) _loadCompleteDelegate();
	}
	
	void DidFailLoadWithErrorEvent(WebView webview, string error)
	{
		Debug.Log("DidFailLoadWithErrorEvent " + error);
		if(_loadCompleteDelegate != null) _loadCompleteDelegate();
	}
	
	void DidFinishEvaluatingJavaScriptEvent(WebView webview, string result)
	{
	}
	
	void DidReceiveMessageEvent(WebView webview, WebViewMessage message)
	{
	}	
}
