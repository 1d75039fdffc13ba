/*
 * Draws the character offered in one pub slot. On success it removes that slot and adds the drawn
 * characters to the inventory and collection. It replaces items, currencies and action point with
 * the server's values and shows the drawn characters in a popup. The analytics event is logged
 * first, from the honor level computed from the current honor point.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GachaPubCharacterParamInput : WWWParamInput
{
	public byte _slot;
}
public class GachaPubCharacterParamOutput : WWWParamOutput
{
	public byte _slot;
	public long _gold;
	public int _cash;
    public int _eventCash;
	public short _actionPoint;
	public List<GachaCharacterParamOutputData> _listData = new List<GachaCharacterParamOutputData>();
	public List<Item> _itemList = new List<Item>();
}

public class WWWGachaPubCharacter : WWWData
{
	string _baseURL = "content/character/gachaPubCharacter/";
	
	public GachaPubCharacterParamInput _inputParam = new GachaPubCharacterParamInput();
	public GachaPubCharacterParamOutput _outputParam = new GachaPubCharacterParamOutput();
	
	public WWWGachaPubCharacter() {}
	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
		base.Req();
	}
	
	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<GachaPubCharacterParamOutput>(response);

		if(_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// Analytics about party level
		DesignHonor _designHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
		AnalyticsIntegration.Instance.LogRetention("pub_gacha", TableManager.String(_designHonor._name) + " " + TableManager.String(_designHonor._subName));

		// The slot comes from the reply, so the pub removed is the one the server processed.
		Global.Instance._GameData._inventory.RemovePub(_outputParam._slot);

		// Collects the new Character objects, typed as BaseObject, for the CharacterGet popup
		// shown at the end.
		List<BaseObject> list_BaseObject = new List<BaseObject>();
		foreach(GachaCharacterParamOutputData iter in _outputParam._listData)
		{
			Character characterData = new Character();
			characterData._idx = iter._idx;
			characterData._designId = iter._characterId;
			characterData._grade = iter._grade;
			characterData._level = iter._level;
			characterData._enchantLevel = iter._enchantLevel;
			// Each drawn character is stored as new; the skill enchant levels in the reply are not
			// copied onto it.
			characterData._isNew = true;
			
			Global.Instance.GetInventory().AddCharacter(characterData);
			CollectionFunc.UpdateCollection(DesignCollection.eCollectType.eCharacter, characterData._designId, characterData._grade, characterData._level, characterData._enchantLevel);

			list_BaseObject.Add(characterData);
		}

		Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);
		Global.Instance._GameData._gold = _outputParam._gold;
		Global.Instance._GameData._cash = _outputParam._cash;
        Global.Instance._GameData._eventCash = _outputParam._eventCash;
		Global.Instance._GameData._actionPoint = _outputParam._actionPoint;

		GameObject _popupPub = PopupManager.Instance.GetPopup(PopupManager.PopupType.Pub);
		if (null != _popupPub)
		{
			PopupPub _popupPubComp = _popupPub.GetComponent<PopupPub>();
			// The pub popup is refreshed only if it is open; its GameObject is fetched and its
			// PopupPub component read directly.
			_popupPubComp.PubUpdate(true);
		}
		
		SceneDirector.Instance.UpdateMoneyInfo();

		// This whole block needs at least one drawn character. With three characters, mission and
		// union progress each get 3, while the achievement gets 1 for the request.
		if(_outputParam._listData.Count > 0)
		{
			WWWMissionProgress.SendProgress(DesignMission.Condition.Character_Get, _outputParam._listData.Count);
            UnionManager.Instance.SendProgress(DesignUnion.Condition.Character_Get, 0, _outputParam._listData.Count);
			GameServicesManager.Instance.ReportAchievement(DesignAchievement.eAchievementType.pub, 1);

			PopupCharacterGet _popupCharacterGet = PopupManager.Instance.Show<PopupCharacterGet>(PopupManager.PopupType.CharacterGet);
			_popupCharacterGet.InitPopup(list_BaseObject);
		}

		return _outputParam;
	}
}
