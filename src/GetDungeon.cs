/*
 * Reloads the user's dungeon list and refreshes the UI that shows it. On success Ack stores the
 * list in the inventory first. It then updates the world scene's top info and dungeon state if the
 * World scene is current, and refreshes an open dungeon popup for the dungeon it shows. The UI
 * steps read inventory data, so they must come after the store.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using LitJson;
public class GetDungeonParamInput : WWWParamInput
{
}

public class GetDungeonParamOutput : WWWParamOutput
{
	public List<GetDungeonPramOutPutData>	_listData = new List<GetDungeonPramOutPutData>();
}

[Serializable]
public class GetDungeonPramOutPutData
{
	public long			_idx;
	public int			_dungeonId;
	public short		_extend;
	public long			_monSlot1;
	public long			_monSlot2;
	public long			_monSlot3;
	public long			_charSlot1;
	public short		_expeditionCount;
	public int			_reservesRemain;
	public int			_reservesLimit;
}

public class WWWGetDungeon : WWWData 
{
	string _baseURL = "content/world/getDungeon/";
	public GetDungeonParamInput _inputParam = new GetDungeonParamInput();
	public GetDungeonParamOutput _outputParam = new GetDungeonParamOutput();

	public WWWGetDungeon()
	{
	}

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		
		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam,new WebConnector.WebResult( Ack));
		base.Req ();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<GetDungeonParamOutput>(response);
		
		if(_outputParam._result != WWWData.STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance._GameData._inventory.setDungeonListData(_outputParam._listData);
		WorldScene scene = SceneDirector.GetCurScene() as WorldScene;
		WorldManager worldManager = null;
		if(scene != null)
		{
			scene.UpdateTopInfo();
			worldManager = scene.GetWorldManager();
		}
		// worldManager stays null outside the World scene or when the scene returns none.
		if(worldManager != null)
		{
			worldManager.UpdateWorldDungeonState();
		}

		PopupDungeon popup = PopupManager.Instance.GetPopupScript<PopupDungeon>(PopupManager.PopupType.Dungeon);
		if( null != popup)
		{
			// The loop stops at the first inventory dungeon the popup reports as its own, so at
			// most one update runs.
			foreach(Dungeon dungeon in Global.Instance.GetInventory().getDungeonList())
			{
				if(popup.CompareDungeonIdx(dungeon._idx))
				{
					popup.UpdateDungeonInfo(dungeon._idx);
					break;
				}
			}
		}
		
		return _outputParam;
	}
}
