/*
 * Enchants a character by consuming one material character. Req stamps the user id and sends. On
 * success, Ack sets the gold and currency totals and raises the base character's enchant level by
 * one locally, because the reply carries no level. It then updates the collection, shows the
 * effect, logs analytics, and refreshes the world view. Last, it reports mission progress, with
 * extra milestone missions at levels 2, 5, 8 and 10.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//-------------------------------------------------------------
public class EnchantCharacterParamInput : WWWParamInput
{
	public long	_baseIdx;
	public long	_materialIdx;
}

//-------------------------------------------------------------
public class EnchantCharacterParamOutput : WWWParamOutput
{
	public long			_gold;
	public List<long>	_currency = new List<long>();
}

//-------------------------------------------------------------
public class WWWEnchantCharacter : WWWData
{
    private string _baseURL = "content/character/enchantCharacter/";
    
	public EnchantCharacterParamInput	_inputParam = new EnchantCharacterParamInput();  
    public EnchantCharacterParamOutput	_outputParam = new EnchantCharacterParamOutput();   

    public override void Req()
    {
		_inputParam._userId = Global.Instance._GameData._userId;
        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, new WebConnector.WebResult(Ack));

        base.Req();
    }

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<EnchantCharacterParamOutput>(response);
		if ( _outputParam._result != STATE.STATE_SUCCESS ) {
			Log.Error("response content error");
			return _outputParam;
		}

		PopupManager.Instance.Close(PopupManager.PopupType.Enchant, Define.PopupAnimation.Close);

		// result setting
		Global.Instance._GameData.gold = _outputParam._gold;
		// Currency index i maps to currency slot i+1. For example, a reply of [300, 7] sets slot 1
		// to 300 and slot 2 to 7, and an empty list changes no currency.
		for ( int i = 0; i < _outputParam._currency.Count; ++i )
			Global.Instance._GameData._currency.SetCurrency(i + 1, _outputParam._currency[i]);

		Character character = Global.Instance.GetInventory().GetCharacterDataOnlyOwner(_inputParam._baseIdx);
		// The level comes from the character held locally, raised by exactly one for this
		// single-material enchant, so it must not be applied twice for the same reply.
		character._enchantLevel++;
		// The collection is updated with the new level, after the increment.
		CollectionFunc.UpdateCollection(DesignCollection.eCollectType.eCharacter, character._designId, character._grade, character._level, character._enchantLevel);

		PopupFXCharacterEnchant popup = PopupManager.Instance.Show<PopupFXCharacterEnchant>(PopupManager.PopupType.FX_CharacterEnchant, Define.PopupAnimation.None, true);
		popup.InitPopup(PopupFXCharacterEnchant.eType.character, _inputParam._baseIdx, _inputParam._materialIdx);

		DesignCharacter data = TableManager.Instance.GetDesignCharacter(character._designId);
		if ( character != null && data != null ) {
			// The analytics event name carries the new level, e.g. character_enchant_3 after going
			// from 2 to 3.
			AnalyticsIntegration.Instance.LogRetention(string.Format("character_enchant_{0}", character._enchantLevel), TableManager.String(data._name));
		}

		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
		if ( worldScene != null ) {
			// 월드 씬 상단 재화 정보
			worldScene.UpdateTopInfo();

            // 타운 UI 정보 업데이트
            WorldManager worldManager = worldScene.GetWorldManager();
            worldManager.UpdateTownState();
        }
		WorldScene.SearchWorldChange(_inputParam._baseIdx);

		// The general enchant mission is sent on every success, before any milestone.
		WWWMissionProgress.SendProgress(DesignMission.Condition.Enchant_Character);

		if ( character != null ) {
			// Milestones need an exact match because each call adds one level; reaching level 3 or
			// 4 sends only the general mission.
			if ( character._enchantLevel == 2 ) {
				WWWMissionProgress.SendProgress(DesignMission.Condition.Enchant_Character_2);
			}
			else if ( character._enchantLevel == 5 ) {
				WWWMissionProgress.SendProgress(DesignMission.Condition.Enchant_Character_5);
			}
			else if ( character._enchantLevel == 8 ) {
				WWWMissionProgress.SendProgress(DesignMission.Condition.Enchant_Character_8);
			}
			else if ( character._enchantLevel == 10 ) {
				WWWMissionProgress.SendProgress(DesignMission.Condition.Enchant_Character_10);
			}
		}

		return _outputParam;
    }
}
