/*
 * Sends a lord level-up for the current user and, on success, applies the returned items and lord
 * data locally. Ack replaces the lord data held on the other-town parameters and refreshes the
 * lord, city, battle and boss popups that are open. It then updates the money display and reports
 * the new level as union progress for this lord.
 */
using UnityEngine;
using System.Collections.Generic;
#region InputParam
//load
public class UpgradeLordLevelParamInput : WWWParamInput {
	public int _worldId;
	public int _cityId;
	public long _lordIdx;
	public int _lordId;
	public short _lordLevel;
}
#endregion

#region OutputParam
public class UpgradeLordLevelParamOutput : WWWParamOutput {
	public int _worldId;
	public int _cityId;
	public long _lordIdx;
	public int _lordId;
	public List<Item> _itemList = new List<Item>();
	public LordData _data = new LordData();
}
#endregion

public class WWWUpgradeLordLevel : WWWData{
	string _baseURL = "content/otherworld/upgradeLordLevel/";
	public UpgradeLordLevelParamInput _inputParam = new UpgradeLordLevelParamInput();
	public UpgradeLordLevelParamOutput _outputParam = new UpgradeLordLevelParamOutput();
	public WWWUpgradeLordLevel()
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
		this._outputParam = JsonUtility.FromJson<UpgradeLordLevelParamOutput>(response);
		
		// A failed result is logged and returned before items or lord data change.
		if (this._outputParam._result != STATE.STATE_SUCCESS) {
			Log.Error("response content error");
			return this._outputParam;
		}	
		Global.Instance._GameData._inventory.changeItemListData(this._outputParam._itemList);
		// The whole LordData object from the response replaces the stored one, so later reads of
		// _lordData see the returned level and stats.
		Global.Instance.GetInventory().GetOtherTownParam()._lordData = this._outputParam._data;
		
		PopupLordLVUP LVUp_Popup = PopupManager.Instance.GetPopupScript<PopupLordLVUP>(PopupManager.PopupType.LordLVUP);
		if (null != LVUp_Popup){
			LVUp_Popup.UpdateStat();
			LVUp_Popup.UpdateLevel();
		}
		
		PopupLordInfo LordInfo_Popup = PopupManager.Instance.GetPopupScript<PopupLordInfo>(PopupManager.PopupType.LordInfo);
		if (null != LordInfo_Popup){
			LordInfo_Popup.UpdateLord();
		}
		
		// The city's _popupbackPrefab string is turned into a PopupType. A result of None skips
		// the town popup refresh; otherwise the popup of that type is refreshed if it is open.
		DesignCity citydata = TableManager.Instance.getCity(this._outputParam._cityId);
		PopupManager.PopupType popupType = Util.FindEnumValue<PopupManager.PopupType>(citydata._popupbackPrefab);
		if (popupType != PopupManager.PopupType.None)
		{
			PopupOtherWorldTown OtherWorldTown_Popup = PopupManager.Instance.GetPopupScript<PopupOtherWorldTown>(popupType);
			if (null != OtherWorldTown_Popup)
				OtherWorldTown_Popup.UpdateInfo();			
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
		
		SceneDirector.Instance.UpdateMoneyInfo();		
		// Sends the lord id and the level from the returned lord data through SendFixProgressCount
		// for the LevelUp_Lord condition, after all popups are refreshed.
		UnionManager.Instance.SendFixProgressCount(DesignUnion.Condition.LevelUp_Lord, this._outputParam._lordId, this._outputParam._data._level);		
		return this._outputParam;
	}
}
