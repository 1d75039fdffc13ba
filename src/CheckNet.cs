using UnityEngine;
using System.Collections;
using System.Diagnostics;

/// <summary>
/// One network check, added by WebConnector.Check: asks the server for its root page and reports
/// whether it answered within the time limit, then removes itself.
/// </summary>
public class CheckNet : MonoBehaviour
{
	public delegate void AvailableCallBack(bool isAvailable);

	public void Check(string url, AvailableCallBack callBack, int timeOut)
	{
		StartCoroutine(Run(url, callBack, timeOut));
	}

	/// <summary>
	/// The limit is in real seconds, since the network runs in real time while frames run on
	/// simulated time.
	/// </summary>
	private IEnumerator Run(string url, AvailableCallBack callBack, int timeOut)
	{
		Stopwatch watch = Stopwatch.StartNew();
		WWW www = new WWW(url);
		while (!www.isDone && watch.Elapsed.TotalSeconds < timeOut)
		{
			yield return null;
		}

		bool isAvailable = www.isDone && string.IsNullOrEmpty(www.error);
		Destroy(this);
		callBack(isAvailable);
	}
}
