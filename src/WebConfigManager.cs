/*
 * Downloads configuration documents with GET requests, passes each body to Global for parsing, and
 * retries failed downloads. The environment and connect downloads look up their URL in the bundled
 * Config XML by matching the ConfigName attribute against GetConfigString. The partial connect
 * download builds its URL from LoginScene paths instead. Each download runs as a coroutine on the
 * lazily created singleton and finishes through End, which either calls the caller's delegate or
 * restarts the same coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System;
using System.Xml.Serialization;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

public class WebConfigManager : MonoBehaviour
{
	public delegate void ResultDownLoadConfig(bool isResult);

	private static WebConfigManager _instance = null;
	/// <summary>
	/// First access creates a persistent GameObject that carries the component, so no instance has
	/// to be placed in a scene.
	/// </summary>
	public static WebConfigManager Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("WebConfigManager");
				_instance = go.AddComponent<WebConfigManager>();
				DontDestroyOnLoad(go);
			}

			return _instance;
		}
	}

	public enum eType
	{
		Envrionment,
		Connect,
		ParticialConnect
	}

	/// <summary>
	/// _lastType and _failedCount track consecutive failures of one download kind. A failure of a
	/// different kind restarts the count at 1.
	/// </summary>
	private eType _lastType = eType.Envrionment;
	private int _failedCount = 0;
	/// <summary>
	/// A failure is retried while the count is at most 20, so the 21st consecutive failure of the
	/// same kind reports false.
	/// </summary>
	private const int _failedMaxCount = 20;

	/// <summary>
	/// Success calls del(true) right away and does not reset the failure count. Failure updates the
	/// count, then either calls del(false) or starts the matching download coroutine again with the
	/// same URL and delegate, so the caller hears one final result.
	/// </summary>
	private void End(eType type, bool isResult, ResultDownLoadConfig del, string url)
	{
		Debug.Log(string.Format("End() {0} : {1}", type, isResult));
		if (isResult == true)
		{
			del(true);
		}
		else
		{
			if (_lastType != type)
			{
				_failedCount = 1;
			}
			else
			{
				_failedCount += 1;
			}

			_lastType = type;

			Debug.Log(string.Format("End() {0} : {1} / {2}", type, _failedCount, _failedMaxCount));
			if (_failedCount > _failedMaxCount)
			{
				del(false);
			}
			else
			{
				switch (type)
				{
				case eType.Envrionment:
					StartCoroutine(DownLoadEnvironment(url, del));
					break;

				case eType.Connect:
					StartCoroutine(DownLoadConnectConfig(url, del));
					break;

				case eType.ParticialConnect:
					StartCoroutine(DownLoadParticialConnectConfig(url, del));
					break;
				}
			}
		}
	}

	public void GetDownLoadEnvironment(ResultDownLoadConfig del)
	{
		// Scans Root's Config elements for the one whose ConfigName equals GetConfigString and
		// takes its ConfigURL.
		TextAsset asset = ResManager.GetText(string.Empty, "Config");

		XmlDocument document = new XmlDocument();
		document.LoadXml(asset.text);

		XmlNode root = document.SelectSingleNode("/" + "Root");
		XmlNodeList configs = root.ChildNodes;
		XmlNode config0 = configs[0];

		string configString = GetConfigString();
		string url = string.Empty;

		foreach (XmlNode config in configs)
		{
			if (config.LocalName.Equals("Config") == false)
			{
				continue;
			}

			string name = UtilXml.GetAttrVal_S(config, "ConfigName");
			if (name.Equals(configString))
			{
				url = UtilXml.GetAttrVal_S(config, "ConfigURL");
				break;
			}
		}

		// When no Config element matches, no download starts and del is never invoked.
		if (url.Equals(string.Empty) == false)
		{
			Log.Normal(string.Format("Start Download Environment - {0}", url));
			StartCoroutine(DownLoadEnvironment(url, del));
		}
	}

	private IEnumerator DownLoadEnvironment(string url, ResultDownLoadConfig del)
	{
		// After this single yield, GetResponse runs synchronously, so the frame waits until a
		// reply or an error arrives.
		yield return new WaitForEndOfFrame();

		// Sets the process-wide validation callback, which accepts a server certificate only when
		// no SSL policy errors are reported.
		ServicePointManager.ServerCertificateValidationCallback = (object obj, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors) => { return errors == SslPolicyErrors.None; };

		HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
		HttpWebResponse resp = null;
		req.Method = "GET";
		req.Headers["Cache-Control"] = "no-store";

		try
		{
			using (resp = (HttpWebResponse)req.GetResponse())
			using (StreamReader sr = new StreamReader(resp.GetResponseStream()))
			{
				string responseString = sr.ReadToEnd();
				Global.Instance.InitEnvironmentConfig(responseString);
			}

			// This line runs only if InitEnvironmentConfig returns without throwing; a parsing
			// exception is caught below and counts as a failed attempt.
			End(eType.Envrionment, true, del, url);
		}
		catch (System.Net.WebException webE)
		{
			Log.Normal(webE.Message);

			End(eType.Envrionment, false, del, url);
		}
		catch (System.Exception e)
		{
			Log.Normal(e.Message);

			End(eType.Envrionment, false, del, url);
		}
	}

	public void GetDownLoadConnectConfig(ResultDownLoadConfig del)
	{
		TextAsset asset = ResManager.GetText(string.Empty, "Config");

		XmlDocument document = new XmlDocument();
		document.LoadXml(asset.text);

		XmlNode root = document.SelectSingleNode("/" + "Root");
		XmlNodeList configs = root.ChildNodes;
		XmlNode config0 = configs[0];

		string configString = GetConfigString();
		string url = string.Empty;

		foreach (XmlNode config in configs)
		{
			if (config.LocalName.Equals("Config") == false)
			{
				continue;
			}

			string name = UtilXml.GetAttrVal_S(config, "ConfigName");
			if (name.Equals(configString))
			{
				// Same lookup as the environment download, but it reads ConnectConfigURL from the
				// matching element.
				url = UtilXml.GetAttrVal_S(config, "ConnectConfigURL");
				break;
			}
		}

		if (url.Equals(string.Empty) == false)
		{
			Log.Normal(string.Format("Start Download connectConfig - {0}", url));
			StartCoroutine(DownLoadConnectConfig(url, del));
		}
	}

	private IEnumerator DownLoadConnectConfig(string url, ResultDownLoadConfig del)
	{
		yield return new WaitForEndOfFrame();

		ServicePointManager.ServerCertificateValidationCallback = (object obj, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors) => { return errors == SslPolicyErrors.None; };

		HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
		HttpWebResponse resp = null;
		req.Method = "GET";
		req.Headers["Cache-Control"] = "no-store";

		try
		{
			using (resp = (HttpWebResponse)req.GetResponse())
			using (StreamReader sr = new StreamReader(resp.GetResponseStream()))
			{
				string responseString = sr.ReadToEnd();
				Global.Instance.InitConnectConfig(responseString);
			}

			End(eType.Connect, true, del, url);
		}
		catch (System.Net.WebException webE)
		{
			Log.Normal(webE.Message);

			End(eType.Connect, false, del, url);
		}
		catch (System.Exception e)
		{
			Log.Normal(e.Message);

			End(eType.Connect, false, del, url);
		}
	}

	public void GetDownLoadParticialConnectConfig(ResultDownLoadConfig del)
	{
		// The URL is the patch base path, then the platform path, then ConnectConfig.xml, with no
		// lookup in the bundled Config.
		string url = LoginScene.GetPatchBaseDownLoadURL() + LoginScene.GetTargetPlatformDownLoadURL() + "ConnectConfig.xml";

		StartCoroutine(DownLoadParticialConnectConfig(url, del));
	}

	private IEnumerator DownLoadParticialConnectConfig(string url, ResultDownLoadConfig del)
	{
		yield return new WaitForEndOfFrame();

		ServicePointManager.ServerCertificateValidationCallback = (object obj, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors) => { return errors == SslPolicyErrors.None; };

		HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
		HttpWebResponse resp = null;
		req.Method = "GET";
		req.Headers["Cache-Control"] = "no-store";

		try
		{
			using (resp = (HttpWebResponse)req.GetResponse())
			using (StreamReader sr = new StreamReader(resp.GetResponseStream()))
			{
				string responseString = sr.ReadToEnd();
				Global.Instance.InitParticialConnectConfig(responseString);
			}
		}
		catch (System.Net.WebException webE)
		{
			Log.Normal(webE.Message);
		}
		catch (System.Exception e)
		{
			Log.Normal(e.Message);
		}

		// End receives success whether or not the request or InitParticialConnectConfig threw, so
		// this kind never retries and del always gets true.
		End(eType.ParticialConnect, true, del, url);
	}

	private string GetConfigGlobal()
	{
		string retStr = string.Empty;

		retStr = "global_aos";

		return retStr;
	}

	private string GetConfigJapan()
	{
		string retStr = string.Empty;

		retStr = "japan_aos";

		return retStr;
	}

	private string GetConfigKorea()
	{
		string retStr = string.Empty;

		retStr = "aos";

		return retStr;
	}

	/// <summary>
	/// Delegates to GetConfigKorea, so URL lookups match the ConfigName "aos".
	/// </summary>
	public string GetConfigString()
	{
		return GetConfigKorea();
	}
}
