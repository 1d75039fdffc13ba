/*
 * Draws the characters from several pub slots in one request. On success it closes the draw
 * presentation popup, logs an analytics event, and removes every slot the server lists. It adds
 * each drawn character to the inventory and collection and replaces items, currencies and action
 * point. It then refreshes an open pub popup and shows the drawn characters in the multi-result
 * popup. The flow follows the single-slot pub draw, but the slots removed come from the reply's
 * list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GachaPubCharacterAllParamInput : WWWParamInput
{
	/// <summary>
	/// Slots to draw from; the reply's own _slotList, not this one, decides which pubs are removed.
	/// </summary>
	public List<byte> _slotList = new List<byte>();
}
public class GachaPubCharacterAllParamOutput : WWWParamOutput
{
	public long _gold;
	public int _cash;
    public int _eventCash;
	public short _actionPoint;
	public List<byte> _slotList = new List<byte>();
	public List<GachaCharacterParamOutputData> _listData = new List<GachaCharacterParamOutputData>();
	public List<Item> _itemList = new List<Item>();
}

public class WWWGachaPubCharacterAll : WWWData
{
	string _baseURL = "content/character/gachaPubCharacterAll/";
	
	public GachaPubCharacterAllParamInput _inputParam = new GachaPubCharacterAllParamInput();
	public GachaPubCharacterAllParamOutput _outputParam = new GachaPubCharacterAllParamOutput();
	
	public WWWGachaPubCharacterAll() {}
	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
		base.Req();
	}
	
	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<GachaPubCharacterAllParamOutput>(response);

		if(_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

        // 뽑기 연출 이미지 선셋
        PopupManager.Instance.Close(PopupManager.PopupType.PubAllGet, Define.PopupAnimation.Close);

		// Analytics about party level
		DesignHonor _designHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
		AnalyticsIntegration.Instance.LogRetention("pub_gacha", TableManager.String(_designHonor._name) + " " + TableManager.String(_designHonor._subName));

		// Each listed slot is removed in turn; an empty list removes none.
		foreach(byte iter in _outputParam._slotList)
		{
			Global.Instance._GameData._inventory.RemovePub(iter);
		}

		// Typed as Character rather than BaseObject because the list is handed to InitPopupPub.
		List<Character> list_BaseObject = new List<Character>();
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
			_popupPubComp.PubUpdate(true);
		}
		
		SceneDirector.Instance.UpdateMoneyInfo();
		
		// Progress counts the characters drawn; for example, five characters give 5. The pub
		// achievement rises by 1 for the whole batch.
		if(_outputParam._listData.Count > 0)
		{
			WWWMissionProgress.SendProgress(DesignMission.Condition.Character_Get, _outputParam._listData.Count);
            UnionManager.Instance.SendProgress(DesignUnion.Condition.Character_Get, 0, _outputParam._listData.Count);
			GameServicesManager.Instance.ReportAchievement(DesignAchievement.eAchievementType.pub, 1);

            PopupCharacter10GachaResultPub _popupCharacter10GachaResultPub = PopupManager.Instance.Show<PopupCharacter10GachaResultPub>(PopupManager.PopupType.Character10GachaResultPub);
            _popupCharacter10GachaResultPub.InitPopupPub(list_BaseObject);
		}
		
		return _outputParam;
	}
}
