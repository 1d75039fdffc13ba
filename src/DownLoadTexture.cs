using UnityEngine;
using System.Collections;
using System.IO;

/// <summary>
/// Downloads images shown from a URL (banners, promotions, profile photos) onto a UITexture. Each
/// image is kept for the run (DataContainer) and, when asked, in a file under the persistent data
/// folder so later runs load it from there.
/// </summary>
public class DownLoadTexture : MonoBehaviour
{
	private static DownLoadTexture _instance = null;
	public static DownLoadTexture Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("DownLoadTexture");
				_instance = go.AddComponent<DownLoadTexture>();
				DontDestroyOnLoad(go);
			}
			return _instance;
		}
	}

	/// <summary>
	/// Puts the image of url on target once it is downloaded; a failed download leaves target as it
	/// was. isSaveFile also keeps the image in a file.
	/// </summary>
	public void Add(string url, UITexture target, bool isSaveFile = true)
	{
		StartCoroutine(Download(url, target, isSaveFile));
	}

	IEnumerator Download(string url, UITexture target, bool isSaveFile)
	{
		WWW www = new WWW(url);
		yield return www;

		if (string.IsNullOrEmpty(www.error) && www.texture != null)
		{
			DataContainer.Instance.AddData(url, www.texture);
			if (isSaveFile)
			{
				string localUrl;
				GetFullFileUrl(Application.persistentDataPath, url, out localUrl);
				File.WriteAllBytes(localUrl, www.bytes);
			}
			if (target != null)
				target.mainTexture = www.texture;
		}
		www.Dispose();
	}

	/// <summary>
	/// The file kept for url under path (named after the URL's last part); true when it exists.
	/// </summary>
	public bool GetFullFileUrl(string path, string url, out string localUrl)
	{
		localUrl = Path.Combine(path, url.Substring(url.LastIndexOf('/') + 1));
		return File.Exists(localUrl);
	}

	public Texture2D LoadTexture(string localUrl)
	{
		Texture2D tex = new Texture2D(1, 1);
		tex.LoadImage(File.ReadAllBytes(localUrl));
		return tex;
	}
}
