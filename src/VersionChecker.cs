/*
 * Downloads the newest version number and a link, compares that version with the current one, and
 * reports through a callback whether the build is current. Instance creates a persistent object on
 * first use. Initialize starts the download coroutine, and Check stores the callback. If the data
 * has already arrived, Check compares at once; otherwise Update polls every frame until both
 * fields are set and then compares once.
 */
using UnityEngine;
using System.Collections;

public class VersionChecker : MonoBehaviour {
	private static VersionChecker _instance = null;
	public bool _isCheckCall = false;
	public bool _isValid = false;
	public bool _isChecked = false;

	public string _curVersion = "1.0.0";
	public string _maxVersion = string.Empty;
	public string _link = string.Empty;

	public static VersionChecker Instance {
		get {
			if (_instance == null) {
				GameObject go = new GameObject("VersionChecker");
				_instance = go.AddComponent<VersionChecker>();
				DontDestroyOnLoad (go);
			}
			return _instance;
		}
	}

	public void Initialize()
	{
		StartCoroutine ("getVersion");
	}

	IEnumerator getVersion()
	{
		WWW www = new WWW("https://updates.example/projecta/version.php");
		yield return www;
		if (string.IsNullOrEmpty(www.error))
		{
			// The reply is split on commas; a failed request or fewer than two fields leaves both
			// fields empty, so no comparison ever runs.
			string[] strList = www.text.Split(',');
			if (strList.Length >= 2)
			{
				_maxVersion = strList[0];
				_link = strList[1];
			}
		}
		www.Dispose();
	}

	public bool VersionCheck()
	{
		string[] curArray = _curVersion.Split('.');
		// Example: 1.2.3 gives 10203 and 1.3.0 gives 10300, so 1.2.3 counts as older.
		int curVersion = int.Parse(curArray[0]) * 10000 + int.Parse(curArray[1]) * 100 + int.Parse(curArray[2]);
		string[] maxArray = _maxVersion.Split('.');
		int maxVersion = int.Parse(maxArray[0]) * 10000 + int.Parse(maxArray[1]) * 100 + int.Parse(maxArray[2]);
		if(curVersion < maxVersion)
		{
			_isValid = false;
			if (_endcall != null)
			{
				_isChecked = true;
				_endcall(false);
			}	
			return false;
		}
		
		_isValid = true;
		if (_endcall != null)
		{
			_isChecked = true;
			_endcall(true);
		}	
		return true;
	}

	public delegate void callback(bool isValid);
	private callback _endcall;
	public void Check(callback endcall)
	{
		_endcall = endcall;
		_isCheckCall = true;
		if (string.IsNullOrEmpty (_maxVersion) || string.IsNullOrEmpty (_link) == true)
		{
			return;
		}
		else {
			VersionCheck ();
		}
	}

	void Update(){
		if (_isCheckCall == false)
			return;
		if (string.IsNullOrEmpty (_maxVersion) || string.IsNullOrEmpty (_link) == true)
			return;
		if (_endcall == null)
			return;
		if (_isChecked == true)
			return;
		VersionCheck ();
	}
}
