/*
 * Joins an event essence for the current user and applies the reply to the inventory, the
 * invited-user data and any open sanctum popups. Req asks the invite data for the user ids already
 * known for this essence and sends them as _skipUserIdList. Ack later hands that same list,
 * together with the returned users, back to the invite data. An essence-update result refreshes
 * the essence and popups, keeps the join popup open and reports success. A plain success also
 * merges the items and closes the join popup.
 */
using UnityEngine;
using System.Collections.Generic;


public class AttendEventEssenceParamInput : WWWParamInput
{
	public long _eventEssenceIdx;
	public int _eventEssenceId;
	public int _attendCount;
	public List<int> _skipUserIdList = new List<int>();
}

public class AttendEventEssenceParamOutput : WWWParamOutput
{
	public List<Item> _itemList = new List<Item>();
	public NewEssenceData _essenceData = new NewEssenceData();
	public List<NewEssenceUserDetail> _userList = new List<NewEssenceUserDetail>();
}

public class WWWAttendEventEssence : WWWData
{
	private string _baseURL = "content/eventEssence/attendEventEssence/";

	public AttendEventEssenceParamInput _inputParam = new AttendEventEssenceParamInput();
	public AttendEventEssenceParamOutput _outputParam = new AttendEventEssenceParamOutput();

	public override void Req()
	{
		this._inputParam._userId = Global.Instance._GameData._userId;
		// This fills _skipUserIdList by ref before the request is built, so the list is part of
		// what is sent.
		Global.Instance._GameData._inviteEssenceUserData.FindExistUserIdList(this._inputParam._eventEssenceIdx, ref this._inputParam._skipUserIdList);
		this._webFormat = WebConnector.getWebFormat(this._baseURL, this._inputParam, new WebConnector.WebResult(Ack), false, 3, true, string.Empty);

		base.Req();
	}


	public WWWParamOutput Ack(string response)
	{
		this._outputParam = JsonUtility.FromJson<AttendEventEssenceParamOutput>(response);

		GameObject popup = PopupManager.Instance.GetPopup(PopupManager.PopupType.EventSanctumJoin);
		PopupEventSanctum eventSanctumPopup = PopupManager.Instance.GetPopupScript<PopupEventSanctum>(PopupManager.PopupType.EventSanctum);
		PopupInviteSanctum popupSanctum = PopupManager.Instance.GetPopupScript<PopupInviteSanctum>(PopupManager.PopupType.InviteSanctum);
		// On an essence update, message 106505 is shown, items are not merged and the join popup
		// stays open. The result is then turned into STATE_SUCCESS for the caller.
		if (this._outputParam._result == WWWData.STATE.STATE_ESSENCE_UPDATE)
		{
			InstanceMsg.Instance.AddMsg(106505, InstanceMsg.Position.Top, 1.0f);
			Global.Instance.GetInventory().SetEventEssence(this._outputParam._essenceData);
			Global.Instance._GameData._inviteEssenceUserData.Add(this._outputParam._userList, this._inputParam._skipUserIdList);

			if (null != eventSanctumPopup)
				eventSanctumPopup.UpdateSanctumInfo(this._outputParam._userList);

			if (null != popupSanctum)
				popupSanctum.UpdateSanctumInfo(this._outputParam._userList);

			// The join popup object is checked for null before use in this branch.
			PopupEventSanctumJoin joinPopup = (null != popup) ? popup.GetComponent<PopupEventSanctumJoin>() : null;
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

		// On a plain success the returned items are merged into the inventory, which the update
		// branch above does not do.
		Global.Instance._GameData._inventory.changeItemListData(this._outputParam._itemList);

		Global.Instance.GetInventory().SetEventEssence(this._outputParam._essenceData);
        Global.Instance._GameData._inviteEssenceUserData.Add(this._outputParam._userList, this._inputParam._skipUserIdList);

		if (null != popup)
			PopupManager.Instance.Close(popup.gameObject, Define.PopupAnimation.Close);

		if (null != eventSanctumPopup)
			eventSanctumPopup.UpdateSanctumInfo(this._outputParam._userList);

		if (null != popupSanctum)
			popupSanctum.UpdateSanctumInfo(this._outputParam._userList);

		return this._outputParam;
	}
}
