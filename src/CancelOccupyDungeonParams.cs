/*
 * Request and response fields for cancelling a dungeon occupation; the response repeats the
 * request's fields and adds a world data block.
 */
using UnityEngine;

public class CancelOccupyDungeonParamInput : WWWParamInput
{
	public long _worldIdx = 0;
	public int _worldId = 0;
	public long _closeAds = 0;
}

public class CancelOccupyDungeonParamOutput : WWWParamOutput
{
	public long _worldIdx = 0;
	public int _worldId = 0;
	public long _closeAds = 0;
	public GetWorldPramOutPutData _data = new GetWorldPramOutPutData ();
}
