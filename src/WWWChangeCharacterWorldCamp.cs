/*
 * Moves a character into a world camp on the server and syncs the camp and world records it
 * returns. Ack runs in a fixed order. It converts the camp's time members and stores the camp. It
 * converts the world's millisecond timestamps and stores the world. It then refreshes the camp
 * info popup, closes the camp character picker, removes the character from the fast search list
 * and rebuilds the character info list.
 */
using System;
using LitJson;
using UnityEngine;

public class ChangeCharacterWorldCampParamInput : WWWParamInput
{
	public long _campIdx = 0;
	public int _campId = 0;
	public int _worldId = 0;
	public long _characterIdx = 0;
	public long _worldIdx = 0;
	public int _charId = 0;
}


public class ChangeCharacterWorldCampParamOutput : WWWParamOutput
{
	public long _worldIdx = 0;
	public int _charId = 0;

	public WorldCamp _camp = new WorldCamp();
	public GetWorldPramOutPutData _data = new GetWorldPramOutPutData();
}

public class WWWChangeCharacterWorldCamp : WWWData
{
	private string _baseURL = "content/camp/changeCharacterCamp/";
	
	public ChangeCharacterWorldCampParamInput _inputParam = new ChangeCharacterWorldCampParamInput();
	public ChangeCharacterWorldCampParamOutput _outputParam = new ChangeCharacterWorldCampParamOutput();
	
	public WWWChangeCharacterWorldCamp()
       	{
       	}
	
	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, 
		                                       _inputParam, new WebConnector.WebResult(Ack), false
		                                       );

		base.Req();
	}
	
	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<ChangeCharacterWorldCampParamOutput>(response);

		if( _outputParam._result != WWWData.STATE.STATE_SUCCESS )
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// ToDateTimeMebers runs before SetCampData, so whatever it sets on the camp is already in
		// place when the camp is stored.
		_outputParam._camp.ToDateTimeMebers();
		Global.Instance.GetInventory().SetCampData(_outputParam._camp);

		// Milliseconds since 1970-01-01 become DateTime; values under 1 become DateTime.MinValue,
		// the same rule the other world responses use.
		_outputParam._data._findDungeonLimit = (double)1d > _outputParam._data._findDungeonLimitDouble ? DateTime.MinValue : (new DateTime(1970,1,1)).AddMilliseconds(_outputParam._data._findDungeonLimitDouble);
		_outputParam._data._findMonsterLimit = (double)1d > _outputParam._data._findMonsterLimitDouble ? DateTime.MinValue : (new DateTime(1970,1,1)).AddMilliseconds(_outputParam._data._findMonsterLimitDouble);
		_outputParam._data._findEssenceUpdate = (double)1d > _outputParam._data._findEssenceUpdateDouble ? DateTime.MinValue : (new DateTime(1970,1,1)).AddMilliseconds(_outputParam._data._findEssenceUpdateDouble);

		Global.Instance._GameData._inventory.SetWorld(_outputParam._data);

		PopupCampInfo script = PopupManager.Instance.GetPopupScript<PopupCampInfo>(PopupManager.PopupType.CampInfo);
		if( null != script )
		{
			script.UpdatePopup();
		}

		GameObject popup = PopupManager.Instance.GetPopup(PopupManager.PopupType.CampCharacter);
		if( null != popup )
		{
			PopupManager.Instance.Close(popup);
		}
		
		popup = PopupManager.Instance.GetPopup(PopupManager.PopupType.FastSearch);
		if( null != popup )
		{
			PopupFastSearch script2 = popup.GetComponent<PopupFastSearch>();
			// The character removed from the fast search list is the one named by the response's
			// camp, not by the input parameters.
			script2.RemoveList(_outputParam._camp._characterIdx);
		}
		
		popup = PopupManager.Instance.GetPopup(PopupManager.PopupType.CharacterInfo);
		if( null != popup )
		{
			PopupCharacterInfo popupScript = popup.GetComponent<PopupCharacterInfo>();
			
			// The list is reinitialised before UpdateCharacterInfo(0), so index 0 refers to the
			// rebuilt list.
			popupScript.getCharacterList().initList();
			
			popupScript.UpdateCharacterInfo(0);
		}

		return _outputParam;
	}
}
