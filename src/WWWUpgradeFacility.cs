/*
 * Sends a facility upgrade for the current user and, on success, applies the server's items,
 * currencies, action points and town data locally. Ack recalculates town stats after SetTown, runs
 * the union facility check, updates the town scene and any open facility, alchemy and pub popups,
 * and shows the upgrade effect popup. It then refreshes world town state and reports mission
 * progress.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
#region InputParam
//load
public class UpgradeFacilityParamInput : WWWParamInput {
	/// <summary>
	/// The request carries the full town data object rather than separate ids.
	/// </summary>
	public GetTownPramOutPutData _data = new GetTownPramOutPutData();
}
#endregion

#region OutputParam
public class UpgradeFacilityParamOutput : WWWParamOutput {
	public long _gold;
	public int _cash;
    public int _eventCash;
    public Int16 _actionPoint;
	public GetTownPramOutPutData _data = new GetTownPramOutPutData();
	public List<Item> _itemList = new List<Item>();
}
#endregion

public class WWWUpgradeFacility : WWWData{
	string _baseURL = "content/town/upgradeFacility/";
	public UpgradeFacilityParamInput _inputParam = new UpgradeFacilityParamInput();
	public UpgradeFacilityParamOutput _outputParam = new UpgradeFacilityParamOutput();
	public WWWUpgradeFacility()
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
		this._outputParam = JsonUtility.FromJson<UpgradeFacilityParamOutput>(response);
		
		// A failed result is logged and returned before items, currencies or town data change.
		if (this._outputParam._result != STATE.STATE_SUCCESS) {
			Log.Error("response content error");
			return this._outputParam;
		}
		
		// Items, currencies and action points are replaced with the server's values before any
		// popup refresh, so the refreshed views read the new totals.
		Global.Instance._GameData._inventory.changeItemListData(this._outputParam._itemList);

        Global.Instance._GameData._gold = this._outputParam._gold;
        Global.Instance._GameData._cash = this._outputParam._cash;
        Global.Instance._GameData._eventCash = this._outputParam._eventCash;
        Global.Instance._GameData._actionPoint = this._outputParam._actionPoint;

		// Calculation and the union facility check run after SetTown, so they work from the
		// upgraded town data.
		Global.Instance.GetInventory().SetTown(this._outputParam._data);
		PopupTownStatInfo.Calculation();
		
		UnionManager.Instance.CheckFacilitySpecial();

        TownScene townScene = SceneDirector.GetCurScene() as TownScene;
		if (null != townScene){
            townScene.UpdateFacilityList();
        }

		// Each popup below is refreshed only when GetPopupScript finds it; a popup that is not
		// found is skipped.
		PopupFacilityUpgrade upgradePopup = PopupManager.Instance.GetPopupScript<PopupFacilityUpgrade>(PopupManager.PopupType.FacilityUpgrade);
		if (null != upgradePopup){
			upgradePopup.UpdateInformation();
		}
		
		PopupAlchemy alchemyPopup = PopupManager.Instance.GetPopupScript<PopupAlchemy>(PopupManager.PopupType.Alchemy);
		if (null != alchemyPopup){
			alchemyPopup.UpdateInfo();
		}
		
		PopupAlchemyUpgrade alchemyUpgradePopup = PopupManager.Instance.GetPopupScript<PopupAlchemyUpgrade>(PopupManager.PopupType.AlchemyUpgrade);
		if (null != alchemyUpgradePopup){
			alchemyUpgradePopup.UpdateInformation();
		}
		
		PopupPub pubPopup = PopupManager.Instance.GetPopupScript<PopupPub>(PopupManager.PopupType.Pub);
		if (null != pubPopup){
			pubPopup.OnPubLevelUp();
		}
		
		PopupFacility facilityPopup = PopupManager.Instance.GetPopupScript<PopupFacility>(PopupManager.PopupType.Facility);
		if (null != facilityPopup){
			facilityPopup.OnFacilityLevelUp();
		}
		
		PopupFacility2 facilityPopup2 = PopupManager.Instance.GetPopupScript<PopupFacility2>(PopupManager.PopupType.Facility2);
		if (null != facilityPopup2){
			facilityPopup2.OnFacilityLevelUp();
		}
		
		PopupFacilityInfo facilityInfoPopup = PopupManager.Instance.GetPopupScript<PopupFacilityInfo>(PopupManager.PopupType.FacilityInfo);
		if (null != facilityInfoPopup){
			facilityInfoPopup.OnFacilityInfoLevelUp();
		}
		
		SceneDirector.Instance.UpdateMoneyInfo();
        // The effect popup is shown on every success and is initialised with the upgraded town
        // data.
        PopupFXFacilityUpgrade popup = PopupManager.Instance.Show<PopupFXFacilityUpgrade>(PopupManager.PopupType.FX_FacilityUpgrade, Define.PopupAnimation.None, false);
        popup.InitPopup(this._outputParam._data);
		
		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
		if (worldScene != null)
		{
			WorldManager wManager = worldScene.GetWorldManager();
			wManager.UpdateTownState();
		}
		
		// Sends three mission reports: a count of 1 per upgrade, the new level with the true flag,
		// and a further count of 1 only when the new level is exactly 10. Example: going from 9 to
		// 10 sends all three, while going from 10 to 11 sends only the first two.
		WWWMissionProgress.SendProgress(DesignMission.Condition.Facility_Upgrade, 1);
		WWWMissionProgress.SendProgress(DesignMission.Condition.Facility_Upgrade_Level, this._outputParam._data._level, true);
		if (this._outputParam._data._level == 10)
			WWWMissionProgress.SendProgress(DesignMission.Condition.Facility_Upgrade_Up_10, 1);
			
		return this._outputParam;
	}
}
