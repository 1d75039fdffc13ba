// Stand-in for Voxel Busters Native Plugins' WebView component and WebViewMessage
// (VoxelBusters.NativePlugins). Nothing is drawn: a load request is reported started, finished and
// (with AutoShowOnLoadFinish) shown through the static events; Destroy reports the view hidden and
// destroyed and removes the component.
using System;
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
	public class WebView : MonoBehaviour
	{
		public static event Action<WebView> DidShowEvent;
		public static event Action<WebView> DidHideEvent;
		public static event Action<WebView> DidDestroyEvent;
		public static event Action<WebView> DidStartLoadEvent;
		public static event Action<WebView> DidFinishLoadEvent;
		public static event Action<WebView, string> DidFailLoadWithErrorEvent;
		public static event Action<WebView, string> DidFinishEvaluatingJavaScriptEvent;
		public static event Action<WebView, WebViewMessage> DidReceiveMessageEvent;

		public bool ShowSpinnerOnLoad { get; set; }
		public bool AutoShowOnLoadFinish { get; set; }
		public Rect Frame { get; set; }

		public void SetFullScreenFrame()
		{
			Frame = new Rect(0, 0, Screen.width, Screen.height);
		}

		public void LoadRequest(string url)
		{
			Console.WriteLine("[WebView] LoadRequest " + url);
			if (DidStartLoadEvent != null)
				DidStartLoadEvent(this);
			if (DidFinishLoadEvent != null)
				DidFinishLoadEvent(this);
			if (AutoShowOnLoadFinish && DidShowEvent != null)
				DidShowEvent(this);
		}

		public void StopLoading()
		{
		}

		public void Destroy()
		{
			Console.WriteLine("[WebView] Destroy");
			if (DidHideEvent != null)
				DidHideEvent(this);
			if (DidDestroyEvent != null)
				DidDestroyEvent(this);
			UnityEngine.Object.Destroy(this);
		}
	}

	/// A message the page sends to the game; the stand-in page sends none.
	public class WebViewMessage
	{
	}
}
