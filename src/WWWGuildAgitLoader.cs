using UnityEngine;

/// <summary>
/// Loader for the guild agit scene: the agit and guild of _curGuildID, then its facilities.
/// </summary>
public class WWWGuildAgitLoader : WWWLoader {

	private void Awake()
	{
		if (!WebConnector.Instance._WWWLoader.Contains(this))
		{
			WebConnector.Instance._WWWLoader.Add(this);
		}
	}

	public override void Init()
	{
		AddData();
		base.Init();
	}

	public override void AddData()
	{
		_LoadDataList.Clear();
		_LoadDataList.Add(gameObject.AddComponent<WWWAgitGet>());
		_LoadDataList.Add(gameObject.AddComponent<WWWAgitFacilityListGet>());
	}
}
