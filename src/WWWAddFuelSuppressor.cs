/*
 * Adds items as fuel to a suppressor; on success the reply's item list and suppressor data go to
 * the inventory and a present suppressor popup refreshes. The explicit arguments to getWebFormat
 * match its defaults: not priority, 3 retries, indicator shown, no message.
 */
using UnityEngine;

/// <summary>
/// Puts items into a suppressor as fuel.
/// </summary>
public class WWWAddFuelSuppressor : WWWData
{
	private string _baseURL = "content/suppressor/addFuelSuppressor/";

	public AddFuelSuppressorParamInput _inputParam = new AddFuelSuppressorParamInput();
	public AddFuelSuppressorParamOutput _outputParam = new AddFuelSuppressorParamOutput();

	public override void Req()
	{
		this._inputParam._userId = Global.Instance._GameData._userId;

		this._webFormat = WebConnector.getWebFormat(this._baseURL, this._inputParam, new WebConnector.WebResult(this.Ack), false, 3, true, string.Empty);

		// Comes last, because WWWData.Req writes the gold and cash headers into _webFormat, which
		// must already exist.
		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		this._outputParam = JsonUtility.FromJson<AddFuelSuppressorParamOutput>(response);

		if (this._outputParam._result != WWWData.STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return this._outputParam;
		}

		Global.Instance._GameData._inventory.changeItemListData(this._outputParam._itemList);
		Global.Instance.GetInventory().SetSuppressorData(this._outputParam._data);

		PopupSuppressor popup = PopupManager.Instance.GetPopupScript<PopupSuppressor>(PopupManager.PopupType.Suppressor);
		if (popup != null)
		{
			popup.UpdateInfo();
		}

		return this._outputParam;
	}
}
