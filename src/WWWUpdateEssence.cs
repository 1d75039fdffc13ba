/*
 * Asks the server to update one world's essence for the current user and stores the returned world
 * data in the inventory. When the last scene is "World" and the current scene is a WorldScene, it
 * also refreshes that world's essence state. Before storing, Ack turns the three millisecond
 * timestamps in the response into DateTime values, so code reading the inventory sees converted
 * times.
 */
using UnityEngine;
using System;

#region InputParam
//load
public class UpdateEssenceParamInput : WWWParamInput {
    public long _worldIdx;
    public int _worldId;
}
#endregion

#region OutputParam
public class UpdateEssenceParamOutput : WWWParamOutput {
    public long _worldIdx;
    public int _worldId;
    public GetWorldPramOutPutData _data = new GetWorldPramOutPutData();
}
#endregion

public class WWWUpdateEssence : WWWData
{
	string _baseURL = "content/essence/updateEssence/";
	public UpdateEssenceParamInput _inputParam = new UpdateEssenceParamInput();
	public UpdateEssenceParamOutput _outputParam = new UpdateEssenceParamOutput();
	public WWWUpdateEssence()
	{
	}
	public override void Req()
	{
		this._inputParam._userId = Global.Instance._GameData._userId;
		this._webFormat = WebConnector.getWebFormat(this._baseURL, this._inputParam
			, Ack
			, false
			, 3
			, true            // true, 이 요청을 처리할 때 DataProcess에 처리중이라는 Status를 보낸다.
			, string.Empty);
		base.Req();
	}

	public WWWParamOutput Ack (string response){
		this._outputParam = JsonUtility.FromJson<UpdateEssenceParamOutput>(response);
		
		// A failed result is logged and returned before the inventory or scene is touched.
		if (this._outputParam._result != STATE.STATE_SUCCESS) {
			Log.Error("response content error");
			return this._outputParam;
		}	
		// 기간이 0일때는... 널이랑 다를게 없다.
		this._outputParam._data._findDungeonLimit = 1.0d > this._outputParam._data._findDungeonLimitDouble ? DateTime.MinValue : new System.DateTime(1970, 1, 1).AddMilliseconds(this._outputParam._data._findDungeonLimitDouble);
		this._outputParam._data._findMonsterLimit = 1.0d > this._outputParam._data._findMonsterLimitDouble ? DateTime.MinValue : new System.DateTime(1970, 1, 1).AddMilliseconds(this._outputParam._data._findMonsterLimitDouble);
		this._outputParam._data._findEssenceUpdate = 1.0d > this._outputParam._data._findEssenceUpdateDouble ? DateTime.MinValue : new System.DateTime(1970, 1, 1).AddMilliseconds(this._outputParam._data._findEssenceUpdateDouble);
		
		// Stored after the conversions, so the inventory receives the DateTime fields already
		// filled in.
		Global.Instance.GetInventory().SetWorld(this._outputParam._data);

		// The refresh runs only if both scene checks pass and the world manager exists.
		if (SceneDirector.GetLastScene().Equals("World"))
		{
			WorldScene buf = SceneDirector.GetCurScene() as WorldScene;
            if (null != buf)
            {
                WorldManager worldManager = buf.GetWorldManager();
                if (null != worldManager)
                    worldManager.UpdateWorldEssenceState(this._outputParam._worldId);
            }
        }	

		return this._outputParam;
	}
}
