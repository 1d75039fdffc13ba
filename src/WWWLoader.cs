using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Base of the loaders that fetch a set of requests (e.g. on a scene change). Init sends every
/// request in _LoadDataList and, once all have answered, calls CompletedLoad. When CompletedLoad
/// put new requests in the list, those are sent too and CompletedLoad2 follows their answers.
/// The loader stays in WebConnector._WWWLoader until its load is complete.
/// </summary>
public class WWWLoader : MonoBehaviour
{
	public List<WWWData> _LoadDataList = new List<WWWData>();

	// -1 keeps each request's own retry count.
	private int _retryMaxCount = -1;

	public virtual void Init()
	{
		if (!WebConnector.Instance._WWWLoader.Contains(this))
		{
			WebConnector.Instance._WWWLoader.Add(this);
		}
		StartCoroutine(Load());
	}

	public virtual void AddData()
	{
	}

	public virtual void CompletedLoad()
	{
	}

	public virtual void CompletedLoad2()
	{
	}

	/// <summary>
	/// How often a failed connection of this loader's requests is tried again.
	/// </summary>
	public void setRetryMaxCount(int count)
	{
		_retryMaxCount = count;
	}

	private IEnumerator Load()
	{
		List<WWWData> sentList = new List<WWWData>(_LoadDataList);
		yield return StartCoroutine(SendAll(sentList));
		CompletedLoad();

		List<WWWData> nextList = _LoadDataList.FindAll(data => !sentList.Contains(data));
		if (0 < nextList.Count)
		{
			yield return StartCoroutine(SendAll(nextList));
			CompletedLoad2();
		}

		WebConnector.Instance._WWWLoader.Remove(this);
	}

	private IEnumerator SendAll(List<WWWData> list)
	{
		foreach (WWWData data in list)
		{
			data.Req();
			if (0 <= _retryMaxCount)
			{
				data._webFormat._retryMaxCount = _retryMaxCount;
			}
		}

		while (list.Exists(data => !data._isDone))
		{
			yield return null;
		}
	}
}
