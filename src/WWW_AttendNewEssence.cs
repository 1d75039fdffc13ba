/*
 * Joins a new essence for the current user and applies the reply to the inventory and the sanctum
 * popups. An essence-update result refreshes the essence and open popups and is turned into
 * STATE_SUCCESS. A plain success also merges the returned items and closes the join popup. Unlike
 * the event essence attend, no user ids are skipped or stored.
 */
using UnityEngine;
using System.Collections.Generic;


public class AttendNewEssenceParamInput : WWWParamInput
{
	public int _worldId;
	public long _newEssenceIdx;
	public int _newEssenceId;
	public int _attendCount;
}

public class AttendNewEssenceParamOutput : WWWParamOutput
{
	public List<Item> _itemList = new List<Item>();
	public NewEssenceData _essenceData = new NewEssenceData();
	public List<NewEssenceUserDetail> _userList = new List<NewEssenceUserDetail>();
}

public class WWWAttendNewEssence : WWWData
{
	private string _baseURL = "content/newEssence/attendNewEssence/";

	public AttendNewEssenceParamInput _inputParam = new AttendNewEssenceParamInput();
	public AttendNewEssenceParamOutput _outputParam = new AttendNewEssenceParamOutput();

	public override void Req()
	{
		this._inputParam._userId = Global.Instance._GameData._userId;
		this._webFormat = WebConnector.getWebFormat(this._baseURL, this._inputParam, new WebConnector.WebResult(Ack), false, 3, true, string.Empty);

		base.Req();
	}


	public WWWParamOutput Ack(string response)
	{
		this._outputParam = JsonUtility.FromJson<AttendNewEssenceParamOutput>(response);

		GameObject popup = PopupManager.Instance.GetPopup(PopupManager.PopupType.SanctumJoin);
		PopupSanctum popupSanctum = PopupManager.Instance.GetPopupScript<PopupSanctum>(PopupManager.PopupType.Sanctum);
		// On an update, message 106505 is shown and the join popup's slider is refreshed instead
		// of the popup being closed. The returned item list is not applied here.
		if (this._outputParam._result == WWWData.STATE.STATE_ESSENCE_UPDATE)
		{
			InstanceMsg.Instance.AddMsg(106505, InstanceMsg.Position.Top, 1.0f);
			Global.Instance.GetInventory().SetNewEssence(this._outputParam._essenceData);

			if ( null != popupSanctum )
				popupSanctum.UpdateSanctumInfo(this._outputParam._userList);

			// The join popup object is only used when it is open.
			PopupSanctumJoin joinPopup = null != popup ? popup.GetComponent<PopupSanctumJoin>() : null;
			if (null != joinPopup)
				joinPopup.UpdateSlider();

			this._outputParam._result = WWWData.STATE.STATE_SUCCESS;
			return this._outputParam;
		}

		if (this._outputParam._result != WWWData.STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return this._outputParam;
		}

		// Items go into the inventory before the essence is set. A non-success result, checked
		// just above, reaches none of this.
		Global.Instance._GameData._inventory.changeItemListData(this._outputParam._itemList);

		Global.Instance.GetInventory().SetNewEssence(this._outputParam._essenceData);

		if (null != popup)
			PopupManager.Instance.Close(popup.gameObject, Define.PopupAnimation.Close);

		if (null != popupSanctum)
			popupSanctum.UpdateSanctumInfo(this._outputParam._userList);

		return this._outputParam;
	}
}
