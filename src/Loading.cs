using UnityEngine;

/// <summary>
/// The loading screen (Common/Prefab_Loading) shown during scene changes and long loads; its
/// "Gauge" slider moves on with each finished step. Kept across scene loads.
/// </summary>
public class Loading : MonoBehaviour
{
	private static Loading _instance = null;
	public static Loading Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = NGUITools.AddChild(null, ResManager.GetObject("Common/", "Prefab_Loading"));
				go.name = "Loading";
				_instance = go.AddComponent<Loading>();
				_instance._gauge = go.transform.Find("Gauge").GetComponent<UISlider>();
				DontDestroyOnLoad(go);
				go.SetActive(false);
			}
			return _instance;
		}
	}

	UISlider _gauge;

	public void StartLoading()
	{
		_gauge.value = 0f;
		gameObject.SetActive(true);
	}

	public void EndLoading()
	{
		_gauge.value = 1f;
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Each step moves the gauge half of the way left, as the number of steps is not known ahead.
	/// </summary>
	public static void AddLoadingStep()
	{
		Instance._gauge.value += (1f - Instance._gauge.value) * 0.5f;
	}
}
