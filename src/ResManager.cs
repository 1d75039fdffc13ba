using UnityEngine;
using System.Collections.Generic;
using Spine.Unity;

/// <summary>
/// Loads the game's resources by folder and name ("Popup/" + "Prefab_Popup_Mail") from Resources
/// and keeps what it loaded until the next unload. Prefabs come back as templates: callers copy
/// them (NGUITools.AddChild) and never change the template itself.
/// </summary>
public class ResManager : MonoBehaviour
{
	/// <summary>
	/// An unload waits this long, so a popup opened meanwhile can cancel it.
	/// </summary>
	const float UNLOAD_DELAY = 1f;

	private static ResManager _instance = null;
	public static ResManager Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("ResManager");
				_instance = go.AddComponent<ResManager>();
				DontDestroyOnLoad(go);
			}
			return _instance;
		}
	}

	Dictionary<string, Object> _cacheList = new Dictionary<string, Object>();

	/// <summary>
	/// isCache false loads without keeping the result.
	/// </summary>
	static T Load<T>(string folder, string name, bool isCache = true) where T : Object
	{
		string path = folder + name;
		Object obj = null;
		if (Instance._cacheList.TryGetValue(path + typeof(T).Name, out obj))
			return obj as T;

		T result = Resources.Load<T>(path);
		if (isCache && result != null)
			Instance._cacheList.Add(path + typeof(T).Name, result);
		return result;
	}

	public static GameObject GetObject(string folder, string name, bool isCache = true)
	{
		return Load<GameObject>(folder, name, isCache);
	}

	/// <summary>
	/// A copy of the prefab that belongs to the caller.
	/// </summary>
	public static GameObject GetObject_Inst(string folder, string name)
	{
		return Instantiate(GetObject(folder, name));
	}

	public static UIAtlas GetAtlas(string folder, string name)
	{
		return Load<UIAtlas>(folder, name);
	}

	public static TextAsset GetText(string folder, string name)
	{
		return Load<TextAsset>(folder, name);
	}

	public static Texture2D GetTexture2D(string folder, string name)
	{
		return Load<Texture2D>(folder, name);
	}

	public static AnimationClip GetAnimationClip(string folder, string name)
	{
		return Load<AnimationClip>(folder, name);
	}

	public static SkeletonDataAsset GetSkeletonDataAsset(string folder, string name)
	{
		return Load<SkeletonDataAsset>(folder, name);
	}

	/// <summary>
	/// An image already downloaded this run (see DownLoadTexture), or null.
	/// </summary>
	public static Texture2D GetDownloadTexture(string url)
	{
		return DataContainer.Instance.GetData(url) as Texture2D;
	}

	/// <summary>
	/// Drops what is kept and lets the engine free unused assets, after UNLOAD_DELAY.
	/// </summary>
	public static void UnloadUnusedAssets()
	{
		Instance.CancelInvoke("Unload");
		Instance.Invoke("Unload", UNLOAD_DELAY);
	}

	public void CancelUnloadUnusedAssets()
	{
		CancelInvoke("Unload");
	}

	void Unload()
	{
		_cacheList.Clear();
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Drops what was loaded from one folder (e.g. the design tables once they are read).
	/// </summary>
	public void ClearAssetBundle(string folder)
	{
		List<string> keys = new List<string>(_cacheList.Keys);
		foreach (string key in keys)
		{
			if (key.StartsWith(folder))
				_cacheList.Remove(key);
		}
	}
}
