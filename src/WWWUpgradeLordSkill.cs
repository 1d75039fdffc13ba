/*
 * Sends a lord skill upgrade for the current user and, on success, applies the returned items and
 * lord data. Ack then refreshes the open lord and battle popups and shows the skill enchant
 * effect. Ack reads _skillSlot and _skillLevel from the request input, so those fields must still
 * hold the values that were sent when the response arrives.
 */
using UnityEngine;
using System.Collections.Generic;
#region InputParam
//load
public class UpgradeLordSkillParamInput : WWWParamInput {
	public int _worldId;
	public int _cityId;
	public long _lordIdx;
	public int _lordId;
	public int _skillSlot;
	public int _skillLevel;
}
#endregion

#region OutputParam
public class UpgradeLordSkillParamOutput : WWWParamOutput {
	public int _worldId;
	public int _cityId;
	public long _lordIdx;
	public int _lordId;
	public List<Item> _itemList = new List<Item>();
	public LordData _data= new LordData();
}
#endregion

public class WWWUpgradeLordSkill : WWWData{
	string _baseURL = "content/otherworld/upgradeLordSkill/";
	public UpgradeLordSkillParamInput _inputParam = new UpgradeLordSkillParamInput();
	public UpgradeLordSkillParamOutput _outputParam = new UpgradeLordSkillParamOutput();
	public WWWUpgradeLordSkill()
	{
	}
	public override void Req() {
		this._inputParam._userId = Global.Instance._GameData._userId;
		this._webFormat = WebConnector.getWebFormat(this._baseURL, this._inputParam
			, Ack, 
			false, 
			3,
			true,           // true, 이 요청을 처리할 때 DataProcess에 처리중이라는 Status를 보낸다.
			string.Empty);
		base.Req();
	}

	public WWWParamOutput Ack (string response){
		this._outputParam = JsonUtility.FromJson<UpgradeLordSkillParamOutput>(response);
		
		// A failed result is logged and returned before items or lord data change.
		if (this._outputParam._result != STATE.STATE_SUCCESS) {
			Log.Error("response content error");
			return this._outputParam;
		}	
		Global.Instance._GameData._inventory.changeItemListData(this._outputParam._itemList);
		Global.Instance.GetInventory().GetOtherTownParam()._lordData = this._outputParam._data;
		
		PopupLoadSkillEnchant LSE_Popup = PopupManager.Instance.GetPopupScript<PopupLoadSkillEnchant>(PopupManager.PopupType.LordSkillEnchant);
		if (null != LSE_Popup){
			// Reselects the slot taken from the request input, not from the response.
			LSE_Popup.selectSkill(this._inputParam._skillSlot);
		}
		
		PopupLordInfo LordInfo_Popup = PopupManager.Instance.GetPopupScript<PopupLordInfo>(PopupManager.PopupType.LordInfo);
		if (null != LordInfo_Popup){
			LordInfo_Popup.UpdateLord();
		}

		PopupOtherWorldBattle Battle_Popup = PopupManager.Instance.GetPopupScript<PopupOtherWorldBattle>(PopupManager.PopupType.OtherWorldBattle);
		if (null != Battle_Popup)
		{
			Battle_Popup.UpdateLordCard();
		}
		
		PopupOtherWorldBattleBoss Battle_Boss_Popup = PopupManager.Instance.GetPopupScript<PopupOtherWorldBattleBoss>(PopupManager.PopupType.OtherWorldBattle_Boss);
		if (null != Battle_Boss_Popup)
		{
			Battle_Boss_Popup.UpdateLordCard();
		}
		
		// The skill id comes from the lord's design data at index _skillSlot, and the skill row is
		// read at one level above the level sent. Example: slot 1 sent at level 3 reads the second
		// entry of _skillList at level 4.
		DesignCharacter data = TableManager.Instance.GetDesignCharacter(this._outputParam._lordId);
		int skilId = data._skillList[this._inputParam._skillSlot];
		DesignSkill skillData = TableManager.Instance.GetSkill(skilId, (_inputParam._skillLevel+1));
				
		// The effect popup is shown in every success case, but it is initialised only when the
		// show returned a popup and the skill row was found.
		PopupFXSkillEnchant popupSkillEnchantFinish = PopupManager.Instance.Show<PopupFXSkillEnchant>(PopupManager.PopupType.FX_SkillEnchant, Define.PopupAnimation.Open, true) ;
		if(null != popupSkillEnchantFinish && skillData != null)
			popupSkillEnchantFinish.InitPopup(skillData);
		
		SceneDirector.Instance.UpdateMoneyInfo();		
		return this._outputParam;
	}
}
