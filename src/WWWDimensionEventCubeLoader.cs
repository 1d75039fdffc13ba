/*
 * Loads event dimension cube data: Init clears the load list, adds one WWWGetDimensionEventCube
 * request as a component and starts the base loader.
 */
using UnityEngine;

public class WWWDimensionEventCubeLoader : WWWLoader {

    public WWWDimensionEventCubeLoader()
    {
    }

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
		_LoadDataList.Add(gameObject.AddComponent<WWWGetDimensionEventCube>());
	}
}
