/*
 * Loads dimension data with two requests, WWWGetDimension and then WWWGetDimensionFloorList, added
 * as components to a cleared load list before base.Init starts it.
 */
using UnityEngine;

public class WWWDimensionLoader : WWWLoader {

    public WWWDimensionLoader()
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
        _LoadDataList.Add(gameObject.AddComponent<WWWGetDimension>());
		_LoadDataList.Add(gameObject.AddComponent<WWWGetDimensionFloorList>());
    }
}
