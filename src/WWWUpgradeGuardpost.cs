/*
 * Sends a guard post upgrade in the other world for the current user and applies the result
 * locally. On success Ack replaces item data, stores the returned guard post and runs the union
 * guard post count check. It then refreshes the watch house popups if open, shows the upgrade
 * effect with the new guard post level and refreshes the money display.
 */
using UnityEngine;
using System.Collections.Generic;
#region InputParam
//load
public class UpgradeGuardpostParamInput : WWWParamInput {
	public int _worldId;
	public int _cityId;
	public int _tileId;
	public long _guardpostIdx;
	public int _guardpostId;
	public short _guardpostLevel;
}
#endregion

#region OutputParam
public class UpgradeGuardpostParamOutput : WWWParamOutput{
	public List<Item> _itemList = new List<Item>();
	public GuardpostPramOutPutData _data = new GuardpostPramOutPutData();
}
#endregion

public class WWWUpgradeGuardpost : WWWData{
	string _baseURL = "content/otherworld/UpgradeGuardpost/";
	public UpgradeGuardpostParamInput _inputParam = new UpgradeGuardpostParamInput();
	public UpgradeGuardpostParamOutput _outputParam = new UpgradeGuardpostParamOutput();
	public WWWUpgradeGuardpost()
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

	public WWWParamOutput Ack (string res){
		this._outputParam = JsonUtility.FromJson<UpgradeGuardpostParamOutput>(res);
		
		// A failed result is logged and returned before items or the guard post change.
		if (this._outputParam._result != STATE.STATE_SUCCESS) {
			Log.Error("response content error");
			return this._outputParam;
		}	
		// Item changes and SetGuardPost come before the union check and popup refreshes, so those
		// read the updated inventory.
		Global.Instance._GameData._inventory.changeItemListData(this._outputParam._itemList);
		Global.Instance.GetInventory().SetGuardPost(this._outputParam._data);
		UnionManager.Instance.CheckGuardPostCount();
		PopupWatchHouse watchHousePopup = PopupManager.Instance.GetPopupScript<PopupWatchHouse>(PopupManager.PopupType.WatchHouse);
		if (watchHousePopup != null){
			watchHousePopup.UpdateInfo();
		}
		PopupWatchHouseUpgrade watchHouseUpgradePopup = PopupManager.Instance.GetPopupScript<PopupWatchHouseUpgrade>(PopupManager.PopupType.WatchHouseUpgrade);
		if (watchHouseUpgradePopup != null){
			watchHouseUpgradePopup.UpdateInfo();
		}			
		// The effect popup is shown on every success, reusing the facility upgrade effect with the
		// guard post level from the response.
		PopupFXFacilityUpgrade popupFXFacilityUpgrade = PopupManager.Instance.Show<PopupFXFacilityUpgrade>(PopupManager.PopupType.FX_FacilityUpgrade, Define.PopupAnimation.None, false);
        popupFXFacilityUpgrade.InitPopupWatchHouse(this._outputParam._data._guardpostLevel);		
		SceneDirector.Instance.UpdateMoneyInfo();		
		return this._outputParam;
	}
}
