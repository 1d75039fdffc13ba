/*
 * Raises one skill slot of a character by a level. Req stamps the user id and sends the character
 * index, the slot and the current level. On success, Ack applies the returned item changes and
 * tells the open skill popup the result. It then looks up the skill design at the next level for
 * analytics and the effect popup, reports mission progress, and refreshes the world, town and
 * character views.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//-------------------------------------------------------------
public class EnchantCharacterSkillParamInput : WWWParamInput
{
	public long	_index;
	public int	_skillSlot;
	public int	_skillLevel;
}

//-------------------------------------------------------------
public class EnchantCharacterSkillParamOutput : WWWParamOutput
{
	public int				_skillId;
	public List<Item>		_itemList = new List<Item>();
}

//-------------------------------------------------------------
public class WWWEnchantCharacterSkill : WWWData
{
    private string _baseURL = "content/character/enchantCharacterSkill/";
    
	public EnchantCharacterSkillParamInput	_inputParam = new EnchantCharacterSkillParamInput();  
	public EnchantCharacterSkillParamOutput	_outputParam = new EnchantCharacterSkillParamOutput();   

    public override void Req()
    {
		_inputParam._userId = Global.Instance._GameData._userId;
        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, new WebConnector.WebResult(Ack));

        base.Req();
    }

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<EnchantCharacterSkillParamOutput>(response);
		if ( _outputParam._result != STATE.STATE_SUCCESS ) {
			Log.Error("response content error");
			return _outputParam;
		}

		// DB 갱신
		Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);

		PopupEnchantSkill popup = PopupManager.Instance.GetPopupScript<PopupEnchantSkill>(PopupManager.PopupType.EnchantSkill);
		if ( popup != null ) {
			// The popup is given the level that was sent, not the new level.
			popup.resultCharacter(_inputParam._index, _inputParam._skillSlot, _inputParam._skillLevel);
		}

		// The reply gives only the skill id, so the new level is taken as the sent level plus one.
		// For example, enchanting from level 3 looks up the level-4 skill design.
		DesignSkill newSkillData = TableManager.Instance.GetSkill(_outputParam._skillId, _inputParam._skillLevel + 1);
		Character character = Global.Instance.GetInventory().GetCharacterDataOnlyOwner(_inputParam._index);
		DesignCharacter data = character.getDesignData();
		if ( character != null && data != null && newSkillData != null ) {
			// Analytics is logged only when the character, its design data and the next-level
			// skill design are all found.
			AnalyticsIntegration.Instance.LogRetention(string.Format("character_skill_enchant_{0}", _inputParam._skillLevel + 1), string.Format("{0}, {1}", TableManager.String(data._name), TableManager.String(newSkillData._name)));
		}

		WWWMissionProgress.SendProgress(DesignMission.Condition.Skill_Enchant);

		// 캐릭터 그리기
		WorldScene.SearchWorldChange(_inputParam._index);

		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
		if ( worldScene != null ) {
			// 타운 UI 정보 업데이트
			WorldManager worldManager = worldScene.GetWorldManager();
			worldManager.UpdateTownState();
		}

		// 캐릭터 Info UI 갱신
		SceneDirector.Instance.UpdateCharacterInfo(_inputParam._index);

		// 스킬 인챈트 연출 팝업
		PopupFXSkillEnchant popup2 = PopupManager.Instance.Show<PopupFXSkillEnchant>(PopupManager.PopupType.FX_SkillEnchant);
		// The effect is initialised only when the next-level skill design exists; if it doesn't,
		// the popup is still shown but InitPopup is not called.
		if ( null != popup2 && newSkillData != null ) {
			popup2.InitPopup(newSkillData);
		}

		return _outputParam;
    }
}
