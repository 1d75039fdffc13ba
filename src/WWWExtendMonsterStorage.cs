/*
 * Buys more monster storage using the payload types declared with ExtendMonsterStorageParamInput
 * and ExtendMonsterStorageParamOutput. Req sends the user id. Ack logs analytics with the honor
 * title and stores the returned cap and currency balances. It then refreshes the monster popup's
 * count if that popup is open, and reports mission progress.
 */
using System;
using UnityEngine;

public class WWWExtendMonsterStorage : WWWData
{
	string _baseURL = "content/monster/extendMonsterStorage/";

	public ExtendMonsterStorageParamInput _inputParam = new ExtendMonsterStorageParamInput();
	public ExtendMonsterStorageParamOutput _outputParam = new ExtendMonsterStorageParamOutput();

	public WWWExtendMonsterStorage() {}
	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		// Only the URL, input and callback are passed here, unlike the other requests, which also
		// pass flags, a count and an empty string.
		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<ExtendMonsterStorageParamOutput>(response);

		if(_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// Analytics about extending monster inventory
		DesignHonor _designHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
		AnalyticsIntegration.Instance.LogRetention("monster_inventory_extend", TableManager.String(_designHonor._name) + " " + TableManager.String(_designHonor._subName));

		// 결과 값 업데이트
		Global.Instance._GameData._monsterStorageMax = _outputParam._extendStorageCount;
		Global.Instance._GameData._cash = _outputParam._cash;
        Global.Instance._GameData._eventCash = _outputParam._eventCash;

		// UI 갱신 .
		var popup = PopupManager.Instance.GetPopup(PopupManager.PopupType.Monster);
		if( null != popup)
		{
			// Both the popup and its PopupMonster component are null-checked before the count
			// refresh.
			var popupComp = popup.gameObject.GetComponent<PopupMonster>();
			if( null != popupComp)
			{
				popupComp.getMonsterList().UpdateInventoryCount();
			}
		}

		WWWMissionProgress.SendProgress(DesignMission.Condition.Inventory_Monster_Extend, 1);

		return _outputParam;
	}
}
