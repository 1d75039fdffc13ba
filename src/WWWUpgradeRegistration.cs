/*
 * Sends a registration upgrade in the other world for the current user and, on success, applies
 * the returned items and new level locally. Ack writes the level onto the registration data held
 * on the other-town parameters. It refreshes the city popup chosen from the city table and the
 * registration popups if open, shows the upgrade effect and refreshes the money display.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
#region InputParam
//load
public class UpgradeRegistrationParamInput : WWWParamInput {
	public int _worldId;
	public int _cityId;
	public Int16 _level;
	public long _registrationIdx;
	public int _registrationId;
}
#endregion

#region OutputParam
public class UpgradeRegistrationParamOutput : WWWParamOutput {
	public int _worldId;
	public int _cityId;
	public Int16 _level;
	public long _registrationIdx;
	public int _registrationId;

	public List<Item> _itemList = new List<Item>();
}
#endregion

public class WWWUpgradeRegistration : WWWData{
	string _baseURL = "content/otherworld/upgradeRegistration/";
	public UpgradeRegistrationParamInput _inputParam = new UpgradeRegistrationParamInput();
	public UpgradeRegistrationParamOutput _outputParam = new UpgradeRegistrationParamOutput();
	public WWWUpgradeRegistration()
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
		this._outputParam = JsonUtility.FromJson<UpgradeRegistrationParamOutput>(response);
		
		// A failed result is logged and returned before items or the registration level change.
		if (this._outputParam._result != STATE.STATE_SUCCESS) {
			Log.Error("response content error");
			return this._outputParam;
		}	
		// Only the level is copied onto the existing registration object; the other response
		// fields are not stored here.
		Global.Instance._GameData._inventory.changeItemListData(this._outputParam._itemList);
		CharacterRegistrationData data = Global.Instance.GetInventory().GetOtherTownParam()._registrationData;;
		data._level = this._outputParam._level;
		
		// The city's _popupbackPrefab string names the PopupType, and a result of None skips the
		// town popup refresh.
		DesignCity citydata = TableManager.Instance.getCity(this._outputParam._cityId);
		PopupManager.PopupType popupType = Util.FindEnumValue<PopupManager.PopupType>(citydata._popupbackPrefab);
		if (popupType != PopupManager.PopupType.None)
		{
			PopupOtherWorldTown OtherWorldTown_Popup = PopupManager.Instance.GetPopupScript<PopupOtherWorldTown>(popupType);
			if (null != OtherWorldTown_Popup)
				OtherWorldTown_Popup.UpdateInfo();			
		}
		
		PopupOtherWorldRegistrationUpgrade OtherWorldRegistrationUpgrade_Popup = PopupManager.Instance.GetPopupScript<PopupOtherWorldRegistrationUpgrade>(PopupManager.PopupType.OtherWorldRegistrationUpgrade);
		if (null != OtherWorldRegistrationUpgrade_Popup){
			OtherWorldRegistrationUpgrade_Popup.UpdateInfo();
		}
		
		PopupOtherWorldRegistration OtherWorldRegistration_Popup = PopupManager.Instance.GetPopupScript<PopupOtherWorldRegistration>(PopupManager.PopupType.OtherWorldRegistration);
		if (null != OtherWorldRegistration_Popup){
			OtherWorldRegistration_Popup.UpdateCharacterList();
		}
		
		// Reuses the facility effect popup, initialised with the new registration level; it is
		// shown on every success.
		PopupFXFacilityUpgrade popupFXFacilityUpgrade = PopupManager.Instance.Show<PopupFXFacilityUpgrade>(PopupManager.PopupType.FX_FacilityUpgrade, Define.PopupAnimation.None, false);
        popupFXFacilityUpgrade.InitPopupRegistration(this._outputParam._level);		
		SceneDirector.Instance.UpdateMoneyInfo();		
		return this._outputParam;
	}
}
