using UnityEngine;

/// <summary>
/// Loader for the other-world scene: the tiles, guard post and city of the world being entered,
/// its fortresses, then its town (lord, registration, trade center) and its fallen characters' wait times.
/// </summary>
public class WWWOtherWorldLoader : WWWLoader {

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
		_LoadDataList.Add(gameObject.AddComponent<WWWGetTile>());
		_LoadDataList.Add(gameObject.AddComponent<WWWGetFortress>());
		_LoadDataList.Add(gameObject.AddComponent<WWWGetOtherTown>());
		_LoadDataList.Add(gameObject.AddComponent<WWWGetWaitBattleTime>());
	}
}
