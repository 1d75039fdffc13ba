/*
 * Buys a character gacha draw and, on success, adds each drawn character to the inventory and
 * collection. It also records the raw results and buy counts, overwrites the currencies, and moves
 * to the Gatcha scene. Two server states are turned into success after their own handling. A
 * not-synced reply shows a message whose button leads to the Shop scene through OnUpdate. A free
 * draw that is not yet available shows a message and closes the confirm popup. Any other failure
 * closes the confirm popup and returns the error unchanged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GachaCharacterParamInput : WWWParamInput
{
    public int _gachaId;
    public bool _isFree;
    public int _gachaChangeId;
}
public class GachaCharacterParamOutput : WWWParamOutput
{
    public int _gachaId;
	public long _gold;
	public int _cash;
    public int _eventCash;
    public bool _isFreeGacha;
    /// <summary>
    /// _buyTime is passed to AddCharacterGachaFreeTime only when _isFreeGacha is set.
    /// </summary>
    public double _buyTime;

    public GetGatchaBuyCountData _getGatchaBuyCountData = new GetGatchaBuyCountData();
    public List<GachaCharacterParamOutputData> _listData = new List<GachaCharacterParamOutputData>();
}



/// <summary>
/// One drawn character as sent by the server. Ack copies only _idx, _characterId, _grade, _level
/// and _enchantLevel onto the new Character. The skill enchant levels, _isNew and _chanceUpState
/// stay on this entry, which Ack keeps in the game data's result list.
/// </summary>
[System.Serializable]
public class GachaCharacterParamOutputData
{
	public long _idx;
	public int _characterId;
	public int _grade;
	public int _level;
	public byte _enchantLevel;
    public byte _skill1EnchantLevel;
    public byte _skill2EnchantLevel;
    public byte _skill3EnchantLevel;
    public byte _skill4EnchantLevel;
    public byte _skill5EnchantLevel;
	public bool _isNew;
    public int _chanceUpState;
}
/// <summary>
/// Serializable so JsonUtility can fill it as a nested value; _strFirstMetTime is kept as the
/// string received.
/// </summary>
[System.Serializable]
public class GachaMonsterParamOutputData
{
	public long _idx;
	public int _monsterId;
	public int _grade;
	public int _level;
	public int _conditionId;
	public byte _enchantLevel;
    public string _strFirstMetTime;
    public byte _skill1EnchantLevel;
    public byte _skill2EnchantLevel;
    public byte _skill3EnchantLevel;
    public byte _skill4EnchantLevel;
    public byte _skill5EnchantLevel;
}
[System.Serializable]
public class GachaItemParamOutputData
{
	public long _idx;
	public int _itemId;
	public long _itemCount;
}

public class WWWGachaCharacter : WWWData
{
	string _baseURL = "content/character/gachaCharacter/";

	public GachaCharacterParamInput _inputParam = new GachaCharacterParamInput();
	public GachaCharacterParamOutput _outputParam = new GachaCharacterParamOutput();

	public WWWGachaCharacter() {}
	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<GachaCharacterParamOutput>(response);

		if( _outputParam._result == STATE.STATE_NOT_SYNC )
		{
			// The result is rewritten to success after the message box, so callers that check
			// _result treat this reply as handled; no game data changes on this path.
			_outputParam._result = STATE.STATE_SUCCESS;
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 60089, OnUpdate);
            return _outputParam;
		}
        else if (_outputParam._result == STATE.STATE_SHOP_FREEGACHA_NOT_YET)
        {
            Log.Normal("response content error - STATE_SHOP_FREEGACHA_NOT_YET");

            // 무료 뽑기 아직 뽑지 않음.
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 53605);

            GameObject _popupMonsterProductConfirm = PopupManager.Instance.GetPopup(PopupManager.PopupType.ShopGatchaConfirm);
            if (null != _popupMonsterProductConfirm)
            {
                PopupManager.Instance.Close(_popupMonsterProductConfirm, Define.PopupAnimation.Close);
            }

            // Same rewrite as above: the message and the closed confirm popup are the whole of the
            // handling.
            _outputParam._result = STATE.STATE_SUCCESS;
            return _outputParam;
        }
		else if(_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			
            // On this path the confirm popup is closed, but the error state is returned as it is.
            GameObject _popupMonsterProductConfirm = PopupManager.Instance.GetPopup(PopupManager.PopupType.ShopGatchaConfirm);
            if (null != _popupMonsterProductConfirm)
            {
                PopupManager.Instance.Close(_popupMonsterProductConfirm, Define.PopupAnimation.Close);
            }

			return _outputParam;
		}

        // 결과 값.
        Global.Instance._GameData._gachaId = _outputParam._gachaId;
        // The list is cleared before the loop so it holds only this draw's results, each stored
        // under its entry's _idx.
        Global.Instance._GameData._gachaResultList.Clear();
    
        // 빈도 검사.
        Global.Instance.GetInventory().SetGachaBuyCount(_outputParam._getGatchaBuyCountData);

		foreach(GachaCharacterParamOutputData iter in _outputParam._listData)
		{
			Character characterData = new Character();
			characterData._idx = iter._idx;
			characterData._designId = iter._characterId;
			characterData._grade = iter._grade;
			characterData._level = iter._level;
			characterData._enchantLevel = iter._enchantLevel;
			// Every drawn character is marked new, whatever the server's _isNew flag says.
			characterData._isNew = true;

			Global.Instance.GetInventory().AddCharacter(characterData);
			CollectionFunc.UpdateCollection(DesignCollection.eCollectType.eCharacter, characterData._designId, characterData._grade, characterData._level, characterData._enchantLevel);
            Global.Instance._GameData._gachaResultList.Add(iter._idx, iter);
		}

		// Server totals replace the local currency values.
		Global.Instance._GameData._gold = _outputParam._gold;
		Global.Instance._GameData._cash = _outputParam._cash;
        Global.Instance._GameData._eventCash = _outputParam._eventCash;

        if( _outputParam._isFreeGacha )
        {
            Global.Instance.GetInventory().AddCharacterGachaFreeTime(_outputParam._gachaId, _outputParam._buyTime);
        }

		PopupShopGatcha _PopupShopGatcha = PopupManager.Instance.GetPopupScript<PopupShopGatcha>(PopupManager.PopupType.ShopGatcha);
		if(_PopupShopGatcha != null)
		{
			_PopupShopGatcha.UpdateMoneyInfo();
            _PopupShopGatcha.UpdateBannerList(false);
		}
		
		SceneDirector.Instance.UpdateMoneyInfo();

        // Mission and union progress advance by the number of characters drawn; for example, a
        // ten-character draw reports 10. An empty list reports nothing.
        if(_outputParam._listData.Count > 0)
        {
            WWWMissionProgress.SendProgress(DesignMission.Condition.Character_Get, _outputParam._listData.Count);
            UnionManager.Instance.SendProgress(DesignUnion.Condition.Character_Get, 0, _outputParam._listData.Count);
        }

        // The scene change comes only after all the state and popup updates above.
        SceneDirector.ChangeScene("Gatcha", SceneDirector.LoadingType.FadeEffect);

		return _outputParam; 
	}

    /// <summary>
    /// Button callback for the not-synced message box: it moves to the Shop scene and closes the
    /// box it was given.
    /// </summary>
    public void OnUpdate(GameObject obj, UIButton btn)
    {
        SceneDirector.ChangeScene("Shop", SceneDirector.LoadingType.Fade);
        MsgBox.Instance.Close (obj);
    }
}
